/*
 * Init has nothing to set up; the two colours come from serialized fields whose initializers are
 * only defaults the inspector can override.
 */
using Common.Managers;
using UnityEngine;

namespace GameUI
{
    /// <summary>
    /// The UI's named colours.
    /// </summary>
    public class ColorManager : Manager
    {
        public enum ColorCategory
        {
            FONT_COLOR_RED, FONT_COLOR_GREEN
        }

        [SerializeField] private Color fontColorRed = new Color(0.9f, 0.2f, 0.2f, 1f);
        [SerializeField] private Color fontColorGreen = new Color(0.2f, 0.8f, 0.2f, 1f);

        public override void Init()
        {
        }

        public Color GetColorForCategory(ColorCategory category)
        {
            // Anything other than FONT_COLOR_RED gets the green colour.
            return category == ColorCategory.FONT_COLOR_RED ? fontColorRed : fontColorGreen;
        }
    }
}
