/*
 * Switches a water particle effect and a sound on and off with each Toggle call; Open keeps the id
 * returned by the scene's sound player so Close can stop that same sound.
 */
using UnityEngine;

public class StreeToggleParticle : MonoBehaviour
{
    [SerializeField] private string soundName;
    [SerializeField] private SimpleParticlePlayer particleWater;

    private bool isOpen;
    /// <summary>
    /// Holds -1 until the first Open.
    /// </summary>
    private int soundID = -1; 

    public void Toggle()
    {
        if (isOpen)
        {
            Close();
        }
        else
        {
            Open();
        }
    }

    private void Open()
    {
        isOpen = true;
        particleWater.Play();
        soundID = LocalSceneManager.Instance.SoundPlayer.Play(soundName, this.transform);
    }

    private void Close()
    {
        isOpen = false;
        particleWater.Stop();
        LocalSceneManager.Instance.SoundPlayer.Stop(soundID);
    }

}
