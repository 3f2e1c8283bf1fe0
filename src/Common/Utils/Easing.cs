/*
 * Ease and EaseColor clamp t, map it through Evaluate to an eased fraction, then interpolate
 * linearly, colours channel by channel including alpha.
 */
using UnityEngine;

namespace Common.Utils
{
    public enum EaseType
    {
        InSine, InCubic, OutBack, OutExpo
    }

    /// <summary>
    /// Easing curves from a start value to an end value; t runs from 0 to 1 and is clamped.
    /// </summary>
    public static class Easing
    {
        private const float BACK_OVERSHOOT = 1.70158f;

        public static float Ease(EaseType type, float from, float to, float t)
        {
            return from + (to - from) * Evaluate(type, Mathf.Clamp01(t));
        }

        public static Color EaseColor(EaseType type, Color from, Color to, float t)
        {
            float e = Evaluate(type, Mathf.Clamp01(t));
            return new Color(from.r + (to.r - from.r) * e, from.g + (to.g - from.g) * e, from.b + (to.b - from.b) * e, from.a + (to.a - from.a) * e);
        }

        private static float Evaluate(EaseType type, float t)
        {
            switch (type)
            {
                case EaseType.InSine:
                    return 1f - Mathf.Cos(t * Mathf.PI / 2f);
                case EaseType.InCubic:
                    return t * t * t;
                // Overshoots past 1 before settling: t = 0.5 gives 1 + 2.70158 × (−0.125) +
                // 1.70158 × 0.25 ≈ 1.09, so results pass the end value.
                case EaseType.OutBack:
                    float u = t - 1f;
                    return 1f + (BACK_OVERSHOOT + 1f) * u * u * u + BACK_OVERSHOOT * u * u;
                default:
                    // 1 − 2^(−10t) reaches about 0.999 at t = 1, so t = 1 is pinned to exactly 1;
                    // OutExpo and any unlisted type land here.
                    return t >= 1f ? 1f : 1f - Mathf.Pow(2f, -10f * t);
            }
        }
    }
}
