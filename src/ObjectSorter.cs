using UnityEngine;

/// <summary>
/// Absolute sorting: the position's height on its floor gives the sorting layer and order, so
/// what stands lower draws in front.
/// </summary>
public static class ObjectSorter
{
    public static void SortInArea(ISortingProxy sortingProxy, Vector2 position)
    {
        SortedRendererCoordinates coordinates = SortedRendererCalculator.GetSortingCoordinatesInLocation(position);
        sortingProxy.SetSortingLayerValueAndOrder(coordinates.sortingLayerValue, coordinates.sortingOrder);
    }
}
