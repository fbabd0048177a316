/*
 * Restarts a set of DOTweenAnimation components, optionally after first rotating a transform to
 * match a reference rotation, and can stop and rewind everything. Play snapshots the target's
 * world position, world rotation and local scale in a TransformCopy. It then either tweens the
 * rotation and restarts the animations on completion, or restarts them at once. Stop kills that
 * pending rotation, pauses the animations and, when resetAfterStop is set, writes the snapshot
 * back.
 */
using System.Collections.Generic;
using System;
using DG.Tweening;
using UnityEngine;
using Stopwatch = System.Diagnostics.Stopwatch;
using UnityEngine.Events;


/// <summary>
/// Position and rotation are world space while scale is local, so restoring under a different
/// parent keeps the world pose but not the world scale.
/// </summary>
public class TransformCopy
{
    private Vector3 position;
    private Quaternion rotation;
    private Vector3 scale;

    public TransformCopy(Transform target)
    {
        position = target.position;
        rotation = target.rotation;
        scale = target.localScale;
    }

    public void CopyTo(Transform target)
    {
        target.position = position;
        target.rotation = rotation;
        target.localScale = scale;
    }
}

public class DotweenHelper : MonoBehaviour
{
    [SerializeField]
    private DG.Tweening.DOTweenAnimation[] doTweenAnimations;
    [SerializeField]
    private bool resetAfterStop = true;
    [SerializeField]
    private Transform initParamFromTransform;
    [SerializeField]
    private Transform initTargetTransform;
    [SerializeField]
    private float initDuration;

    private TransformCopy transformCopy;
	
	void OnDestroy()
	{
        foreach (DG.Tweening.DOTweenAnimation ani in doTweenAnimations)
            ani.DOKill();

        transform.DOKill(false);

        if(tweener != null)
            tweener.Kill(false);
    }

    private DG.Tweening.Tweener tweener;

    public void Play ()
    {
        // The snapshot is taken of initTargetTransform and restored onto it in Stop.
        transformCopy = new TransformCopy(initTargetTransform != null ? initTargetTransform : transform);

        if(initParamFromTransform != null)
            tweener = initTargetTransform.DORotate(initParamFromTransform.rotation.eulerAngles, initDuration).OnComplete(PlayTweens);
        else
            PlayTweens();
    }

    public void Stop ()
    {
        if(tweener != null)
            tweener.Kill(false);

        foreach (DG.Tweening.DOTweenAnimation ani in doTweenAnimations)
            ani.DOPause();

        if(resetAfterStop && transformCopy != null)
            transformCopy.CopyTo(initTargetTransform);
    }

    void PlayTweens ()
    {
        // DORestart rewinds each animation to its start before playing, so repeated Play calls
        // begin from the same pose.
        foreach (DG.Tweening.DOTweenAnimation ani in doTweenAnimations)
            ani.DORestart();
    }
    
}
