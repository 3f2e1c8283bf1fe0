/*
 * Vector3 helpers: dropping z to get a Vector2, and taking the largest component.
 */
using UnityEngine;

public static class VectorExtensions
{
    public static Vector2 XY(this Vector3 v)
    {
        return new Vector2(v.x, v.y);
    }

    /// <summary>
    /// A signed maximum, so (-5, 1, 2) gives 2.
    /// </summary>
    public static float BiggestAxis(this Vector3 v)
    {
        return Mathf.Max(v.x, Mathf.Max(v.y, v.z));
    }
}
