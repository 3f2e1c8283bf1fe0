using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;

namespace Common.GameUI
{
    /// <summary>
    /// A button that counts as pressed for as long as a finger is held on it; fingerIds lists the
    /// fingers on it in the order they came.
    /// </summary>
    public class SimpleRepeatButton : MonoBehaviour, IPointerDownHandler, IPointerUpHandler
    {
        public List<int> fingerIds { get; private set; } = new List<int>();

        public bool pressed
        {
            get
            {
                return fingerIds.Count > 0;
            }
        }

        public RectTransform rectTransform
        {
            get
            {
                return transform as RectTransform;
            }
        }

        public void OnPointerDown(PointerEventData eventData)
        {
            if (!fingerIds.Contains(eventData.pointerId))
                fingerIds.Add(eventData.pointerId);
        }

        public void OnPointerUp(PointerEventData eventData)
        {
            fingerIds.Remove(eventData.pointerId);
        }

        void OnDisable()
        {
            fingerIds.Clear();
        }
    }
}
