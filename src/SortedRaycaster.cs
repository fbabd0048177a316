/*
 * Casts 2D rays 100 units against a layer mask and returns, in parallel lists, the components of
 * type T found on hit colliders together with their hits. Forward variants pass a zero direction
 * and down variants cast downward. Sorted variants order hits front to back using the sorting
 * proxy on each collider: higher sorting layer first, then higher order in layer, then lower hit
 * point, then the hit point nearer its transform's position. Hits whose collider has no T are
 * dropped, so targets[i] always belongs to hits[i].
 */
using read.draggable;
using UnityEngine;
using System.Collections.Generic;

public class SortedRaycaster
{
    private const float raycastDistance = 100;


    public static bool RaycastForwardSorted<T>(Vector2 origin, int mask, out List<T> targets, out List<RaycastHit2D> hits)
        where T : ZenvoRix.IDPRaycastReceiverSortingProxy
    {
        return RaycastAllTargets(origin, Vector2.zero, mask, true, out targets, out hits);
    }

    public static bool RaycastForwardSorted<T>(Vector2[] origins, int mask, out List<T> targets, out List<RaycastHit2D> hits)
        where T : ZenvoRix.IDPRaycastReceiverSortingProxy
    {
        return RaycastAllTargets(origins, Vector2.zero, mask, true, out targets, out hits);
    }

    /// <summary>
    /// Unsorted variants need no sorting proxy on the colliders, so T is unconstrained here; this
    /// overload discards the hit list.
    /// </summary>
    public static bool RaycastForwardUnsorted<T>(Vector2 origin, int mask, out List<T> targets)
    {
        List<RaycastHit2D> hits;
        return RaycastAllTargets(origin, Vector2.zero, mask, false, out targets, out hits);
    }

    public static bool RaycastDownSorted<T>(Vector2 origin, int mask, out List<T> targets, out List<RaycastHit2D> hits)
         where T : ZenvoRix.IDPRaycastReceiverSortingProxy
    {
        return RaycastAllTargets(origin, Vector2.down, mask, true, out targets, out hits);
    }

    public static bool RaycastDownUnsorted<T>(Vector2 origin, int mask, out List<T> targets, out List<RaycastHit2D> hits)
    {
        return RaycastAllTargets(origin, Vector2.down, mask, false, out targets, out hits);
    }

    private static bool RaycastAllTargets<T>(Vector2 origin, Vector2 direction, int mask, bool sortedHits, out List<T> targets, out List<RaycastHit2D> hits)
    {
        targets = new List<T>();
        hits = new List<RaycastHit2D>();

        List<RaycastHit2D> allHits = new List<RaycastHit2D>( Physics2D.RaycastAll(origin, direction, raycastDistance, mask) );
        if (sortedHits)
        {
            allHits.Sort( SortRaycastHit2D );
        }

        for ( int i = 0; i < allHits.Count; i ++ )
        {
            RaycastHit2D hit = allHits[i];
            if (hit.collider != null)
            {
                T t = hit.collider.GetComponent<T>();
                if (t != null)
                {
                    targets.Add(t);
                    hits.Add(hit);
                }
            }
        }

        // True when at least one hit collider carries a T.
        return targets.Count > 0;
    }

    private static bool RaycastAllTargets<T>(Vector2[] origins, Vector2 direction, int mask, bool sortedHits, out List<T> targets, out List<RaycastHit2D> hits)
    {
        targets = new List<T>();
        hits = new List<RaycastHit2D>();

        List<RaycastHit2D> allHits = new List<RaycastHit2D>();
        foreach (Vector2 origin in origins)
        {
            // Hits from every origin are concatenated before sorting, so a collider hit from
            // several origins appears once per origin.
            allHits.AddRange(Physics2D.RaycastAll(origin, direction, raycastDistance, mask));
        }

        if (sortedHits)
        {
            allHits.Sort( SortRaycastHit2D );
        }

        for (int i = 0; i < allHits.Count; i++)
        {
            RaycastHit2D hit = allHits[i];
            if (hit.collider != null)
            {
                T t = hit.collider.GetComponent<T>();
                if (t != null)
                {
                    targets.Add(t);
                    hits.Add(hit);
                }
            }
        }

        return targets.Count > 0;
    }

    /// <summary>
    /// Comparison for List.Sort, where a negative result puts a first. Example: layer values 3 and
    /// 1 put the hit on layer 3 first; with equal layers, orders 1400 and 0 put the 1400 hit first.
    /// If either collider lacks a proxy, an error is logged and the pair compares as equal.
    /// </summary>
    private static int SortRaycastHit2D(RaycastHit2D a, RaycastHit2D b)
    {
        ZenvoRix.IDPRaycastReceiverSortingProxy aProxy, bProxy;
        if (!GetSortingProxy(a, out aProxy) || !GetSortingProxy(b, out bProxy))
        {
            return 0;
        }

        if (aProxy.GetSortingLayerValue () > bProxy.GetSortingLayerValue () ) return -1;
        if (aProxy.GetSortingLayerValue () == bProxy.GetSortingLayerValue () )
        {
            if (aProxy.GetOrderInLayer() > bProxy.GetOrderInLayer()) return -1;
            if (aProxy.GetOrderInLayer() == bProxy.GetOrderInLayer()) return SortRaycastHit2DByLowestFirst(a,b);

            return 1;
        }

        return 1;
    }

    /// <summary>
    /// Tie-break for equal sorting: the hit with the lower point.y comes first, and an equal y
    /// falls through to distance.
    /// </summary>
    private static int SortRaycastHit2DByLowestFirst(RaycastHit2D a, RaycastHit2D b)
    {
        if (a.point.y > b.point.y) return 1;
        if (a.point.y == b.point.y) return SortRaycastHit2DByPosition(a, b);
        return -1;
    }

    /// <summary>
    /// Last tie-break: the hit whose point lies nearer its own transform's position comes first;
    /// equal distances compare as 0.
    /// </summary>
    private static int SortRaycastHit2DByPosition(RaycastHit2D a, RaycastHit2D b)
    {
        float distanceFromA = Vector2.Distance(a.point, a.transform.position);
        float distanceFromB = Vector2.Distance(b.point, b.transform.position);

        if (distanceFromA > distanceFromB) return 1;
        if (distanceFromA == distanceFromB) return 0;
        return -1;
    }

    /// <summary>
    /// Looks up the proxy interface on the hit collider's object and logs an error naming that
    /// object when it is absent.
    /// </summary>
    private static bool GetSortingProxy(RaycastHit2D rayHit2D, out ZenvoRix.IDPRaycastReceiverSortingProxy proxy)
    {
        proxy = rayHit2D.collider.GetComponent<ZenvoRix.IDPRaycastReceiverSortingProxy>();
        bool result = proxy != null;

        if(!result)
        {
            Debug.LogError("Sorted Raycaster: " + rayHit2D.collider.gameObject.name + " doesn't implement IDPRaycastReceiverSortingProxy.");
        }

        return result;
    }
}
