using System;
using UnityEngine;

/// <summary>
/// Runs an action once there is ground under its object, then removes itself.
/// </summary>
public class DoWhenGroundAvaible : MonoBehaviour
{
    private const float GROUND_CHECK_DISTANCE = 100f;

    private Action action;

    public static void Add(GameObject target, Action action)
    {
        target.AddComponent<DoWhenGroundAvaible>().action = action;
    }

    void Update()
    {
        RaycastHit hit;
        if (Physics.Raycast(new Ray(transform.position, Vector3.down), out hit, GROUND_CHECK_DISTANCE))
        {
            action();
            Destroy(this);
        }
    }
}
