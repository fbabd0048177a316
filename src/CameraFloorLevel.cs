/*
 * Describes one floor for the camera. Its BoxCollider2D supplies the x range and height used by
 * the controller, and its bounds are cached in the editor and serialized for the vertical tests
 * and floorport mapping. Sorting values come from a linked renderer, and its edge linkers are
 * switched as the camera arrives or leaves.
 */
using ZenvoRix;
using UnityEngine;

public class CameraFloorLevel : MonoBehaviour, IDPRaycastReceiverSortingProxy
{
    #region VARIABLES
    public ActionAreaAttach floorActionAreaAttach;

    [SerializeField]
    private Renderer floorRelativeRenderer;

    [SerializeField]
    private BoxCollider2D floorCollider;

    [HideInInspector]
    [SerializeField]
    private Bounds floorBounds;

    [SerializeField]
    private ActionAreaLink[] edgeLinkers;

    private Vector3 modifiedWorldPosition = Vector3.zero;
    private Vector2 floorportPoint = Vector2.zero;
    #endregion

    #region PROPERTIES
    public BoxCollider2D FloorCollider
    {
        get { return floorCollider; }
    }
    #endregion

    #region METHODS
    /// <summary>
    /// Runs when values change in the editor; the stored bounds are not recomputed at runtime.
    /// </summary>
    public void OnValidate()
    {
        if (floorCollider != null)
        {
            floorBounds = floorCollider.bounds;
        }
        else
        {
            floorBounds = new Bounds();
        }
    }

    public int GetSortingLayerValue()
    {
        return SortingLayer.GetLayerValueFromID(floorRelativeRenderer.sortingLayerID);
    }

    public int GetOrderInLayer()
    {
        return floorRelativeRenderer.sortingOrder;
    }

    /// <summary>
    /// Only y is tested, because x and z are moved to the bounds centre. Outside the bounds, this
    /// returns the squared gap: for bounds y from 0 to 10, y 13 gives 9.
    /// </summary>
    public bool IsWorldPositionInVerticalFloorBounds(Vector2 worldPosition, out float sqrDistanceToFloor)
    {
        sqrDistanceToFloor = 0;

        modifiedWorldPosition = new Vector3(floorBounds.center.x, worldPosition.y, floorBounds.center.z);

        if (!floorBounds.Contains(modifiedWorldPosition))
        {
            sqrDistanceToFloor = floorBounds.SqrDistance(modifiedWorldPosition);
            return false;
        }
        return true;
    }

    /// <summary>
    /// Maps the bounds' min to (0,0) and max to (1,1). For min (-20,0) and size (40,10), the point
    /// (0,5) becomes (0.5,0.5). Points outside give values outside 0 to 1.
    /// </summary>
    public Vector2 WorldToFloorportPoint(Vector2 worldPosition)
    {
        floorportPoint = Vector2.zero;

        floorportPoint = worldPosition - (Vector2)floorBounds.min;

        floorportPoint.x = floorportPoint.x / floorBounds.size.x;
        floorportPoint.y = floorportPoint.y / floorBounds.size.y;

        return floorportPoint;
    }

    public void ToggleEdgeLinkers(bool on)
    {
        // Skipped outside play mode, so editor-time initialization leaves the linkers untouched.
        if (Application.isPlaying && edgeLinkers != null)
        {
            for (int i = 0; i < edgeLinkers.Length; i++)
            {
                edgeLinkers[i].ToggleArea(on);
            }
        }
    }
    #endregion
}
