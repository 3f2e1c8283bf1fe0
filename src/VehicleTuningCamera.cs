/*
 * Set the target with ChangeMainTarget, then DoFollowCamera snaps the camera into place and starts
 * LateUpdate's easing; until then the camera does not move.
 */
using UnityEngine;

/// <summary>
/// Follow camera for the test drive: keeps behind and above its target and looks at it.
/// </summary>
public class VehicleTuningCamera : MonoBehaviour
{
    [SerializeField] private float distance = 6f;
    [SerializeField] private float height = 2.5f;
    [SerializeField] private float followSpeed = 5f;

    private Transform target;
    private bool following;

    public void ChangeMainTarget(Transform target)
    {
        this.target = target;
    }

    /// <summary>
    /// A target must be set first; snapping keeps the first frame from gliding in from wherever the
    /// camera stood.
    /// </summary>
    public void DoFollowCamera()
    {
        following = true;
        transform.position = DesiredPosition();
        transform.LookAt(target.position);
    }

    void LateUpdate()
    {
        if (!following || target == null)
            return;

        // Runs in LateUpdate so the target has already moved this frame, and eases by scaled time.
        transform.position = Vector3.Lerp(transform.position, DesiredPosition(), Mathf.Clamp01(followSpeed * Time.deltaTime));
        transform.LookAt(target.position);
    }

    private Vector3 DesiredPosition()
    {
        // Uses the target's own forward but world up: 6 units back along its heading and 2.5 units
        // straight up.
        return target.position - target.forward * distance + Vector3.up * height;
    }
}
