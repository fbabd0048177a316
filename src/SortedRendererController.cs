/*
 * Moves a group of renderers as one unit in sorting order while keeping their relative offsets.
 * Initialize first writes each renderer's stored base order back onto it, then re-reads those
 * orders as bases. It splits the renderers into SVGRenderer and plain lookups and records the
 * lowest and highest as the bottom and top renderers. SetSortingLayerAndRelativeSortingOrder then
 * puts every renderer on one layer with an order of base plus the given order plus the current
 * shift, and raises OnControllerUpdated. The top and bottom getters log an error and report 0
 * until Initialize has found those renderers.
 */
using EasyEditor;
using SVGImporter;
using System.Collections.Generic;
using UnityEngine;

public class SortedRendererController : MonoBehaviour, IInitializeable
{
    public delegate void SortedRendererControllerHandler();
    public event SortedRendererControllerHandler OnControllerUpdated;

    [SerializeField] List<Renderer> renderers;
    Renderer bottomRenderer;
    Renderer topRenderer;

    /// <summary>
    /// Both lookups map a renderer to its base sorting order and are rebuilt by
    /// RefreshRenderersData.
    /// </summary>
    Dictionary<Renderer, int> normalRenderersLookUp = new Dictionary<Renderer, int>();
    Dictionary<SVGRenderer, int> svgRenderersLookUp = new Dictionary<SVGRenderer, int>();

    /// <summary>
    /// Extra offset added to every renderer on each assignment; it stays set until
    /// SetSortingOrderShift changes it.
    /// </summary>
    int sortingOrderShift;

    public List<Renderer> Renderers
    {
        get { return renderers; }
    }

    public void Initialize()
    {
        // Restoring first means the bases read back in RefreshRenderersData are the stored ones,
        // not orders already offset by an earlier assignment.
        RestoreRenderersToBaseData();
        RefreshRenderersData();
    }

    void RaiseOnControllerUpdated()
    {
        if (OnControllerUpdated != null) OnControllerUpdated();
    }

    public int GetTopSortingLayerValue()
    {
        int sortingLayerValue = 0;

        if (topRenderer != null)
        {
            sortingLayerValue = SortingLayer.GetLayerValueFromID(topRenderer.sortingLayerID);
        }
        else
        {
            Debug.LogError("SortedRendererController: can't get top layer, topRenderer is null, probebly " + this.gameObject.name + " is not initialized!");
        }

        return sortingLayerValue;
    }

    public int GetTopOrderInLayer()
    {
        int sortingOrder = 0;

        if (topRenderer != null)
        {
            sortingOrder = topRenderer.sortingOrder;
        }
        else
        {
            Debug.LogError("SortedRendererController: can't get top order, topRenderer is null, probebly " + this.gameObject.name + " is not initialized!");
        }
        return sortingOrder;
    }

    public int GetBottomSortingLayerValue()
    {
        int sortingLayerValue = 0;

        if (bottomRenderer != null)
        {
            sortingLayerValue = SortingLayer.GetLayerValueFromID(bottomRenderer.sortingLayerID);
        }
        else
        {
            Debug.LogError("SortedRendererController: can't get bottom layer, bottomRenderer is null, probebly " + this.gameObject.name + " is not initialized!");
        }

        return sortingLayerValue;
    }

    public int GetBottomOrderInLayer()
    {
        int sortingOrder = 0;

        if (bottomRenderer != null)
        {
            sortingOrder = bottomRenderer.sortingOrder;
        }
        else
        {
            Debug.LogError("SortedRendererController: can't get buttom order, bottomRenderer is null, probebly " + this.gameObject.name + " is not initialized!");
        }

        return sortingOrder;
    }

    public void SetSortingOrderShift(int sortingOrderShift)
    {
        this.sortingOrderShift = sortingOrderShift;
    }

    public int SetSortingLayerAndRelativeSortingOrder(int sortingLayerValue, int sortingOrder)
    {
        // sortingLayerValue is used as an index into SortingLayer.layers to obtain the layer id.
        return SetSortingLayerIDAndRelativeSortingOrder(SortingLayer.layers[sortingLayerValue].id, sortingOrder);
    }

