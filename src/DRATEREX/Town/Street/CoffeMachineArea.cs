/*
 * Drives a coffee machine slot. Toggle starts or stops the water and steam particles, a yoyo
 * squash of the parent transform and a machine sound. While the machine runs, a drinkable item
 * that is hovered over or placed in the slot is filled with fillColor. When the area's action
 * triggers, the water particle is reparented onto the held item; interrupting the action moves it
 * back under this area. The particle's world position captured at Initialize is reapplied every
 * frame while the machine is open.
 */
using DG.Tweening;
using UnityEngine;
using DRATEREX.Town.Core;

namespace DRATEREX.Town.Street
{
    public class CoffeMachineArea : ActionAreaAttachSlot
    {
        [SerializeField]
        private SimpleParticlePlayer particleWater;
        [SerializeField]
        private SimpleParticlePlayer particleSteam;

        [SerializeField]
        private Color fillColor;


        /// <summary>
        /// Number of half-cycles for the squash yoyo. At 0.05 s each, 20 gives about one second of
        /// shaking.
        /// </summary>
        [SerializeField] private int shakeLoopTimes = 20;
        [SerializeField] private string soundName = "CoffeeMachine";

        private bool isOpen;
        private Vector3 originalParentScale;
        /// <summary>
        /// Handle returned by the sound player, kept so Close can stop this exact sound.
        /// </summary>
        private int soundID;

        /// <summary>
        /// World position of the water particle at Initialize, reapplied every frame while the
        /// machine is open.
        /// </summary>
        private Vector3 waterParticlePosition;

        private Tweener shakeTweener;

        protected override void OnDestroy()
        {
            base.OnDestroy();

            if (shakeTweener != null)
                shakeTweener.Kill();

            // The particle may be parented to an item rather than to this area, so it is destroyed
            // explicitly.
            DeleteParticle();
        }

        // Use this for initialization
        public override void Initialize()
        {
            base.Initialize();
            originalParentScale = transform.parent.localScale;
            waterParticlePosition = particleWater.transform.position;
        }

        // Update is called once per frame
        private void Update()
        {
            if (isOpen)
            {
                // Pins the particle at its starting spot even after it has been reparented onto an
                // item.
                particleWater.transform.position = waterParticlePosition;

            }
        }

        public override void OnItemHovering(ItemDraggable item)
        {
            base.OnItemHovering(item);

            if (isOpen)
            {
                FillItem(item);
            }
        }

        protected override void OnItemPositioned(ItemDraggable itemDraggable)
        {
            base.OnItemPositioned(itemDraggable);
            if (isOpen)
            {
                FillItem(itemDraggable);
            }
        }

        protected override void OnActionTriggered(ItemDraggable itemDraggable)
        {
            base.OnActionTriggered(itemDraggable);
            if (isOpen)
            {
                AttachParticleToItem(itemDraggable);
            }
        }

        protected override void OnActionInterrupted(ItemDraggable itemDraggable)
        {
            base.OnActionInterrupted(itemDraggable);
            DettachParticleFromItem();
        }

        public void Toggle()
        {
            if (isOpen)
            {
                Close();
            }
            else
            {
                Open();
            }
        }

        private void Open()
        {
            isOpen = true;
            particleWater.Play();
            if (particleSteam != null)
            {
                particleSteam.Play();
            }

            // Each half-cycle squashes toward 1.05 wide and 0.98 tall. ResetParentScale restores
            // the original scale once all loops end.
            shakeTweener = transform.parent
                .DOScale(new Vector3(1.05f, 0.98f), 0.05f)
                .SetEase(Ease.Linear)
                .SetLoops(shakeLoopTimes, LoopType.Yoyo)
                .OnComplete(ResetParentScale);
            // Only the first held item is filled and given the particle right away, without
            // waiting for a new drop.
            if (possessedObjects.Count > 0)
            {
                FillItem(possessedObjects[0] as ItemDraggable);
                AttachParticleToItem(possessedObjects[0] as ItemDraggable);

            }
            soundID = LocalSceneManager.Instance.SoundPlayer.Play(soundName, transform);
        }

        private void Close()
        {
            isOpen = false;
            particleWater.Stop();
            if (particleSteam != null)
            {
                particleSteam.Stop();
            }

            // Killing the tween skips its OnComplete, so the scale is restored explicitly here.
            transform.parent.DOKill();
            ResetParentScale();

            LocalSceneManager.Instance.SoundPlayer.Stop(soundID, -1f);
        }

        private void FillItem(ItemDraggable item)
        {
            // Only an ItemDrinkable can be filled; any other item returns without change.
            ItemDrinkable itemDrinkable = item as ItemDrinkable;

            if (itemDrinkable == null)
            {
                return;
            }

            itemDrinkable.Fill(fillColor, true);
        }

        private void ResetParentScale()
        {
            transform.parent.localScale = originalParentScale;
        }

        private void AttachParticleToItem(ItemDraggable item)
        {
            if (item != null)
            {
                // The particle now follows the item in the hierarchy, but Update still resets its
                // world position while the machine is open.
                particleWater.transform.parent = item.CachedTransform;

            }
        }

        private void DettachParticleFromItem()
        {
            particleWater.transform.parent = transform;
        }

        private void DeleteParticle()
        {
            particleWater.transform.parent = null;
            Destroy(particleWater.gameObject);
        }
    }
}
