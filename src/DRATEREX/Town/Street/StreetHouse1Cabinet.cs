/*
 * Handles a cabinet's sink. A faucet toggled by touch fills unwrapped drinkable items with
 * liquidColor, and items set in the wash area lose their dripping and steaming effects. While the
 * faucet is on, the water area, particles and tap sound are active. Items already in the wash area
 * are filled at once, and items placed in an owned area later are filled as they arrive.
 */
using UnityEngine;
using DRATEREX.Town.Core;

namespace DRATEREX.Town.Street
{
    public class StreetHouse1Cabinet : SaveableObjectStatic
    {
        [SerializeField] private ActionAreaAttach washArea;
        [SerializeField] private GameObject fillWaterArea;
        [SerializeField] private Color liquidColor;
        [SerializeField] private EffectController waterParticlePlayer;
        private bool isFaucetOn = false;
        /// <summary>
        /// -1 marks that no tap sound is playing.
        /// </summary>
        private int waterSoundID = -1;

        protected override void OnItemInPositionInOwnedArea(ActionAreaAttach area, ItemDraggable item)
        {
            base.OnItemInPositionInOwnedArea(area, item);

            if (area == washArea && item.EffectManager != null)
            {
                item.EffectManager.StopDrippingEffect();
                item.EffectManager.StopSteamingEffect();
            }

            // Runs for an item placed in any owned area while the faucet is on.
            if (isFaucetOn)
            {
                AddWashedItem(item);
            }
        }

        protected override void OnItemDetachedFromOwnedArea(ActionAreaAttach area, ItemDraggable item)
        {
            base.OnItemDetachedFromOwnedArea(area, item);
        }

        public void OnFaucetTouch()
        {
            isFaucetOn = !isFaucetOn;
            // The fill area is shown only while water runs.
            fillWaterArea.SetActive(isFaucetOn);

            if (isFaucetOn)
            {
                waterParticlePlayer.Play();
            }
            else
            {
                waterParticlePlayer.Stop();
            }

            if (isFaucetOn)
            {
                foreach(SaveableObject o in washArea.PossessedObjects)
                {
                    AddWashedItem((ItemDraggable)o);
                }

                waterSoundID = LocalSceneManager.Instance.SoundPlayer.Play("Tap", transform);
            }
            else
            {
                if (waterSoundID != -1)
                {
                    // Stops the tap sound only if one was started, then clears the id so it is not
                    // stopped twice.
                    LocalSceneManager.Instance.SoundPlayer.Stop(waterSoundID, 0.5f);
                    waterSoundID = -1;
                }
            }
        }

        private void AddWashedItem(ItemDraggable item)
        {
            // Wrapped items and non-drinkables are skipped; Fill receives liquidColor and true.
            if (item is ItemDrinkable && !item.IsWrapped())
            {
                ItemDrinkable drinkable = item.GetComponent<ItemDrinkable>();

                if (drinkable != null)
                {
                    drinkable.Fill(liquidColor, true);
                }
            }
        }
    }
}
