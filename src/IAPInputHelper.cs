/*
 * Exposes a serialized SortedRendererController through sorting and raycast-sorting interfaces,
 * forwarding initialization and layer/order changes to it and reporting its bottom layer and order
 * back.
 */
using UnityEngine;
using ZenvoRix;

public class IAPInputHelper : MonoBehaviour, IDPRaycastReceiverSortingProxy, ISortingProxy, IInitializeable
{
    [SerializeField]
    protected SortedRendererController sortedRendererController;

    public void Initialize()
    {
        sortedRendererController.Initialize();
    }

    public virtual void SetSortingLayerValueAndOrder(int sortingLayerValue, int sortingOrder)
    {
        // The order is passed as relative, so renderers under the controller keep their offsets
        // from it.
        sortedRendererController.SetSortingLayerAndRelativeSortingOrder(sortingLayerValue, sortingOrder);
    }

    public virtual int GetSortingLayerValue()
    {
        return sortedRendererController.GetBottomSortingLayerValue();
    }

    public virtual int GetOrderInLayer()
    {
        return sortedRendererController.GetBottomOrderInLayer();
    }
}
