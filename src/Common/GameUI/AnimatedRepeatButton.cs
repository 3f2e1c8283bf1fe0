using UnityEngine;

namespace Common.GameUI
{
    /// <summary>
    /// A repeat button that shrinks a little while it is held.
    /// </summary>
    public class AnimatedRepeatButton : SimpleRepeatButton
    {
        [SerializeField]
        private float pressedScale = 0.9f;

        void Update()
        {
            transform.localScale = Vector3.one * (pressed ? pressedScale : 1f);
        }
    }
}
