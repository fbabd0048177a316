/*
 * Drives a Newton's cradle animation and its sound. PlayNewtonBall restarts the animator in LOOP
 * mode, and StopBall switches it to ONCE and calls Play. On frames 1 and 11 of the animation the
 * configured sound plays, and its ID is kept so StopSound can stop it.
 */
using UnityEngine;
using SVGImporter;

public class SchoolNewtonBall : MonoBehaviour
{
    [SerializeField]
    private StreetSVGAnimator NewtonBallAnimator = null;

    [SerializeField]
    private string soundName;

    /// <summary>
    /// -1 means no sound has played yet, and StopSound does nothing in that case.
    /// </summary>
    private int soundID = -1;

    private void Awake()
    {
        NewtonBallAnimator.OnFrameChange.AddListener(OnFrameChange);
    }

    private void OnDestroy()
    {
        NewtonBallAnimator.OnFrameChange.RemoveListener(OnFrameChange);
    }

    public void PlayNewtonBall()
    {
        NewtonBallAnimator.wrapMode = StreetSVGAnimator.WrapMode.LOOP;
        NewtonBallAnimator.Restart();
    }

    public void StopBall()
    {
        NewtonBallAnimator.wrapMode = StreetSVGAnimator.WrapMode.ONCE;
        NewtonBallAnimator.Play();
    }

    public void PlaySound()
    {
        // Each call overwrites the stored ID, so StopSound stops only the most recent sound.
        soundID = LocalSceneManager.Instance.SoundPlayer.Play(soundName, this.transform);
    }

    public void StopSound()
    {
        if (soundID > -1)
        {
            LocalSceneManager.Instance.SoundPlayer.Stop(soundID);
        }
    }

    void OnFrameChange(StreetSVGAnimator m, int index)
    {
        // The sound plays on frames 1 and 11 of each pass through the animation.
        if (index == 1 || index == 11)
        {
            PlaySound();
        }
    }
}
