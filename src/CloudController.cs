/*
 * In play mode, drifts a cloud sideways at a random speed until it reaches endPoint's x. It then
 * jumps to a randomly chosen start point and repeats forever; its tweens are killed on destroy.
 */
using System;
using DG.Tweening;
using UnityEngine;

public class CloudController : MonoBehaviour, IInitializeable
{
    [SerializeField]
    private Transform[] startPoints;

    [SerializeField]
    private Transform endPoint;

    [SerializeField]
    private float minSpeed = 0.2f;

    [SerializeField]
    private float maxSpeed = 0.3f;

    #region Implementation of IInitializeable

    /// <inheritdoc />
    public void Initialize()
    {
        if (Application.isPlaying)
        {
            var startPoint = transform.position;
            var endPoint = this.endPoint.position;
            var speed = UnityEngine.Random.Range(minSpeed, maxSpeed);

            var startX = startPoints[0].position.x;
            var distance = endPoint.x - startPoint.x;
            // Duration is distance over speed, so 6 units at 0.25 per second take 24 s; y stays
            // the cloud's own and z comes from endPoint.
            var duration = distance / speed;

            transform.DOMove(new Vector3(endPoint.x, startPoint.y, endPoint.z), duration).SetEase(Ease.Linear).OnComplete(MoveWithPath);
        }
    }

    #endregion

    private void OnDestroy()
    {
        transform.DOKill();
    }

    private void MoveWithPath()
    {
        // The integer Random.Range excludes its upper bound, so any index from 0 to Length - 1 can
        // be picked.
        var startPoint = startPoints[UnityEngine.Random.Range(0, startPoints.Length)];
        var start = startPoint.position;
        var end = endPoint.position;

        transform.position = start;

        var speed = UnityEngine.Random.Range(minSpeed, maxSpeed);
        var duration = (end.x - transform.position.x) / speed;

        transform.DOMove(new Vector3(end.x, start.y, end.z), duration).SetEase(Ease.Linear).OnComplete(MoveWithPath);
    }
}
