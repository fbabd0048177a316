/*
 * Adds one ambient sound to the base sound player, optionally started during Initialize.
 * ambientSoundId is -1 while no ambient sound runs, so repeated starts do not stack and stopping
 * happens only once.
 */
using ZenvoRix;
using UnityEngine;

public class StreetSceneSoundPlayer : ZenvoRix.SoundPlayer
{
    [SerializeField]
    private string ambientSoundName;
    [SerializeField]
    private bool playAmbientOnInitialized;

    private int ambientSoundId = -1;

    public override void Initialize() 
    {
        base.Initialize();

        if(playAmbientOnInitialized)
            PlaySceneAmbient();
    }

    public void PlaySceneAmbient ()
    {
        if(ambientSoundId == -1 && !string.IsNullOrEmpty(ambientSoundName))
            ambientSoundId = Play(ambientSoundName);
    }

    public void StopSceneAmbient ()
    {
        if(ambientSoundId != -1)
        {
            // Stopped by name, not by the stored id.
            Stop(ambientSoundName);
            ambientSoundId = -1;
        }
    }
}
