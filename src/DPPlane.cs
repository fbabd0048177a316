using UnityEngine;

/// <summary>
/// A plane through this transform, facing along its forward axis; drags project the finger onto
/// it.
/// </summary>
public class DPPlane : MonoBehaviour
{
    public Vector3 Normal
    {
        get { return transform.forward; }
    }

    /// <summary>
    /// False when the ray runs parallel to the plane.
    /// </summary>
    public bool Raycast(Ray ray, out Vector3 point)
    {
        float facing = Vector3.Dot(ray.direction, Normal);
        if (Mathf.Abs(facing) < 1e-6f)
        {
            point = Vector3.zero;
            return false;
        }
        float distance = Vector3.Dot(transform.position - ray.origin, Normal) / facing;
        point = ray.GetPoint(distance);
        return true;
    }
}
