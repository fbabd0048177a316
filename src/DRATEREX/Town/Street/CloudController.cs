/*
 * Moves a cloud horizontally at a random speed to the end point's x, keeping its own height. On
 * arrival it jumps to a randomly chosen start point and repeats without end. Initialize starts the
 * first leg from the current position, and only in play mode.
 */
using System;
using UnityEngine;
using DG.Tweening;
using DRATEREX.Town.Core;

namespace DRATEREX.Town.Street
{
    public class CloudController : MonoBehaviour, IInitializeable
    {
        [SerializeField] private Transform[] startPoints;
        [SerializeField] private Transform endPoint;
        [SerializeField] private float minSpeed = 0.2f;
        [SerializeField] private float maxSpeed = 0.3f;

        public void Initialize()
        {
            if (Application.isPlaying)
            {
                Vector3 position = transform.position;
                Vector3 target = endPoint.position;
                float speed = UnityEngine.Random.Range(minSpeed, maxSpeed);
                // Time is distance over speed: 10 units at 0.25 units per second takes 40 seconds.
                var time = (target.x - position.x) / speed;

                transform.DOMove(new Vector3(target.x, position.y, target.z), time, false).SetEase(Ease.Linear).OnComplete(MoveWithPath);
            }
        }

        void OnDestroy()
        {
            // Stops the endless chain of tweens on this transform.
            transform.DOKill();
        }

        void MoveWithPath()
        {
            // The integer Range excludes its upper bound, so any start point can be picked.
            var start = startPoints[UnityEngine.Random.Range(0, startPoints.Length)];
            var startPos = start.position;
            var target = endPoint.position;
            transform.position = startPos;

            float speed = UnityEngine.Random.Range(minSpeed, maxSpeed);
            var time = (target.x - transform.position.x) / speed;

            transform.DOMove(new Vector3(target.x, startPos.y, target.z), time, false).SetEase(Ease.Linear).OnComplete(MoveWithPath);
        }
    }
}
