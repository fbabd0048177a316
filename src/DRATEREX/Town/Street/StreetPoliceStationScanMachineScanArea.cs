/*
 * A scanning slot that starts the screen's fingerprint analysis and an effect when an item is
 * positioned, and stops both when that item's action is interrupted.
 */
using UnityEngine;
using DRATEREX.Town.Core;

namespace DRATEREX.Town.Street
{
    public class StreetPoliceStationScanMachineScanArea : ActionAreaAttachSlot
    {
        [SerializeField] private StreetPoliceStationScanMachineScreen screen;
        [SerializeField] private EffectController effect;

        protected override void OnItemPositioned(ItemDraggable itemDraggable)
        {
            base.OnItemPositioned(itemDraggable);
            screen.ShowFingerprint();
            effect.gameObject.SetActive(true);
        }

        protected override void OnActionInterrupted(ItemDraggable itemDraggable)
        {
            base.OnActionInterrupted(itemDraggable);
            // While the town is loading, interruptions leave the screen and the effect alone.
            if (!TownLoader.IsLoading())
            {
                screen.StopAnalyze();
                effect.gameObject.SetActive(false);
            }
        }

        /// <summary>
        /// True when at least one item is held.
        /// </summary>
        public bool hasItem()
        {
            return possessedObjects.Count > 0;
        }
    }
}
