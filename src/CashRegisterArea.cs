/*
 * Models a cash register drawer that sums the prices of scanned items and shows the total on a
 * numeric display. AddItemPrice prices an item and, recursively, the items held in its saveable
 * areas. Each price is a random value between 0.5 and 1, remembered per UniqueDataID, and the
 * register subscribes to those areas so detached children are subtracted. The drawer, which is the
 * parent transform, slides open on hover by listed items or on Toggle, and an item placed in it
 * toggles it. Closing clears the total when something is inside and releases every held item as a
 * hidden orphan.
 */
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;

public class CashRegisterArea : ActionAreaAttach {
    [SerializeField] private Transform cashOpenPoint;
    [SerializeField] private Transform[] cashPositions;
    [SerializeField] private WeighingNumber weighingNumber;
    [SerializeField] private SoundPlayerHelper soundPlayerHelper;
    [SerializeField] private SimpleParticlePlayer scanParticlePlayer;
    [SerializeField] private SimpleParticlePlayer cloudParticlePlayer;
    [SerializeField] private float duration = 0.5f;

    /// <summary>
    /// Item kinds whose hovering opens the drawer, matched by ItemId.
    /// </summary>
    [SerializeField] private ItemDraggable[] itemsByHoovering;

    private List<ItemDraggable> listItemDraggable;
    /// <summary>
    /// Keyed by UniqueDataID so an item scanned again keeps its first price.
    /// </summary>
    private Dictionary<string, float> dicPrice;
    private float totalPrice;
    private bool isOpen;
    private Vector3 cashClosePosition;

    /// <summary>
    /// Set while the drawer is closing; Open does nothing until OnMoneyBoxClosed clears it.
    /// </summary>
    private bool isTweening;

    private Tweener openCloseTweener;

    public override void OnDestroy() {
        base.OnDestroy();
        if (openCloseTweener != null) openCloseTweener.Kill(false);
    }

    public override void Initialize() {
        base.Initialize();
        // The closed position is read from the parent, because the parent is what moves.
        cashClosePosition = transform.parent.position;

        listItemDraggable = new List<ItemDraggable>();
        dicPrice = new Dictionary<string, float>();
    }

    public override void OnItemHovering(ItemDraggable item) {
        base.OnItemHovering(item);
        OpenByHoovering(item.ItemId);
    }

    protected override void OnActionTriggered(ItemDraggable itemDraggable) {
        base.OnActionTriggered(itemDraggable);
        // Disabling drag and the collider keeps a held item from being picked up while it is in
        // the drawer; OnMoneyBoxClosed turns both back on.
        itemDraggable.Drag.enabled = false;
        itemDraggable.GetComponentInChildren<BoxCollider2D>().enabled = false;
    }

    protected override void OnItemPositioned(ItemDraggable itemDraggable) {
        base.OnItemPositioned(itemDraggable);
        if (totalPrice < 0) {
            totalPrice = 0;
        }
        UpdatePrice();
        Toggle();
    }

    public void AddItemPrice(ItemDraggable item, bool useTween = false) {
        AddPrice(item);
        scanParticlePlayer.Play();
        LocalSceneManager.Instance.SoundPlayer.Play("Scanner", transform);
        // The display refresh is scheduled through Invoke with 0.3 instead of running at once.
        this.Invoke(UpdatePrice, 0.3f);
    }

    public void RemoveItemPrice(ItemDraggable item) {
    }

    private void OnChildItemDetached(ActionAreaAttach area, ItemDraggable item) {
        ReducePrice(item);
        UpdatePrice();
    }

