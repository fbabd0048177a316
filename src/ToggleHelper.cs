/*
 * Alternates on and off on each Toggle, firing the matching UnityEvent and playing its sound
 * through the scene SoundPlayer after stopping the previous one. The state starts off, so the
 * first call turns it on.
 */
using UnityEngine;
using UnityEngine.Events;

public class ToggleHelper : MonoBehaviour
{
    [SerializeField]
    private UnityEvent toggleOn;
    [SerializeField]
    private UnityEvent toggleOff;
    [SerializeField]
    private string onSound;
    [SerializeField]
    private string offSound;

    private bool isToggleOn;
    private int soundID = -1;

	public void Toggle ()
	{
	    isToggleOn = !isToggleOn;
	    if (isToggleOn)
	    {
	        if (toggleOn != null)
	            toggleOn.Invoke();

            // soundID stays -1 until the first sound plays, so the first stop has no real sound
            // id.
            LocalSceneManager.Instance.SoundPlayer.Stop(soundID);
	        soundID = LocalSceneManager.Instance.SoundPlayer.Play(onSound, this.transform);
	    }
	    else
	    {
	        if (toggleOff != null)
	            toggleOff.Invoke();

            LocalSceneManager.Instance.SoundPlayer.Stop(soundID);
            soundID = LocalSceneManager.Instance.SoundPlayer.Play(offSound, this.transform);
        }
	}
}
