using System.Collections.Generic;
using UnityEngine;
using ZenvoRix;

/// <summary>
/// Plays the items' own sounds (gathered from the pooled items) and the general item sounds
/// (pick up, drop, cooking, filling, wrapping). One instance lives across scenes.
/// </summary>
public class ItemSoundManager : SoundPlayer
{
    private const string SoundPickUp = "General_PickUp";
    private const string SoundDrop = "General_Drop";
    private const string SoundDropBounce = "General_DropBounce";
    private const string SoundCooking = "General_Cooking";
    private const string SoundFillDrinkable = "General_FillDrinkable";
    private const string SoundWrapping = "General_Wrapping";

    private static ItemSoundManager instance;

    public static ItemSoundManager Instance
    {
        get
        {
            if (instance == null)
            {
                instance = FindObjectOfType<ItemSoundManager>();
                if (instance == null)
                {
                    instance = new GameObject("ItemSoundManager").AddComponent<ItemSoundManager>();
                }
                DontDestroyOnLoad(instance.gameObject);
            }
            return instance;
        }
    }

    /// <summary>
    /// Learns every custom sound of the given items, so they can be played by name.
    /// </summary>
    public void InitializeSoundList(List<ItemDraggable> items)
    {
        foreach (ItemDraggable item in items)
        {
            if (item == null)
            {
                continue;
            }
            foreach (SoundInfo sound in item.CustomSounds())
            {
                AddSound(sound);
            }
        }
    }

    /// <summary>
    /// Without allowDuplicate, a sound already playing is not started again and -1 is returned.
    /// </summary>
    public int PlayCustomItemSound(string soundName, Transform at, bool allowDuplicate = false)
    {
        if (!allowDuplicate && IsSoundPlaying(soundName))
        {
            return -1;
        }
        return Play(soundName, at);
    }

    public void StopCustomItemSound(int soundId)
    {
        Stop(soundId);
    }

    public void PlayGeneralPickUp(Transform at)
    {
        Play(SoundPickUp, at);
    }

    public void PlayGeneralDrop(Transform at)
    {
        Play(SoundDrop, at);
    }

    public void PlayGeneralDropBounce(Transform at)
    {
        Play(SoundDropBounce, at);
    }

    public void PlayGeneralCooking(Transform at)
    {
        Play(SoundCooking, at);
    }

    public void PlayGeneralFillDrinkable(Transform at)
    {
        Play(SoundFillDrinkable, at);
    }

    public void PlayGeneralWrapping(Transform at)
    {
        Play(SoundWrapping, at);
    }
}
