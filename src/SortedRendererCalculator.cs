/*
 * Converts a world position into sorting coordinates. The position goes through the camera
 * controller to a floor-view point, and its y selects one of 90 layers named Range_00 to Range_89.
 * Within that layer's 1/90 band, y also picks one of 24 order levels spaced 1400 apart. A lower y
 * gives a higher range index and, inside a band, a higher order.
 */
using UnityEngine;

public struct SortedRendererCoordinates
{
    public int sortingLayerValue;
    public int sortingOrder;

    public SortedRendererCoordinates(int sortingLayerValue, int sortingOrder)
    {
        this.sortingLayerValue = sortingLayerValue;
        this.sortingOrder = sortingOrder;
    }
}

public class SortedRendererCalculator : MonoBehaviour
{
    /// <summary>
    /// Intermediate results live in static fields shared by all callers; the returned struct is a
    /// copy of coordinates.
    /// </summary>
    static SortedRendererCoordinates coordinates;

    static float verticalViewPosition;
    static float verticalFactor;

    static int sortingLayerRangeIndex;
    static string sortingLayerRangeSuffix;
    static string sortingLayerRangeName;

    const float sortingLayerRangeDimension = 1f / 90f;


    static int sortingOrderLevel;
    static int sortingOrder;

    public static SortedRendererCoordinates GetSortingCoordinatesInLocation(Vector2 position)
    {
        verticalViewPosition = LocalSceneManager.Instance.CameraController.WorldToClosestFloorportPoint(position).y;

        coordinates.sortingLayerValue = GetSortingLayerValue(verticalViewPosition);
        coordinates.sortingOrder = GetSortingOrder(verticalViewPosition);
        
        return coordinates;
    }

    private static int GetSortingLayerValue(float position)
    {
        // 24 × 3.75 is 90, one range per 1/90 of view height. Example: y 0.5 gives 45 and layer
        // Range_45, while y 0.95 gives 4.5, floored to Range_04. A y above 1 clamps to Range_00,
        // and a y at or below about 0.011 clamps to Range_89.
        verticalFactor = (1f - position) * (24f * 3.75f);

        sortingLayerRangeIndex = Mathf.Clamp(Mathf.FloorToInt(verticalFactor), 0, 89);
        sortingLayerRangeSuffix = sortingLayerRangeIndex >= 10 ? string.Empty : "0";
        sortingLayerRangeSuffix += sortingLayerRangeIndex.ToString();

        sortingLayerRangeName = "Range_" + sortingLayerRangeSuffix;
        return SortingLayer.GetLayerValueFromName(sortingLayerRangeName);
    }

    private static int GetSortingOrder(float position)
    {
        // Keeps only the offset of y inside its 1/90 band, so the order falls from 23 × 1400 =
        // 32200 at the band's bottom toward 0 near its top. Example: halfway through a band gives
        // floor(11.5) = 11, which is 15400.
        position %= sortingLayerRangeDimension;
        sortingOrderLevel = (int)Mathf.Floor((1 - position / sortingLayerRangeDimension) * 23f);
        sortingOrderLevel = Mathf.Clamp(sortingOrderLevel, 0, 23);

        sortingOrder = sortingOrderLevel * 1400;
        return sortingOrder;
    }
}
