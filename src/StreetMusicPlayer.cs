using UnityEngine;
using ZenvoRix;

/// <summary>
/// Plays one music track at a time: the background of the house or of the outside, or the radio
/// of the house or the park. A new track fades the old one out. One instance lives across scenes.
/// </summary>
public class StreetMusicPlayer : SoundPlayer
{
    [SerializeField]
    private string inHouseBackgroundSound = "Music_InHouse";
    [SerializeField]
    private string outsideBackgroundSound = "Music_Outside";
    [SerializeField]
    private string house1RadioSound = "Music_House1Radio";
    [SerializeField]
    private string parkRadioSound = "Music_ParkRadio";
    [SerializeField]
    private float fadeOut = 0.5f;

    private static StreetMusicPlayer instance;

    private string currentTrack;
    private int currentTrackId = -1;

    public static StreetMusicPlayer Instance
    {
        get
        {
            if (instance == null)
            {
                instance = FindObjectOfType<StreetMusicPlayer>();
                if (instance == null)
                {
                    instance = new GameObject("StreetMusicPlayer").AddComponent<StreetMusicPlayer>();
                }
                DontDestroyOnLoad(instance.gameObject);
            }
            return instance;
        }
    }

    public void PlayInHouseBackgroundSound()
    {
        PlayTrack(inHouseBackgroundSound);
    }

    public void PlayOutsideBackgroundSound()
    {
        PlayTrack(outsideBackgroundSound);
    }

    public void PlayHouse1RadioSound()
    {
        PlayTrack(house1RadioSound);
    }

    public void PlayParkRadioSound()
    {
        PlayTrack(parkRadioSound);
    }

    private void PlayTrack(string track)
    {
        if (track == currentTrack && IsSoundPlaying(currentTrackId))
        {
            return;
        }

        if (currentTrackId != -1)
        {
            Stop(currentTrackId, fadeOut);
        }

        currentTrack = track;
        currentTrackId = Play(track);
    }
}