    /// <summary>
    /// Example: base 5, sortingOrder 15400 and shift 20 give 15425. Returns the highest order
    /// assigned, or int.MinValue when both lookups are empty.
    /// </summary>
    private int SetSortingLayerIDAndRelativeSortingOrder(int sortingLayerID, int sortingOrder)
    {
        int maxSortingOrder = int.MinValue;

        foreach (KeyValuePair<Renderer, int> rendererPair in normalRenderersLookUp)
        {
            Renderer renderer = rendererPair.Key;

            RecordObjectSortingOrder(renderer);

            renderer.sortingLayerID = sortingLayerID;
            renderer.sortingOrder = rendererPair.Value + sortingOrder + sortingOrderShift;

              if (renderer.sortingOrder > maxSortingOrder)
            {
                maxSortingOrder = renderer.sortingOrder;
            }
        }

        foreach (KeyValuePair<SVGRenderer, int> rendererPair in svgRenderersLookUp)
        {
            SVGRenderer renderer = rendererPair.Key;

            RecordObjectSortingOrder(renderer);

            renderer.sortingLayerID = sortingLayerID;
            renderer.sortingOrder = rendererPair.Value + sortingOrder + sortingOrderShift;

            if (renderer.sortingOrder > maxSortingOrder)
            {
                maxSortingOrder = renderer.sortingOrder;
            }
        }

        RaiseOnControllerUpdated();
        return maxSortingOrder;
    }

    void RecordObjectSortingOrder(Object objectToUndo)
    {
    }

    [Inspector]
    private void RefreshRenderersData()
    {
        svgRenderersLookUp.Clear();
        normalRenderersLookUp.Clear();

        // Strict comparisons keep the first of any tied renderers as bottom or top; with an empty
        // list both stay null.
        int bottomSortingOrder = int.MaxValue;
        int topSortingOrder = int.MinValue;

        bottomRenderer = null;
        topRenderer = null;

        for (int i = 0; i < renderers.Count; i++)
        {
            Renderer renderer = renderers[i];

            SVGRenderer svgRenderer = renderer.GetComponent<SVGRenderer>();

            SortedRendererData sortedRendererData = renderer.GetComponent<SortedRendererData>();
            if (sortedRendererData == null)
            {
                sortedRendererData = renderer.gameObject.AddComponent<SortedRendererData>();
                Debug.Log("Adding SortedRendererData to " + renderer.name);
            }

            RecordObjectSortingOrder(sortedRendererData);
            // The setter stores the current order with any enabled shift removed, so reading
            // BaseSortingOrder back returns this same order.
            sortedRendererData.BaseSortingOrder = renderer.sortingOrder;

            if (bottomSortingOrder > sortedRendererData.BaseSortingOrder)
            {
                bottomRenderer = renderer;
                bottomSortingOrder = sortedRendererData.BaseSortingOrder;
            }

            if (topSortingOrder < sortedRendererData.BaseSortingOrder)
            {
                topRenderer = renderer;
                topSortingOrder = sortedRendererData.BaseSortingOrder;
            }

            // Each renderer goes into the SVG lookup if it has an SVGRenderer and otherwise into
            // the plain one; listing the same renderer twice makes Add throw.
            if (svgRenderer != null)
            {
                svgRenderersLookUp.Add( svgRenderer, sortedRendererData.BaseSortingOrder);
            }
            else
            {
                normalRenderersLookUp.Add( renderer, sortedRendererData.BaseSortingOrder );
            }

        }

    }


    [Inspector]
    private void RestoreRenderersToBaseData()
    {
        for (int i = 0; i < renderers.Count; i++)
        {
            Renderer renderer = renderers[i];

            SVGRenderer svgRenderer = renderer.GetComponent<SVGRenderer>();

            SortedRendererData sortedRendererData = renderer.GetComponent<SortedRendererData>();
            // A newly added SortedRendererData has no recorded base yet, so this renderer's order
            // is left unchanged this time.
            if (sortedRendererData == null)
            {
                sortedRendererData = renderer.gameObject.AddComponent<SortedRendererData>();
                Debug.Log("SortedRendererData is missing on "  + renderer.name);
            }
            else if (svgRenderer != null)
            {
                RecordObjectSortingOrder(svgRenderer);
                svgRenderer.sortingOrder = sortedRendererData.BaseSortingOrder;
            }
            else
            {
                RecordObjectSortingOrder(renderer);
                renderer.sortingOrder = sortedRendererData.BaseSortingOrder;
            } 
        }
    }
}
