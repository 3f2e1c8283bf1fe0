using UnityEngine;
using UnityEngine.UI;

namespace Common.GameUI
{
    /// <summary>
    /// Counts the number in its Text up (or down) to a new value over a short real-time span.
    /// </summary>
    public class AnimatedTextCounter : MonoBehaviour
    {
        [SerializeField]
        private float duration = 1f;

        private Text text;
        private int shownValue;
        private int startValue;
        private int targetValue;
        private float startTime = -1f;

        public void AnimateTo(int value)
        {
            if (text == null)
                text = GetComponent<Text>();
            // Counts from the number the text shows now: its owner may have set it directly.
            int current;
            startValue = int.TryParse(text.text, out current) ? current : shownValue;
            targetValue = value;
            startTime = Time.realtimeSinceStartup;
            Show(startValue);
        }

        void Update()
        {
            if (startTime < 0f)
                return;

            float t = (Time.realtimeSinceStartup - startTime) / duration;
            Show(Mathf.RoundToInt(Mathf.Lerp(startValue, targetValue, t)));
            if (t >= 1f)
                startTime = -1f;
        }

        private void Show(int value)
        {
            shownValue = value;
            text.text = value.ToString();
        }
    }
}
