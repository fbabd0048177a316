/*
 * Attach slot that works as a faucet: Toggle switches the water on or off. While the water is on,
 * a drinkable item held in the slot or hovering over it is filled with liquidColor. Turning the
 * water on starts the water effect and the tap sound and fills the first held item; turning it off
 * stops both. Items placed here have their dripping and steaming effects stopped.
 */
using SVGImporter;
using UnityEngine;

public class ActionAreaSink : ActionAreaAttachSlot
{
    private bool isFaucetOn;
    /// <summary>
    /// -1 means no tap sound is playing. Toggle stores the ID when the sound starts and resets it
    /// after stopping the sound.
    /// </summary>
    private int waterSoundID = -1;

    // inspector properties -------------------------------------
    [SerializeField]
    private EffectController water;

    [SerializeField]
    private SVGFrameAnimator waterSwitch;

    [SerializeField]
    private Color liquidColor;


    // public methods --------------------------------------
    public override void OnItemHovering(ItemDraggable itemDraggable)
    {
        base.OnItemHovering(itemDraggable);
        if (isFaucetOn)
        {
            FillItem(itemDraggable);
        }
    }

    protected override void OnItemPositioned(ItemDraggable itemDraggable)
    {
        base.OnItemPositioned(itemDraggable);
        if (itemDraggable.EffectManager != null)
        {
            itemDraggable.EffectManager.StopDrippingEffect();
            itemDraggable.EffectManager.StopSteamingEffect();
        }
    }

    protected override void OnActionInterrupted(ItemDraggable itemDraggable)
    {
        base.OnActionInterrupted(itemDraggable);
    }


    public void Toggle()
    {
        isFaucetOn = !isFaucetOn;
        if (isFaucetOn)
        {
            // water activation
            water.Play(0);
            waterSoundID = LocalSceneManager.Instance.SoundPlayer.Play("Tap", transform);

            // check for attached item, if any - fill it
            if (possessedObjects.Count > 0)
            {
                // Only the first possessed item is filled, even if the slot holds more.
                var itemDraggable = possessedObjects[0] as ItemDraggable;
                FillItem(itemDraggable);
            }
        }
        else
        {
            water.Stop();

            if (waterSoundID != -1)
            {
                LocalSceneManager.Instance.SoundPlayer.Stop(waterSoundID, 0.5f);
                waterSoundID = -1;
            }
        }
        // Frame 0 shows the switch as off and frame 1 as on, kept in step with isFaucetOn.
        waterSwitch.frameIndex = !isFaucetOn ? 0 : 1;
    }

    private void FillItem(ItemDraggable item)
    {
        if (item is ItemDrinkable)
        {
            // The type check alone does not fill the item; the component is also fetched and
            // null-checked first.
            ItemDrinkable drinkable = item.GetComponent<ItemDrinkable>();
            if (drinkable != null)
            {
                drinkable.Fill(liquidColor, true);
            }
        }
    }
}
