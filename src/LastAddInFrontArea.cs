/*
 * An action area that stacks items in insertion order, so each newly placed item draws in front of
 * earlier ones, all on the first item's sorting layer.
 */
using UnityEngine;
using System.Linq;

public class LastAddInFrontArea : ActionAreaAttach
{
    public override void UpdateAreaSorting()
    {
        base.UpdateAreaSorting();
        SortItems();
    }

    private void SortItems()
    {
        if (!enableReOrderDraggableItem)
        {
            return;
        }

        if (listReOrdered == null || listReOrdered.Count < 1)
        {
            return;
        }

        var firstSortingLayerValue = listReOrdered[0].GetSortingLayerValue();
        var offset = itemsSortingRendererSettings.sortingRenderer.sortingOrder + itemsSortingRendererSettings.sortingOrderOffset;

        for (int i = 0; i < listReOrdered.Count; i++)
        {
            // Example: renderer order 10 plus offset 2 gives the first item 12; if its
            // MaxSortingOrder is then 14, the second item gets 15.
            var defaultOrder = i != 0 ? listReOrdered[i - 1].MaxSortingOrder + 1 : offset;
            listReOrdered[i].SetSortingLayerValueAndOrder(firstSortingLayerValue, defaultOrder);
        }
    }

    protected override void PositionItem(ItemDraggable itemDraggable, bool useTween, Vector2? desiredPosition)
    {
        var reBool = enableReOrderDraggableItem;
        // Reordering is switched off during the base call so this class does its own append and
        // sort afterwards, only for tweened placement.
        enableReOrderDraggableItem = false;
        base.PositionItem(itemDraggable, useTween, desiredPosition);
        enableReOrderDraggableItem = reBool;

        if (useTween == true)
        {
            if (!enableReOrderDraggableItem)
            {
                return;
            }

            if (listReOrdered.Count > 0)
            {
                // The new item takes the first item's vertical position, keeping the stack on one
                // line.
                itemDraggable.transform.localPosition = new Vector3(itemDraggable.transform.localPosition.x,
                    listReOrdered[0].transform.localPosition.y, 0f);
            }

            listReOrdered.Insert(listReOrdered.Count, itemDraggable);

            SortItems();
        }
    }
}
