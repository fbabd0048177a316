using UnityEngine;
using ZenvoRix;

/// <summary>
/// Gives the start scene's animators its sound player.
/// </summary>
public class StartSceneSoundHelper : MonoBehaviour
{
    [SerializeField]
    private SoundPlayer soundPlayer;

    private static StartSceneSoundHelper instance;

    public static StartSceneSoundHelper Instance
    {
        get
        {
            if (instance == null)
            {
                instance = FindObjectOfType<StartSceneSoundHelper>();
                if (instance == null)
                {
                    instance = new GameObject("StartSceneSoundHelper").AddComponent<StartSceneSoundHelper>();
                }
            }
            return instance;
        }
    }

    /// <summary>
    /// The player set in the scene, else the one on this object (added when missing).
    /// </summary>
    public SoundPlayer SoundPlayer
    {
        get
        {
            if (soundPlayer == null)
            {
                soundPlayer = GetComponent<SoundPlayer>();
                if (soundPlayer == null)
                {
                    soundPlayer = gameObject.AddComponent<SoundPlayer>();
                }
            }
            return soundPlayer;
        }
    }

    private void Awake()
    {
        instance = this;
    }

    private void OnDestroy()
    {
        if (instance == this)
        {
            instance = null;
        }
    }
}
