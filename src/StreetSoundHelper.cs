/*
 * Plays a named sound through the item sound manager or the scene's sound player, optionally when
 * initialized, and can stop the last sound it started.
 */
using UnityEngine;

public class StreetSoundHelper : MonoBehaviour, IInitializeable
{
    [SerializeField]
    private bool playOnStart = false;

    [SerializeField]
    private string soundName = string.Empty;

    [SerializeField]
    private bool isItem = true;

    [SerializeField]
    private bool allowDuplicate = true;

    [SerializeField]
    private float fadeOut = -1;

    private float playInvertal;

    private int soundID = -1;

    #region Implementation of IInitializeable

    /// <inheritdoc />
    public void Initialize()
    {
        if (playOnStart)
        {
            PlaySound();
        }
    }

    #endregion

    private void Update()
    {
        // Counts the cooldown set by PlaySound(float) down by frame time; PlaySound does nothing
        // until it reaches zero or below.
        if (playInvertal > 0)
        {
            playInvertal -= Time.deltaTime;
        }
    }

    public void PlaySound()
    {
        // An empty soundName plays nothing.
        if (playInvertal <= 0 && soundName.Length > 0)
        {
            if (isItem)
            {
                soundID = ItemSoundManager.Instance.PlayCustomItemSound(soundName, transform, allowDuplicate);
            }
            else
            {
                soundID = LocalSceneManager.Instance.SoundPlayer.Play(soundName, transform);
            }
        }
    }

    public void PlaySound(float interval)
    {
        PlaySound();

        // The cooldown is set even when the call above was blocked, so repeated calls keep pushing
        // it back.
        playInvertal = interval;
    }

    public void StopSound()
    {
        if (soundID != -1)
        {
            if (isItem)
            {
                ItemSoundManager.Instance.StopCustomItemSound(soundID);
            }
            else
            {
                // fadeOut applies only to the scene sound player; the item manager's stop takes
                // just the id.
                LocalSceneManager.Instance.SoundPlayer.Stop(soundID, fadeOut);
            }

            soundID = -1;
        }
    }
}
