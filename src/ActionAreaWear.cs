using SimpleSpriteAnimator;
using UnityEngine;

/// <summary>
/// Area that swaps costumes instead of holding items: the worn item takes on the animal's old
/// costume and is then placed again.
/// </summary>
public class ActionAreaWear : ActionArea
{
    #region INSPECTOR

    [SerializeField]
    private Animal parentAnimal;

    [SerializeField]
    private EffectController changeClothEffect;

    #endregion

    #region setup

    public override void Initialize()
    {
        base.Initialize();

        if (Application.isPlaying)
        {
            changeClothEffect.SetSortingRendererController(parentAnimal.GetComponent<SortedRendererController>());
        }
    }

    #endregion

    #region utilities

    /// <summary>
    /// Performs action and changes the outfit.
    /// </summary>
    public override bool TriggerAction(ItemDraggable item, bool useTween = true, Vector2? desiredPosition = null)
    {
        // Skips the base trigger flow entirely, so the item is never added to this area's
        // possessed objects.
        if (item is ItemWearable)
        {
            OnItemPositioned(item);

            return true;
        }

        return false;
    }

    protected override void OnItemPositioned(ItemDraggable itemDraggable)
    {
        base.OnItemPositioned(itemDraggable);
        changeClothEffect.Play(0.0f);
        if (itemDraggable.EffectManager != null)
        {
            itemDraggable.EffectManager.StopDrippingEffect();
            itemDraggable.EffectManager.StopSteamingEffect();
        }
        ItemWearable newOutfit = (ItemWearable)itemDraggable;
        ChangeOutfit(newOutfit);
        TryPlaceOldOutfit(newOutfit);
    }

    #endregion

    #region private

    private const string SOUNDNAME_CHANGE_CLOTHES = "SwitchingCostume";

    /// <summary> Changes the outfit of the parent animal and hands its old costume over to the worn item. </summary>
    private void ChangeOutfit(ItemWearable newOutfit)
    {
        // Change the actual animal clothing and plays a sound.
        AnimalCostumeType oldCostumeType = parentAnimal.AnimalVisual.GetAnimalCostumeType();
        parentAnimal.AnimalVisual.SetCostumeType(newOutfit.CostumeType);
        // The dropped item now stands for the old outfit, which is why it is passed to
        // TryPlaceOldOutfit next.
        newOutfit.SetCostumeType(oldCostumeType);

        ItemSoundManager.Instance.PlayCustomItemSound(SOUNDNAME_CHANGE_CLOTHES, this.transform);
    }

    /// <summary> Tries to put the old outfit into one of the animal's slots, otherwise drops it. </summary>
    private void TryPlaceOldOutfit(ItemWearable oldOutfit)
    {
        // Check through all of the areas that the animal has at the moment and try to place it there if possible.
        bool wasPlaced = false;
        var savedAreas = parentAnimal.GetSaveableAreas();
        foreach (ActionAreaAttach areaAttach in savedAreas)
        {
            // Assumes that every saveable area of the animal is an attach slot; any other area
            // type gives null here.
            var areaSwap = areaAttach as ActionAreaAttachSlot;
            if (areaSwap.TriggerAction(oldOutfit))
            {
                wasPlaced = true;
                break;
            }
        }

        // Otherwise just drop it out on the ground
        if (!wasPlaced)
        {
            oldOutfit.FallDown(parentAnimal.transform.position);
        }
    }

    #endregion
}
