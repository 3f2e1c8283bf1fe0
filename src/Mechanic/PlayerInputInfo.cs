using Common.GameUI;
using UnityEngine;

namespace Mechanic
{
    /// <summary>
    /// The touch on the screen's input area, as the gameplay scripts read it each frame.
    /// </summary>
    public struct CurrentInputInfo
    {
        public Vector3 position;
        private readonly bool touching;

        public CurrentInputInfo(bool touching, Vector3 position)
        {
            this.touching = touching;
            this.position = position;
        }

        public bool TouchDetected()
        {
            return touching;
        }
    }

    public static class PlayerInputInfo
    {
        /// <summary>
        /// Only the first finger held on this button counts as input.
        /// </summary>
        public static SimpleRepeatButton inputArea { get; set; }

        public static CurrentInputInfo inputInfo
        {
            get
            {
                Vector2 position;
                bool touching = TryGetTouchPosition(inputArea, out position);
                return new CurrentInputInfo(touching, position);
            }
        }

        /// <summary>
        /// Where the first finger held on the button is, if one is.
        /// </summary>
        internal static bool TryGetTouchPosition(SimpleRepeatButton button, out Vector2 position)
        {
            position = Vector2.zero;
            if (button == null || !button.pressed)
                return false;

            foreach (Touch touch in Input.touches)
            {
                if (touch.fingerId == button.fingerIds[0] && touch.phase != TouchPhase.Ended && touch.phase != TouchPhase.Canceled)
                {
                    position = touch.position;
                    return true;
                }
            }
            return false;
        }
    }
}
