/*
 * Base for saveable scene items: it hooks its sorted renderer controller so attach areas re-sort
 * when the controller updates, announces itself to LocalSceneManager on Initialize, and writes and
 * reads its id, current location and transform through ItemSaveData. Sorting changes also raise
 * maxSortingOrder to cover items held in its attach areas.
 */
using UnityEngine;
using System.Linq;
using SVGImporter;
using ZenvoRix;
using KitchenData;
using EasyEditor;

public class ItemBase : SaveableObjectDynamic 
{
    #region Serilized Fieldss
    [Space(10)]
    [SerializeField]
    [ReadOnly]
    protected int itemId;
    #endregion

    #region Properties
    public int ItemId { get => itemId; set => itemId = value; }

    #endregion

    #region Public methods
    public override void Initialize()
    {
        base.Initialize();

        // Removing before adding keeps a single subscription when Initialize runs more than once.
        sortedRendererController.OnControllerUpdated -= HandleOnSortedRendererControllerUpdated;
        sortedRendererController.OnControllerUpdated += HandleOnSortedRendererControllerUpdated;
        sortedRendererController.Initialize();
        LocalSceneManager.Instance.NotifyItemActivated(this);
    }

    public override void SetSortingLayerValueAndOrder(int sortingLayerValue, int sortingOrder)
    {
        base.SetSortingLayerValueAndOrder(sortingLayerValue, sortingOrder);

        if (sortedRendererController && ownedAreas != null && ownedAreas.Count > 0)
        {
            for (int i = 0; i < ownedAreas.Count; i++)
            {
                ActionAreaAttach area = ownedAreas[i] as ActionAreaAttach;
                // Combine-food areas are skipped, so a food combined into this item does not raise
                // its order. Example: held orders 5 and 8 with maxSortingOrder 3 give 8; the value
                // is only raised, never lowered.
                if (area != null && !(area is ActionAreaCombineFood))
                {
                    for (int j = 0; j < area.PossessedObjects.Count; j++)
                    {
                        if (maxSortingOrder < area.PossessedObjects[j].MaxSortingOrder)
                        {
                            maxSortingOrder = area.PossessedObjects[j].MaxSortingOrder;
                        }
                    }

                }
            }
        }
    }
    #endregion

    #region Private methods
    protected virtual void HandleOnSortedRendererControllerUpdated()
    {
        // Every owned attach area re-sorts its held objects against the updated controller.
        for (int i = 0; i < ownedAreas.Count; i++)
        {
            if (ownedAreas[i] is ActionAreaAttach)
            {
                ActionAreaAttach actionAreaAttach = (ActionAreaAttach)ownedAreas[i];
                actionAreaAttach.UpdateAreaSorting();
            }
        }
    }

    public override void ApplySaveData(SaveData data)
    {
        base.ApplySaveData(data);

        ItemSaveData itemData = (ItemSaveData)data;
        itemId= itemData.ItemId;
        ApplyPositionData(itemData.Position);
    }

    void ApplyPositionData(PositionData data)
    {
        // Detaching first means a former holder no longer carries the item when it moves; the
        // position and rotation set here are world values.
        transform.parent = null;
        transform.position = data.position.CopyChangeZ(0f);
        transform.rotation = data.rotation;
    }

    public override SaveData GetSaveData()
    {
        ItemSaveData data = new ItemSaveData(SaveData);
        data.ItemId = itemId;
        data.LocationId = LocationTypeHelper.GetCurrentLocationId();
        data.Position = new PositionData(transform);
        return data;
    }

    protected virtual bool IsOwnSlot(ActionArea itemSlot)
    {
        return ownedAreas.Contains(itemSlot);
    }
    #endregion

}
