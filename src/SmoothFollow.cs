using UnityEngine;

/// <summary>
/// Keeps the gameplay camera on its target, at the target's position less cameraOffset, easing
/// toward it each frame.
/// </summary>
public class SmoothFollow : MonoBehaviour
{
    public Transform target;
    public Vector3 cameraOffset;
    public float smoothing = 5f;

    void LateUpdate()
    {
        if (target != null)
            transform.position = Vector3.Lerp(transform.position, target.position - cameraOffset, Mathf.Clamp01(smoothing * Time.deltaTime));
    }

    /// <param name="offset"> the offset to snap with; cameraOffset when none is given </param>
    public void SnapToTarget(Vector3 offset = default(Vector3))
    {
        transform.position = target.position - (offset == Vector3.zero ? cameraOffset : offset);
    }
}
