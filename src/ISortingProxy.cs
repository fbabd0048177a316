/// <summary>
/// Something an area can place in draw order: a sorting layer value and an order in that layer.
/// </summary>
public interface ISortingProxy
{
    void SetSortingLayerValueAndOrder(int sortingLayerValue, int sortingOrder);

    int GetSortingLayerValue();

    int GetOrderInLayer();
}
