/*
 * Runs a scan-machine display. Initialize runs only in play mode: it starts a looping right-circle
 * spin and calls faceHelper.Setup, which ChangeVisualRandomly needs later. ShowFingerprint picks a
 * random fingerprint and grows the left frame; when that grow finishes, a random face appears and
 * the left line and right frame animations play. StopAnalyze kills the grow tween and stops and
 * hides every analysis part. Each TV sound is stopped before the other one plays, so they do not
 * overlap.
 */
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;
using DRATEREX.Town.Core;
using SVGImporter;
using DRATEREX.Town.Mall;

namespace DRATEREX.Town.Street
{
    public class StreetPoliceStationScanMachineScreen : MonoBehaviour, IInitializeable 
    {
        [SerializeField] private Transform screen;
        [SerializeField] private Transform hidePoint;
        [SerializeField] private Transform leftFrame;
        [SerializeField] private Transform centerCircle;
        [SerializeField] private Transform rightCircle;
        [SerializeField] private StreetSVGAnimator leftLineAnimation;
        [SerializeField] private StreetSVGAnimator rightFrameAnimation;
        [SerializeField] private StreetSVGAnimator rightFrameContentAnimation;
        [SerializeField] private StreetSVGAnimator rightFrameBGAnimation;
        [SerializeField] private StreetPoliceStationScanMachineScanArea scanArea;
        [SerializeField] private SVGRenderer fingerPrint;
        [SerializeField] private List<SVGAsset> fingerPrintList;
        [SerializeField] private StreetPoliceStationFaceHelper faceHelper;
        private Tweener leftFrameTweener;
        private Tweener centerCircleTweener;
        private Tweener rightCircleTweener;

        private void OnDestroy()
        {
            TryToKillTween(leftFrameTweener);
            TryToKillTween(centerCircleTweener);
            TryToKillTween(rightCircleTweener);
        }

        public void Initialize()
        {
            if (Application.isPlaying)
            {
                // FastBeyond360 with a 360-degree target and endless loops gives one full turn
                // every 1.5 seconds.
                rightCircleTweener = rightCircle.DOLocalRotate(new Vector3(0f, 0f, 360f), 1.5f, RotateMode.FastBeyond360).SetEase(Ease.Linear).SetLoops(-1);
                faceHelper.Setup();
            }
        }

        public void ShowFingerprint()
        {
            StartAnalyze();
            LocalSceneManager.Instance.SoundPlayer.Stop("SFX_Fingerprint_TV_Off");
            LocalSceneManager.Instance.SoundPlayer.Play("SFX_Fingerprint_TV_On");
        }

        public void StopAnalyze()
        {
            ResetAnalyzeAnimation();
            LocalSceneManager.Instance.SoundPlayer.Stop("SFX_Fingerprint_TV_On");
            LocalSceneManager.Instance.SoundPlayer.Play("SFX_Fingerprint_TV_Off");
        }

        private void PlayBackgroundAnimation()
        {
            // The same kind of spin for the center circle, one turn every 3 seconds.
            centerCircleTweener = centerCircle.DOLocalRotate(new Vector3(0f, 0f, 360f), 3f, RotateMode.FastBeyond360).SetEase(Ease.Linear).SetLoops(-1);
        }

        private void StartAnalyze()
        {
            // Integer Random.Range excludes its max, so any list entry can be chosen. With 3
            // prints, the index is 0, 1 or 2.
            fingerPrint.vectorGraphics = fingerPrintList[Random.Range(0, fingerPrintList.Count)];
            fingerPrint.gameObject.SetActive(true);

            // The frame is flattened to zero height, then scaled back to 1 over 0.3 seconds, so it
            // grows vertically.
            leftFrame.localScale = new Vector3(1f, 0f, 1f);
            leftFrame.gameObject.SetActive(true);
            leftFrameTweener = leftFrame.DOScaleY(1f, 0.3f).SetEase(Ease.Linear).OnComplete(OnLeftFramShowComplete);
        }

        private void OnLeftFramShowComplete()
        {
            // Runs only after the frame grow completes, so the face is filled in before it is
            // shown.
            faceHelper.ChangeVisualRandomly();
            faceHelper.gameObject.SetActive(true);

            leftLineAnimation.Play();
            leftLineAnimation.gameObject.SetActive(true);

            rightFrameAnimation.Play();
            rightFrameAnimation.gameObject.SetActive(true);
        }

        private void ResetAnalyzeAnimation()
        {
            // Killing the grow tween first means a stop during the grow never reaches
            // OnLeftFramShowComplete, so the face and line animations stay hidden.
            TryToKillTween(leftFrameTweener);
            faceHelper.gameObject.SetActive(false);
            leftFrame.gameObject.SetActive(false);
            StopAndHideAnimation(leftLineAnimation);
            StopAndHideAnimation(rightFrameAnimation);
            StopAndHideAnimation(rightFrameBGAnimation);
            StopAndHideAnimation(rightFrameContentAnimation);
            fingerPrint.gameObject.SetActive(false);
        }

        private void ResetAllAnimation()
        {
            // Also stops the center spin and zeroes both circles' rotation.
            ResetAnalyzeAnimation();
            TryToKillTween(centerCircleTweener);
            centerCircle.localEulerAngles = Vector3.zero;
            rightCircle.localEulerAngles = Vector3.zero;
        }

        private void StopAndHideAnimation(StreetSVGAnimator animation)
        {
            animation.Stop();
            animation.gameObject.SetActive(false);
        }

        private void TryToKillTween(Tweener tweener)
        {
            if (tweener != null)
            {
                tweener.Kill();
            }
        }
    }
}
