using UnityEngine;

/// <summary>
/// Sits on a camera: while the camera is below the platform's top it stops drawing the platform,
/// so the platform does not hide the view from underneath.
/// </summary>
public class DeactivatePlatformWhenUnderGround : MonoBehaviour
{
    private MeshRenderer platformRenderer;

    public void Init(GameObject platform)
    {
        platformRenderer = platform.GetComponent<MeshRenderer>();
    }

    void Update()
    {
        if (platformRenderer != null)
            platformRenderer.enabled = transform.position.y >= platformRenderer.bounds.max.y;
    }
}