    private void ReducePrice(ItemDraggable item) {
        // Items that were never priced are ignored, so a detach event for them changes nothing.
        if (!listItemDraggable.Contains(item)) return;
        listItemDraggable.Remove(item);
        totalPrice -= dicPrice[item.UniqueDataID];
        if (totalPrice < 0) totalPrice = 0;
        // Mirrors AddPrice: it unsubscribes from each child area and subtracts the items still
        // held there.
        ActionAreaAttach[] allSaveableAreas = item.GetSaveableAreas();
        foreach (ActionAreaAttach actionAreaAttach in allSaveableAreas) {
            actionAreaAttach.OnItemDetached -= OnChildItemDetached;
            foreach (SaveableObject saveableObject in actionAreaAttach.PossessedObjects) {
                if (saveableObject is ItemDraggable) {
                    OnChildItemDetached(actionAreaAttach, saveableObject as ItemDraggable);
                }
            }
        }
    }

    private void AddPrice(ItemDraggable item) {
        listItemDraggable.Add(item);
        // Nested items are added and priced recursively before their parent's own price is added.
        ActionAreaAttach[] allSaveableAreas = item.GetSaveableAreas();
        foreach (ActionAreaAttach actionAreaAttach in allSaveableAreas) {
            actionAreaAttach.OnItemDetached += OnChildItemDetached;
            foreach (SaveableObject saveableObject in actionAreaAttach.PossessedObjects) {
                if (saveableObject is ItemDraggable) {
                    AddPrice(saveableObject as ItemDraggable);
                }
            }
        }
        float itemPrice = UnityEngine.Random.Range(0.5f, 1);

        if (dicPrice.ContainsKey(item.UniqueDataID))
            itemPrice = dicPrice[item.UniqueDataID];
        else
            dicPrice[item.UniqueDataID] = itemPrice;

        totalPrice += itemPrice;
        // The cap keeps the total below 10, so the display shows at most three digits.
        if (totalPrice >= 10) totalPrice = 9.99f;
    }

    public void OpenByHoovering(int itemID) {
        // Hovering only opens the drawer; closing happens through Toggle.
        if (isOpen) return;
        for (int i = 0; i < itemsByHoovering.Length; i++) {
            if (itemsByHoovering[i].ItemId == itemID) {
                Open();
                break;
            }
        }
    }

    public void Toggle() {
        if (isOpen) {
            Close();
        } else {
            Open();
        }
    }

    private void Open() {
        // Open is ignored during the close tween, so a hover or toggle at that moment has no
        // effect.
        if (isTweening) return;
        isOpen = true;
        soundPlayerHelper.StopByName("CashRegisterClose");
        soundPlayerHelper.PlayOnceByName("CashRegisterOpen");
        // Stopping any running move on the parent first keeps an open and a close tween from
        // overlapping.
        transform.parent.DOKill(false);
        openCloseTweener = transform.parent.DOMove(cashOpenPoint.position, duration);
    }

    private void Close() {
        isOpen = false;
        isTweening = true;
        soundPlayerHelper.StopByName("CashRegisterOpen");
        soundPlayerHelper.PlayOnceByName("CashRegisterClose");
        transform.parent.DOKill(false);
        openCloseTweener = transform.parent.DOMove(cashClosePosition, duration).OnComplete(OnMoneyBoxClosed);
    }

    private void UpdatePrice() {
        // The total is shown in hundredths with three digits; for example, 0.5 becomes 50 and is
        // shown as 050.
        int priceNumber = (int)(totalPrice * 100);
        weighingNumber.UpdateWithNumber(priceNumber.ToString("000"));
    }

    private void OnMoneyBoxClosed() {
        isTweening = false;
        // The total is reset only when the drawer actually holds something.
        if (possessedObjects.Count > 0) {
            totalPrice = 0;
            UpdatePrice();
            cloudParticlePlayer.Play();
        }
        // Each held item is made draggable again, hidden, detached through InterruptAction and
        // handed to the scene manager as an orphan.
        foreach (SaveableObject saveableObject in PossessedObjects) {
            ItemDraggable itemDraggable = saveableObject as ItemDraggable;
            itemDraggable.Drag.enabled = true;
            itemDraggable.GetComponentInChildren<BoxCollider2D>().enabled = true;
            itemDraggable.gameObject.SetActive(false);
            InterruptAction(itemDraggable);
            LocalSceneManager.Instance.NotifyOrphanItem(itemDraggable, false);
        }
    }
}
