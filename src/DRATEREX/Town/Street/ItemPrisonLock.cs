using DRATEREX.Town.Core;
using SVGImporter;
using UnityEngine;
using UnityEngine.Events;

namespace DRATEREX.Town.Street
{
    /// <summary>
    /// Padlock of the jail door. Locked on the door it shows closed; a tap plays its opening
    /// animation, and onUnlockFinished tells the door when it has ended.
    /// </summary>
    public class ItemPrisonLock : ItemDraggable
    {
        [SerializeField]
        private StreetSVGAnimator lockAnimator;

        public UnityEvent onUnlockFinished = new UnityEvent();

        private bool isLocked;

        public void Lock()
        {
            isLocked = true;
            lockAnimator.OnComplete.RemoveListener(OnUnlockAnimationComplete);
            lockAnimator.Stop();
            lockAnimator.UpdateMesh();
            LocalSceneManager.Instance.SoundPlayer.Play("SFX_Prison_Lock", transform);
        }

        public void OnTouch()
        {
            if (!isLocked || lockAnimator.isPlaying)
            {
                return;
            }

            lockAnimator.OnComplete.AddListener(OnUnlockAnimationComplete);
            lockAnimator.direction = true;
            lockAnimator.Play();
            LocalSceneManager.Instance.SoundPlayer.Play("SFX_Prison_Unlock", transform);
        }

        private void OnUnlockAnimationComplete(StreetSVGAnimator animator)
        {
            lockAnimator.OnComplete.RemoveListener(OnUnlockAnimationComplete);
            isLocked = false;
            onUnlockFinished.Invoke();
        }
    }
}
