/*
 * Flips the active state of this GameObject, or of a list of objects, and plays a matching
 * activate or deactivate sound. The sound goes through the scene SoundPlayer for static items or
 * through ItemSoundManager otherwise, and an optional EffectController is played or stopped with
 * the state. Initialize records the starting state and applies it, and Reset returns to that
 * state. soundID holds the last sound started. A non-looping sound is stopped before the next one
 * plays, and a looping one is stopped when the object deactivates.
 */
using System.Collections.Generic;
using UnityEngine;

public class ToggleActiveHelper : MonoBehaviour, IInitializeable
{
    [SerializeField]
    [EasyEditor.Inspector(group = "Normal Settings")]
    protected bool isActive;
    [SerializeField]
    protected bool isMultiGameObjects;
    [SerializeField]
    [EasyEditor.Visibility("isMultiGameObjects", true)]
    protected List<GameObject> gameobjectList;

    [SerializeField]
    [EasyEditor.Inspector(group = "Sound Settings")]
    private bool isStaticItem;
    [SerializeField]
    private bool isLoopSound;
    [SerializeField]
    private string ActiveSoundName;
    [SerializeField]
    private string InactiveSoundName;

    [SerializeField]
    [EasyEditor.Inspector(group = "Effect Settings")]
    private EffectController effectController;

    private bool isActiveInDefaultState;
    private bool initialized;
    /// <summary>
    /// -1 means no sound is currently tracked.
    /// </summary>
    private int soundID = -1;
    [SerializeField]
    private float fadeout = -1;
    
    public void Initialize ()
    {
        if (initialized)
            return;

        initialized = true;

        isActiveInDefaultState = isActive;

        SetGameObjectsActive(isActive);
    }

    public void Toggle()
    {
        // The state flips first, so every check below sees the new state.
        SetGameObjectsActive(!isActive);

        string soundName = string.Empty;

        if (isActive && ActiveSoundName != null)
            soundName = ActiveSoundName;

        if (!isActive && InactiveSoundName != null)
            soundName = InactiveSoundName;

        // The previous id is stopped on both sound managers, whichever one started it.
        if(!isLoopSound && soundID != -1)
        {
            ItemSoundManager.Instance.StopCustomItemSound(soundID);
            LocalSceneManager.Instance.SoundPlayer.Stop(soundID);

            soundID = -1;
        }

        // The looping activate sound is stopped before its id is replaced by the deactivate sound.
        if (isLoopSound && !isActive && soundID != -1 && soundName.Length > 0)
            StopLoopSound();

        if (soundName.Length > 0)
        {
            if (isStaticItem)
                soundID = LocalSceneManager.Instance.SoundPlayer.Play(soundName, this.transform);
            else
                soundID = ItemSoundManager.Instance.PlayCustomItemSound(soundName, transform, true);
        }

        // When no deactivate sound is set, soundID still holds the looping activate sound and it
        // is stopped here.
        if (isLoopSound && !isActive && soundID != -1)
            StopLoopSound();
        
        if (effectController != null)
        {
            if(isActive)
                effectController.Play();
            else 
                effectController.Stop();
        }
    }

    private void StopLoopSound()
    {
        if (isStaticItem)
            LocalSceneManager.Instance.SoundPlayer.Stop(soundID, fadeout);
        else
            ItemSoundManager.Instance.StopCustomItemSound(soundID);
    }

    protected void SetGameObjectsActive(bool _isActive)
    {
        isActive = _isActive;

        if (isMultiGameObjects)
        {
            // With a list, only the listed objects change and this GameObject stays as it is.
            foreach (var go in gameobjectList)
                go.SetActive(isActive);
        }
        else
            gameObject.SetActive(isActive);
    }

    public void Reset ()
    {
        SetGameObjectsActive(isActiveInDefaultState);
    }
}
