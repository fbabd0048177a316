using UnityEngine;

/// <summary>
/// A scene object that is not saved but is initialized and sorted like the saveable ones, when it
/// sits in an area; its renderers move together through its sorted renderer controller.
/// </summary>
public class ObjectBase : MonoBehaviour, ISortingProxy, IInitializeable
{
    [SerializeField]
    protected SortedRendererController sortedRendererController;

    public virtual void Initialize()
    {
        if (sortedRendererController != null)
        {
            sortedRendererController.Initialize();
        }
    }

    public virtual void SetSortingLayerValueAndOrder(int sortingLayerValue, int sortingOrder)
    {
        if (sortedRendererController != null)
        {
            sortedRendererController.SetSortingLayerAndRelativeSortingOrder(sortingLayerValue, sortingOrder);
        }
    }

    public int GetSortingLayerValue()
    {
        return sortedRendererController != null ? sortedRendererController.GetBottomSortingLayerValue() : 0;
    }

    public int GetOrderInLayer()
    {
        return sortedRendererController != null ? sortedRendererController.GetBottomOrderInLayer() : 0;
    }
}
