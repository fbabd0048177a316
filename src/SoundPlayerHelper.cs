/*
 * Plays sounds by name through a ZenvoRix.SoundPlayer, preferring the scene's player from
 * LocalSceneManager and otherwise one on this object. Named sounds are tracked in two parallel
 * lists of event id and name, so one name plays only once at a time. An entry is removed when the
 * player reports completion, or directly when it is stopped by name. If Initialize finds no
 * player, every public method returns without doing anything.
 */
using System.Collections.Generic;
using UnityEngine;

public class SoundPlayerHelper : MonoBehaviour
{
    private ZenvoRix.SoundPlayer soundPlayer;
    /// <summary>
    /// Index i in both lists describes the same sound; entries are always added and removed in
    /// pairs to keep them aligned.
    /// </summary>
    private List<int> listEventID;
    private List<string> listSoundName;
    private bool initialized;

    void OnDestroy()
    {
        if (soundPlayer != null)
            soundPlayer.OnSoundComplete -= OnSoundComplete;
    }

    void Initialize()
    {
        if (initialized)
            return;

        initialized = true;

        if (soundPlayer == null && LocalSceneManager.Instance.SoundPlayer != null)
            soundPlayer = LocalSceneManager.Instance.SoundPlayer;

        if(soundPlayer == null)
            soundPlayer = GetComponent<ZenvoRix.SoundPlayer>();

        if (soundPlayer == null)
            return;

        listEventID = new List<int>();
        listSoundName = new List<string>();

        soundPlayer.OnSoundComplete += OnSoundComplete;
    }

    public void PlayOnceByName (string soundName)
    {
        Initialize();

        if(soundPlayer == null)
            return;

        // A name already tracked is not started again until completion or a stop removes it.
        if (!listSoundName.Contains(soundName))
        {
            int soundID = soundPlayer.Play(soundName, this.transform);

            listEventID.Add(soundID);
            listSoundName.Add(soundName);
        }
    }

    // stop if it playing, start if it do not playing
    public void ToggolePlayByName (string soundName)
    {
        Initialize();

        if(soundPlayer == null)
            return;

        if (!listSoundName.Contains(soundName))
        {
            PlayOnceByName(soundName);
            return;
        }

        int index = listSoundName.IndexOf(soundName);

        if (index < 0)
            return;

        soundPlayer.Stop(listEventID[index]);
        // Removed here directly, so a later completion callback for the same id finds nothing to
        // remove.
        OnSoundComplete(listEventID[index]);
    }

    public void StopByName (string soundName)
    {
        Initialize();

        if(soundPlayer == null)
            return;

        int index = listSoundName.IndexOf(soundName);

        if (index < 0)
            return;

        soundPlayer.Stop(listEventID[index]);
        OnSoundComplete(listEventID[index]);
    }

    public void PlayByName (string soundName)
    {
        Initialize();

        if(soundPlayer == null)
            return;

        // Not tracked, so StopByName and ToggolePlayByName cannot stop sounds started here.
        int soundID = soundPlayer.Play(soundName, this.transform);
    }

    private void OnSoundComplete (int eventID)
    {
        if (listEventID.Contains(eventID))
        {
            int soundIndex = listEventID.IndexOf(eventID);
            listEventID.RemoveAt(soundIndex);
            // Both lists lose the entry at the same index, so the next id still matches its name.
            listSoundName.RemoveAt(soundIndex);
        }
    }
}
