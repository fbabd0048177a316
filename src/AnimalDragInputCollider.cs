/*
 * Forwards sorting-layer reads and writes to the parent animal, so this collider reports the same
 * draw order as the animal. Without a parent the setter does nothing and both getters return 0.
 */
using ZenvoRix;
using UnityEngine;

public class AnimalDragInputCollider : MonoBehaviour, IDPRaycastReceiverSortingProxy, ICameraBlocker, ISortingProxy
{
    [SerializeField] private Animal parentAnimal;

    public void SetSortingLayerValueAndOrder(int sortingLayerValue, int sortingOrder)
    {
        if (parentAnimal)
        {
            parentAnimal.SetSortingLayerValueAndOrder(sortingLayerValue, sortingOrder);
        }
    }
    
    public int GetSortingLayerValue()
    {
        if (parentAnimal)
        {
            return parentAnimal.GetSortingLayerValue();
        }
        return 0;
    }

    public int GetOrderInLayer()
    {
        if (parentAnimal)
        {
            return parentAnimal.GetOrderInLayer();
        }
        return 0;
    }
}
