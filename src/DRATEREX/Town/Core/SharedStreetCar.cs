/*
 * Drives a car along a DOTween path over and over. It waits a random 3 to 10 seconds, rewinds the
 * optional SVG animator, and then tweens along the waypoints. A fixed time after the run starts,
 * it eases to a halt, pauses, and eases back up. The timed steps are chained by name-based Invoke
 * calls, so renaming those methods silently breaks the cycle. The speed changes go through the
 * tween's timeScale, which Update ramps toward a target.
 */
using DG.Tweening;
using UnityEngine;
using SVGImporter;

namespace DRATEREX.Town.Core
{
    public class SharedStreetCar : MonoBehaviour
    {
        [SerializeField] private DOTweenPath path;
        [SerializeField] private StreetSVGAnimator animator;
        [SerializeField] private float stopTime;
        [SerializeField] private float waitTime;

        private Tweener tweener;
        private float currentTimeScale = 1f;
        private float targetTimeScale = 1f;

        private void Start()
        {
            StartMove();
        }

        private void OnDestroy()
        {
            if (tweener != null)
            {
                tweener.Kill();              
            }
        }

        private void StartMove()
        {
            Invoke("DoMove", Random.Range(3f, 10f));
        }
        private void DoMove()
        {
            DoRewind();
            FollowPath();
        }

        private void FollowPath()
        {
            // The car is placed on the first waypoint so that each run begins at the start of the
            // path.
            transform.position = path.wps[0];
            tweener = transform.DOLocalPath(path.wps.ToArray(), path.duration,
                PathType.CatmullRom, PathMode.Full3D, 10)
                .SetLookAt(0f)
                .SetEase(Ease.InOutQuad)
                .OnComplete(StartMove);
            // stopTime is counted in real seconds from the start of the run, not as a distance
            // along the path.
            Invoke("Stop", stopTime);
        }

        private void Stop()
        {
            targetTimeScale = 0f;
            // The pause is randomised by up to ±10%, so a waitTime of 2 gives between 1.8 and 2.2
            // seconds.
            Invoke("Resume", waitTime * Random.Range(0.9f, 1.1f));
        }

        private void Resume()
        {
            targetTimeScale = 1f;
        }

        private void DoRewind()
        {
            if (animator != null)
            {
                animator.progress = 0f;
            }
        }

        private void Update()
        {
            if (tweener != null && currentTimeScale != targetTimeScale)
            {
                // The ramp moves at one unit per second, so going from full speed to a stop, or
                // back, takes about one second.
                currentTimeScale = Mathf.MoveTowards(currentTimeScale, targetTimeScale, Time.deltaTime);
                tweener.timeScale = currentTimeScale;
            }
        }
    }
}
