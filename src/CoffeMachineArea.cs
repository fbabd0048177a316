/*
 * Runs a coffee machine slot that fills drinkable items with fillColor while it is switched on.
 * Switching on through Toggle starts water and steam particles and a sound, and gives the parent a
 * short yo-yo scale shake. It also fills any held item, and while the machine is on, items that
 * hover or are placed in the slot are filled too. Switching off stops the particles and the sound,
 * kills the shake and restores the parent's scale.
 */
using DG.Tweening;
using UnityEngine;

public class CoffeMachineArea : ActionAreaAttachSlot {
    [SerializeField] private SimpleParticlePlayer particleWater;
    [SerializeField] private SimpleParticlePlayer particleSteam;
    [SerializeField] private int shakeLoopTimes = 20;
    [SerializeField] private Color fillColor;
    [SerializeField] private string soundName = "CoffeeMachine";

    private bool isOpen;
    private Vector3 originalParentScale;
    /// <summary>
    /// ID returned by SoundPlayer.Play, kept so Close can stop that same sound.
    /// </summary>
    private int soundID;
    private Tweener shakeTweener;

    public override void OnDestroy() {
        base.OnDestroy();
        if (shakeTweener != null) shakeTweener.Kill(false);
    }

    public override void Initialize() {
        base.Initialize();
        originalParentScale = transform.parent.localScale;
    }

    public override void OnItemHovering(ItemDraggable item) {
        base.OnItemHovering(item);
        if (!isOpen) return;
        FillItem(item);
    }

    protected override void OnItemPositioned(ItemDraggable itemDraggable) {
        base.OnItemPositioned(itemDraggable);
        if (!isOpen) return;
        FillItem(itemDraggable);
    }

    public void Toggle() {
        if (isOpen) {
            Close();
        } else {
            Open();
        }
    }

    private void Open() {
        isOpen = true;
        particleWater.Play();
        particleSteam.Play();
        // Each loop lasts 0.05 s; with 20 yo-yo loops the shake runs about 1 s, then
        // ResetParentScale restores the stored scale.
        shakeTweener = transform.parent.DOScale(new Vector3(1.05f, 0.98f), 0.05f).SetEase(Ease.Linear).SetLoops(shakeLoopTimes, LoopType.Yoyo).OnComplete(ResetParentScale);
        if (possessedObjects.Count > 0) FillItem(possessedObjects[0] as ItemDraggable);
        soundID = LocalSceneManager.Instance.SoundPlayer.Play(soundName, transform);
    }

    private void Close() {
        isOpen = false;
        particleWater.Stop();
        particleSteam.Stop();
        // Killing the parent's tweens cancels the shake before its OnComplete runs, so the scale
        // is reset directly.
        transform.parent.DOKill(false);
        ResetParentScale();
        LocalSceneManager.Instance.SoundPlayer.Stop(soundID, -1);
    }

    private void FillItem(ItemDraggable item) {
        ItemDrinkable drinkable = item as ItemDrinkable;
        // Items that are not ItemDrinkable are left unchanged.
        if (drinkable == null) return;
        drinkable.Fill(fillColor, true);
    }

    private void ResetParentScale() {
        transform.parent.localScale = originalParentScale;
    }
}
