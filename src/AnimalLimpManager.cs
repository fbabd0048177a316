/*
 * Controls an animal's limbs and body pose. Initialize must run first so each AnimalLimpMovement
 * builds its rest rotation; SetPose then locks or frees every limb, while RotateToSleep and
 * RotateToNormal tween the body's z rotation with DOTween and switch the sleep particles. One
 * tween is kept in bodyTween, and each new rotation kills the running one first. SetSize scales
 * the body for child animals.
 */
using System.Collections.Generic;
using DPUtility;
using UnityEngine;
using DG.Tweening;

public class AnimalLimpManager : MonoBehaviour, IInitializeable
{
    public enum AnimalPose
    {
        Normal,
        Sit,
        Sleep,
        Stand
    }

    public enum AnimalSleepDirection
    {
        Right = -1,
        Left = 1
    }

    [SerializeField] private Transform bodyTransform;
    [SerializeField] private Transform torsoTransform;
    [SerializeField] private Transform headTransform;

    [SerializeField] private List<AnimalLimpMovement> limps;

    [SerializeField] private EffectController sleepParticleLeft;
    [SerializeField] private EffectController sleepParticleRight;

    /// <summary>
    /// Starts as Normal, the enum default, so an early SetPose(Normal) returns at once without
    /// unlocking any limb.
    /// </summary>
    private AnimalPose currentPose;

    private Tweener bodyTween;

    private float sleepTweenDuration = .5f;

    private float childBodyScale = .7f;
    private float normalBodyScale = 1f;
    
    private const float headPosition = 2.95f;
    private bool isChild;

    #region GETTERS

    public Transform BodyTransform
    {
        get { return bodyTransform; }
    }

    public Transform TorsoTransform
    {
        get { return torsoTransform; }
    }

    public Transform HeadTransform
    {
        get { return headTransform; }
    }

    #endregion

    public void Initialize()
    {
        limps.ForEach(limp => limp.Initialize());
    }

    public void Reset()
    {
        RotateToNormal();

        sleepParticleLeft.Stop();
        sleepParticleRight.Stop();
    }

    #region SIZE

    /// <summary>
    /// Child bodies are drawn at 70% scale and others at full scale; the head sits at the same
    /// local height in both cases.
    /// </summary>
    public void SetSize(bool isChild)
    {
        this.isChild = isChild;

        if (isChild)
        {
            headTransform.localPosition = Vector3.up * headPosition;
            bodyTransform.localScale = Vector3.one * childBodyScale;
        }
        else
        {
            headTransform.localPosition = Vector3.up * headPosition;
            bodyTransform.localScale = Vector3.one * normalBodyScale;
        }
    }

    public bool IsChild()
    {
        return isChild;
    }

    #endregion

    #region POSE

    public void SetPose(AnimalPose pose)
    {
        // Setting the pose already in force does nothing, so a repeat call does not relock limbs
        // that were unlocked by other calls since.
        if (pose == currentPose) return;

        switch (pose)
        {
            case AnimalPose.Normal:
                limps.ForEach(limp => limp.Unlock());
                break;
            case AnimalPose.Sit:
                limps.ForEach(limp => limp.LockToSit());
                break;
            case AnimalPose.Sleep:
                limps.ForEach(limp => limp.LockToSleep());
                break;
            case AnimalPose.Stand:
                limps.ForEach(limp => limp.LockToStand());
                break;
            default:
                limps.ForEach(limp => limp.Unlock());
                break;
        }

        this.currentPose = pose;
    }

    public void RotateToSleep(AnimalSleepDirection direction)
    {
        // Left turns the body to +90 degrees about z and Right to -90; the tween lasts
        // sleepTweenDuration, half a second.
        float newAngle = direction == AnimalSleepDirection.Left ? 90 : -90;

        Vector3 endPos = new Vector3(0, 0, newAngle);

        //Cancel tween if old one is still animating
        if (bodyTween != null)
        {
            // A DOTween kill skips OnComplete, so a cancelled sleep rotation never starts its
            // particles.
            bodyTween.Kill();
        }

        bodyTween = bodyTransform.DOLocalRotate(endPos, sleepTweenDuration).OnComplete(() =>
        {
            OnAnimalRotatedToSleep(direction);
        });
    }

    private void OnAnimalRotatedToSleep(AnimalSleepDirection direction)
    {
        // The particle plays on the side opposite the direction: sleeping Left starts the right
        // emitter.
        if (direction == AnimalSleepDirection.Left)
        {
            sleepParticleRight.Play();
        }
        else
        {
            sleepParticleLeft.Play();
        }

        bodyTween = null;
    }

    public void RotateToNormal()
    {
        // Particles stop at once, before the body starts turning back upright.
        sleepParticleLeft.Stop();
        sleepParticleRight.Stop();

        //Cancel tween if old one is still animating
        if (bodyTween != null)
        {
            bodyTween.Kill();
        }

        bodyTween = bodyTransform.DOLocalRotate(Vector3.zero, sleepTweenDuration)
            .OnComplete(OnAnimalRotatedToNormal);
    }

    void OnAnimalRotatedToNormal()
    {
        bodyTween = null;
    }

    void OnDestroy()
    {
        // Kills a tween still running so it does not keep driving this object's transform after
        // destruction.
        if (bodyTween != null && bodyTween.IsActive())
        {
            bodyTween.Kill();
        }
    }

    #endregion
}
