/*
 * Runs a cash register drop area. Items dropped in are hidden and priced, and the total is shown
 * on a three-digit display. The register's parent transform slides between a closed position and
 * an open point. Placing an item toggles the drawer. When a close tween completes, the total is
 * cleared if any items are held, and every held item is reactivated, hidden, released and reported
 * to the scene manager as an orphan. Prices are cached per item UniqueDataID. Hovering with an
 * item listed in itemsByHoovering opens the drawer.
 */
using DG.Tweening;
using UnityEngine;
using DRATEREX.Town.Core;

namespace DRATEREX.Town.Street
{
    public class CashRegisterArea : ActionAreaAttach
    {
        [SerializeField] private float duration = 0.5f;
        [SerializeField] private Transform cashOpenPoint;
        [SerializeField] private Transform[] cashPositions;
        [SerializeField] private WeighingNumber weighingNumber;
        [SerializeField] private SoundPlayerHelper soundPlayerHelper;

        [SerializeField]
        private SimpleParticlePlayer scanParticlePlayer;

        [SerializeField]
        private SimpleParticlePlayer cloudParticlePlayer;

        [SerializeField]
        private ItemDraggable[] itemsByHoovering;

        /// <summary>
        /// Price per UniqueDataID, so scanning the same item again reuses its first random price
        /// instead of rolling a new one.
        /// </summary>
        private System.Collections.Generic.Dictionary<string, float> dicPrice;
        /// <summary>
        /// Running total in currency units. AddPrice caps it at 9.99, so the display needs at most
        /// three digits.
        /// </summary>
        private float totalPrice;

        private bool isOpen;
        /// <summary>
        /// Parent position captured in Initialize; Close tweens back to it.
        /// </summary>
        private Vector3 cashClosePosition;
        /// <summary>
        /// Set when a close tween starts and cleared in OnMoneyBoxClosed; Open does nothing while
        /// it is set.
        /// </summary>
        private bool isTweening;
        private Tweener openCloseTweener;

        protected override void OnDestroy()
        {
            base.OnDestroy();

            if (openCloseTweener != null)
            {
                openCloseTweener.Kill();
            }
        }

        public override void Initialize()
        {
            base.Initialize();
            // Close returns the parent to this position, so Initialize must run before the first
            // Close.
            cashClosePosition = transform.parent.position;
            dicPrice = new System.Collections.Generic.Dictionary<string, float>();
        }

        public override void OnItemHovering(ItemDraggable item)
        {
            base.OnItemHovering(item);
            if (CanItemTriggerHooverArea(item))
            {
                OpenByHoovering(item.ItemId);
            }
        }

        public override bool CanItemTriggerArea(ItemDraggable item, bool ignoreActiveStatus)
        {
            // Wrapped items are rejected before the base rules are checked.
            if (item.IsWrapped())
            {
                return false;
            }

            return base.CanItemTriggerArea(item, ignoreActiveStatus);
        }

        protected override void OnActionTriggered(ItemDraggable itemDraggable)
        {
            base.OnActionTriggered(itemDraggable);
            // Switches the item to InActive as the register takes it; OnMoneyBoxClosed sets it
            // back to Active before releasing it.
            itemDraggable.ToggleObject(ObjectState.InActive, true);
        }

        protected override void OnItemPositioned(ItemDraggable itemDraggable)
        {
            base.OnItemPositioned(itemDraggable);
            itemDraggable.ToggleObject(ObjectState.InActive, true);
            // Clamps a negative total to zero before it reaches the display.
            if (totalPrice < 0)
            {
                totalPrice = 0f;
            }

            UpdatePrice();

            // Placing an item flips the drawer, so a drop onto an open register starts closing it.
            Toggle();
        }

        /// <summary>
        /// Scanning path: adds the item's price, including nested items, and plays the scan
        /// particle and sound. The display is refreshed 0.3 seconds later, so the number changes
        /// after the scan effect.
        /// </summary>
        public void AddItemPrice(ItemDraggable item, bool useTween = false)
        {
            AddPrice(item);
            scanParticlePlayer.Play();
            LocalSceneManager.Instance.SoundPlayer.Play("General_Scanner", transform);
            this.Invoke(UpdatePrice, 0.3f);

        }

        /// <summary>
        /// Recursively prices the item and everything held by its saveable areas, nested items
        /// first. For example, a bag holding two items adds three prices.
        /// </summary>
        void AddPrice(ItemDraggable item)
        {
            var areas = item.GetSaveableAreas();
            foreach (var area in areas)
            {
                var objs = area.PossessedObjects;
                foreach (var obj in objs)
                {
                    if (obj is ItemDraggable)
                    {
                        AddPrice(obj as ItemDraggable);
                    }
                }
            }

            // A fresh price between 0.5 and 1.0 is rolled on each call, but it is kept only if the
            // item has no cached price.
            float price = Random.Range(0.5f, 1.0f);

            if (dicPrice.ContainsKey(item.UniqueDataID))
            {
                price = dicPrice[item.UniqueDataID];
            }
            else
            {
                dicPrice[item.UniqueDataID] = price;
            }

            totalPrice += price;
            // Cap: a total of 9.6 plus 0.7 gives 10.3, which becomes 9.99.
            if (totalPrice >= 10)
            {
                totalPrice = 9.99f;
            }
        }

        public void OpenByHoovering(int itemID)
        {
            // Opens only when the drawer is closed and the hovered item's ItemId matches one of
            // the configured items.
            if (!isOpen)
            {
                foreach (var item in itemsByHoovering)
                {
                    if (item.ItemId == itemID)
                    {
                        Open();
                        break;
                    }
                }
            }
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

        public void Open()
        {
            // A running close tween or an already open drawer makes this a no-op. Opening does not
            // set isTweening, so a later Close can kill an open tween in progress.
            if (isTweening || isOpen)
            {
                return;
            }

            isOpen = true;

            // Kills any tween on the parent so the open move does not compete with a running one.
            transform.parent.DOKill();
            openCloseTweener = transform.parent.DOMove(cashOpenPoint.position, duration);
            LocalSceneManager.Instance.SoundPlayer.Play("General_CashRegister_Open");
        }

        private void Close()
        {
            isOpen = false;
            isTweening = true;

            transform.parent.DOKill();
            // Releasing the held items is deferred to this tween's completion.
            openCloseTweener = transform.parent.DOMove(cashClosePosition, duration)
                .OnComplete(OnMoneyBoxClosed);

            LocalSceneManager.Instance.SoundPlayer.Play("General_CashRegister_Close");

        }


        private void UpdatePrice()
        {
            // Converts to hundredths and pads to three digits: 1.25 gives "125", and 0.5 gives
            // "050".
            int price = (int)(totalPrice * 100);
            weighingNumber.UpdateWithNumber(price.ToString("000"));
        }

        private void OnMoneyBoxClosed()
        {
            isTweening = false;

            // Only a close that holds items counts as a sale: the total resets to zero and the
            // cloud effect plays.
            if (possessedObjects.Count > 0)
            {
                totalPrice = 0;
                UpdatePrice();
                cloudParticlePlayer.Play();
            }

            // Each held item is reactivated, hidden, removed from this area's action and handed to
            // the scene manager as an orphan.
            foreach (var saveObj in PossessedObjects)
            {
                var draggable = saveObj as ItemDraggable;
                draggable.ToggleObject(ObjectState.Active, true);
                draggable.gameObject.SetActive(false);
                InterruptAction(draggable);
                LocalSceneManager.Instance.NotifyOrphanItem(draggable, false);
            }
        }
    }
}
