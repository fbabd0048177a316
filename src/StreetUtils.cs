using UnityEngine;

/// <summary>
/// Helpers shared by the street objects: particle instances and the closest points of colliders.
/// </summary>
public static class StreetUtils
{
    /// <summary>
    /// A copy of the particle prefab under the parent, keeping the prefab's local placement.
    /// </summary>
    public static ParticleSystem InstantiateParticle(ParticleSystem particlePrefab, Transform parent)
    {
        return Object.Instantiate(particlePrefab, parent);
    }

    /// <summary>
    /// The point on the polygon's outline closest to the position, in world space.
    /// </summary>
    public static Vector2 FindClosestToPolygonCollider2d(PolygonCollider2D collider, Vector2 position)
    {
        return FindClosestOnPath(collider.transform, collider.points, collider.offset, true, position);
    }

    /// <summary>
    /// The point on the edge line closest to the position, in world space.
    /// </summary>
    public static Vector2 FindClosestToEdgeCollider2d(EdgeCollider2D collider, Vector2 position)
    {
        return FindClosestOnPath(collider.transform, collider.points, collider.offset, false, position);
    }

    private static Vector2 FindClosestOnPath(Transform owner, Vector2[] points, Vector2 offset, bool closed, Vector2 position)
    {
        if (points == null || points.Length == 0)
        {
            return position;
        }

        Vector2 closest = owner.TransformPoint(points[0] + offset);
        float closestDistance = float.MaxValue;
        int segments = closed ? points.Length : points.Length - 1;

        for (int i = 0; i < Mathf.Max(segments, 1); i++)
        {
            Vector2 a = owner.TransformPoint(points[i] + offset);
            Vector2 b = owner.TransformPoint(points[(i + 1) % points.Length] + offset);
            Vector2 candidate = ClosestOnSegment(a, b, position);
            float distance = (candidate - position).sqrMagnitude;
            if (distance < closestDistance)
            {
                closestDistance = distance;
                closest = candidate;
            }
        }

        return closest;
    }

    private static Vector2 ClosestOnSegment(Vector2 a, Vector2 b, Vector2 position)
    {
        Vector2 ab = b - a;
        float lengthSquared = ab.sqrMagnitude;
        if (lengthSquared <= 0f)
        {
            return a;
        }
        float t = Mathf.Clamp01(Vector2.Dot(position - a, ab) / lengthSquared);
        return a + ab * t;
    }
}
