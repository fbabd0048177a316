/*
 * A cooking area whose door, button, on-state sprite and sound switch together, and positioning an
 * item turns it on. Toggle(bool) closes the door when switching on and opens it when switching
 * off. Cooking starts only after the door has finished animating, which the CheckDoorCloseComplete
 * coroutine watches. The parameterless Toggle passes the door's open state, so an open door means
 * switch on.
 */
using System.Collections;
using DRATEREX.Town.Core;
using UnityEngine;

namespace DRATEREX.Town.Street
{
    public class StreetHouse1Oven : ActionAreaCook
    {
        [SerializeField] private DoorMechanism door;
        [SerializeField] private StreetHouse1OvenButton button;
        [SerializeField] private GameObject ovenOnSVG;

        protected override void OnItemPositioned(ItemDraggable itemDraggable)
        {
            base.OnItemPositioned(itemDraggable);
            
            Toggle(true);
        }

        public void Toggle(bool on)
        {
            // Requests made during a door animation are dropped so the door state and the oven
            // state cannot disagree.
            if (door.IsAnimating)
            {
                return;
            }
            door.ToggleDoor(!on);

            // Switching on with an empty oven only closes the door; button, cooking and sound stay
            // off.
            if (possessedObjects.Count > 0)
            {
                if (on)
                {
                    button.Toggle(true);

                    // Any earlier watcher is stopped so only one coroutine enables cooking.
                    if (checkDoorRoutine != null)
                    {
                        StopCoroutine(checkDoorRoutine);
                        checkDoorRoutine = null;
                    }

                    checkDoorRoutine = StartCoroutine(CheckDoorCloseComplete());
                    
                    LocalSceneManager.Instance.SoundPlayer.Play("OvenFunction", transform);
                }
            }

            // Switching off disables cooking, hides the on sprite, resets the button and cancels a
            // pending watcher, so cooking cannot start after the oven was turned off.
            if (on)
                return;

            ToggleCanCook(false);
            
            ovenOnSVG.SetActive(false);
            button.Toggle(false);
            if (checkDoorRoutine != null)
            {
                StopCoroutine(checkDoorRoutine);
                checkDoorRoutine = null;
            }
            
            LocalSceneManager.Instance.SoundPlayer.Stop("OvenFunction");
        }

        // through animation event on door
        public void Toggle()
        {
            Toggle(door.IsOpen);
        }

        private Coroutine checkDoorRoutine;

        /// <summary>
        /// Polls once per frame until the door stops animating, then enables cooking and shows the
        /// on sprite once.
        /// </summary>
        private IEnumerator CheckDoorCloseComplete()
        {
            while (true)
            {
                if (door.IsAnimating)
                {
                    yield return null;
                }
                else
                {
                    ToggleCanCook(true);
                    ovenOnSVG.SetActive(true);
                    yield break;
                }
            }
        }
    }
}
