/*
 * PlayIdleAnimation sets the tree at -swayAngle and loops a rotation to +swayAngle and back
 * without end; the old tween is killed before each restart and when the tree is destroyed.
 */
using DG.Tweening;
using UnityEngine;

namespace DRATEREX.Town.Core
{
    /// <summary>
    /// The tree of the town hub sways gently back and forth while idle.
    /// </summary>
    public class TreeAnimation : MonoBehaviour
    {
        [SerializeField] private float swayAngle = 2f;
        [SerializeField] private float swayDuration = 2f;

        private Tweener idleTween;

        private void OnDestroy()
        {
            if (idleTween != null)
            {
                idleTween.Kill();
            }
        }

        public void PlayIdleAnimation()
        {
            if (idleTween != null)
            {
                idleTween.Kill();
            }

            // Example: with swayAngle 2 the tree swings between -2 and +2 degrees around z, taking
            // swayDuration seconds for each way.
            transform.localRotation = Quaternion.Euler(0f, 0f, -swayAngle);
            idleTween = transform.DOLocalRotate(new Vector3(0f, 0f, swayAngle), swayDuration)
                .SetEase(Ease.InOutSine)
                .SetLoops(-1, LoopType.Yoyo);
        }
    }
}
