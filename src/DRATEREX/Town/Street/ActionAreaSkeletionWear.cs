/*
 * Lets a skeleton change clothes by having wearable items dropped on it. TriggerAction accepts
 * only unwrapped ItemWearable items and goes straight to OnItemPositioned. OnItemPositioned plays
 * the change effect, stops any dripping or steaming on the item, and calls ChangeOutfit.
 * ChangeOutfit swaps the skeleton's costume and turns the dropped item into the costume that was
 * taken off. When auto-redirect is on and an old costume existed, TryPlaceOldOutfit then tries to
 * attach that item to another area.
 */
using System.Collections.Generic;
using UnityEngine;
using System;
using DRATEREX.Town.Core;

namespace DRATEREX.Town.Street
{
    public class ActionAreaSkeletionWear : ActionArea
    {
        private const string SOUNDNAME_CHANGE_CLOTHES = "SwitchingCostume";
        [SerializeField]
        SkeletonControl parentSkeleton;

        [SerializeField]
        EffectController changeClothEffect;

        [SerializeField]
        Transform fallDownPosition;

        /// <summary>
        /// Defaults to true. When set false, OnItemPositioned skips TryPlaceOldOutfit, so the item
        /// carrying the old costume is not sent to another area.
        /// </summary>
        bool autoRedirectOldCloth = true;

        public bool AutoRedirectOldCloth
        {
            set { autoRedirectOldCloth = value; }
        }

        public override void Initialize()
        {
            base.Initialize();
            // The effect is linked to the skeleton's SortedRendererController only in play mode,
            // so Initialize running outside play mode leaves it alone.
            if (Application.isPlaying)
            {
                changeClothEffect.SetSortingRendererController(parentSkeleton.GetComponent<SortedRendererController>());
            }
        }

        /// <summary>
        /// Returns true only for unwrapped ItemWearable items, and positions them at once. useTween
        /// and desiredPosition are not read here.
        /// </summary>
        public override bool TriggerAction(ItemDraggable item, bool useTween = true,
            Vector2? desiredPosition = null)
        {
            /* No wearable changes for wrapped items */
            if (item.IsWrapped())
            {
                return false;
            }

            /* Wearable */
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

            var costume = (ItemWearable)itemDraggable;

            // An item with no costume (kNone) is logged and ignored, so no effect plays and the
            // skeleton keeps its outfit.
            if (costume == null || costume.CostumeType == AnimalCostumeType.kNone)
            {
                Debug.LogError("  SetCostumeType -- error---" + costume);
                return;
            }
            changeClothEffect.Play();
            //stop clean and steam
            if (itemDraggable.EffectManager != null)
            {
                itemDraggable.EffectManager.StopDrippingEffect();
                itemDraggable.EffectManager.StopSteamingEffect();
            }

            // The result is false when the skeleton had nothing on. In that case the new item is
            // already hidden and reported, so there is no old outfit to redirect.
            bool hasOldOutfit = ChangeOutfit(costume);
            if (autoRedirectOldCloth && hasOldOutfit)
            {
                TryPlaceOldOutfit(costume);
            }
        }

        /// <summary>
        /// Return true if old outfit is valid
        /// </summary>
        bool ChangeOutfit(ItemWearable newOutfit)
        {
            //嘗試換成新衣服，無論是否能穿，先替換
            AnimalCostumeType oldOutfitType = parentSkeleton.AnimalVisual.GetAnimalCostumeType();
            // The skeleton always takes the new costume. The old type was read just before this,
            // so it can still be handed to the item.
            parentSkeleton.AnimalVisual.SetCostumeType(newOutfit.CostumeType);

            // A bare skeleton has nothing to take off. The dropped item is used up: it is hidden
            // and reported to LocalSceneManager as a cancelled orphan.
            if (oldOutfitType == AnimalCostumeType.kNone)
            {
                //無法拿下衣服，把新衣服刪掉
                newOutfit.gameObject.SetActive(false);

                LocalSceneManager.Instance.NotifyCancelledOrphanItem(newOutfit);
                return false;
            }
            else
            {
                //新衣服接管舊衣服之資料
                newOutfit.SetCostumeType(oldOutfitType);
                // The change sound plays only on a real swap, not when the item is used up.
                ItemSoundManager.Instance.PlayCustomItemSound(SOUNDNAME_CHANGE_CLOTHES, transform, true);
            }
            return true;
        }

        void TryPlaceOldOutfit(ItemWearable oldOutfit)
        {
            // The list order is the order of area types handed to TryToAttach, together with the
            // world position of fallDownPosition. The item passed in already carries the old
            // costume type.
            List<Type> priorities = new List<Type>()
            {
                typeof(ActionAreaSwap),
                typeof(ActionAreaHat),
                typeof(ActionAreaGlasses),
                typeof(ActionAreaAnimalHandSlot),
                typeof(ActionAreaWear)
            };

            oldOutfit.TryToAttach(
                priorities,
                fallDownPosition.position);
        }
    }
}
