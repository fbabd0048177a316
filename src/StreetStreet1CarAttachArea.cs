using UnityEngine;

/// <summary>
/// A seat of a car: its sound plays while something rides in it and stops when the last rider
/// leaves or the car is reset.
/// </summary>
public class StreetStreet1CarAttachArea : ActionAreaAttachSlot
{
    [SerializeField]
    private string ridingSound = string.Empty;

    private int soundId = -1;

    protected override void OnItemPositioned(ItemDraggable itemDraggable)
    {
        base.OnItemPositioned(itemDraggable);

        if (soundId == -1 && !string.IsNullOrEmpty(ridingSound) && LocalSceneManager.Instance.SoundPlayer != null)
        {
            soundId = LocalSceneManager.Instance.SoundPlayer.Play(ridingSound, transform);
        }
    }

    protected override void OnActionInterrupted(ItemDraggable itemDraggable)
    {
        base.OnActionInterrupted(itemDraggable);

        if (possessedObjects.Count == 0)
        {
            TryStopSound();
        }
    }

    public void TryStopSound()
    {
        if (soundId != -1 && LocalSceneManager.Instance.SoundPlayer != null)
        {
            LocalSceneManager.Instance.SoundPlayer.Stop(soundId);
        }
        soundId = -1;
    }
}
