/*
 * Reports the sorting layer value and order in layer of the assigned SVGRenderer, which
 * SortedRaycaster uses to rank hits on this object.
 */
using read.draggable;
using SVGImporter;
using UnityEngine;

public class SVGSortingProxy : MonoBehaviour, ZenvoRix.IDPRaycastReceiverSortingProxy
{
    [SerializeField] private SVGRenderer svgRenderer;

    public int GetSortingLayerValue()
    {
        return SortingLayer.GetLayerValueFromID(svgRenderer.sortingLayerID); 
    }

    public int GetOrderInLayer()
    { 
        return svgRenderer.sortingOrder;
    }
}
