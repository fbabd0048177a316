/*
 * Microscope slot. When an item triggers it, the microscope head tweens on y to a height worked
 * out from the item's size, clamped to 0..heightLimit. When the item is positioned, a random
 * monitor image (never the last one, if there is a choice) fades in, its animator starts, and the
 * effect plays in the matching colour. Interrupting the action stops the animator and the effect
 * and fades the image out. renders and effectColors are read with the same index, so effectColors
 * needs at least as many entries as renders.
 */
using DG.Tweening;
using DRATEREX.Town.Core;
using UnityEngine;
using SVGImporter;

namespace DRATEREX.Town.Street
{
    public class StreetSchoolMicroscope : ActionAreaAttachSlot
    {
        [SerializeField]
        Transform microscope = null;

        [SerializeField]
        SVGImporter.SVGRenderer[] renders = null;

        [SerializeField]
        EffectController effect = null;

        [SerializeField]
        Color[] effectColors = null;

        [SerializeField]
        float heightLimit = 9.77f;

        /// <summary>
        /// Starts at 0, so the first pick avoids image 0 whenever there is more than one image.
        /// </summary>
        int currentIndex = 0;

        Tweener monitorTweener;

        Tweener microsropeTweener;

        public override void Initialize()
        {
            base.Initialize();
            InitializeMonitor();
        }

        /// <summary>
        /// Turn off monitor images
        /// </summary>
        void InitializeMonitor()
        {
            // Every monitor image starts hidden.
            for (int i = 0; i < renders.Length; i++)
            {
                renders[i].enabled = false;
            }
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();

            // kill tweener
            if (monitorTweener != null && monitorTweener.IsPlaying())
            {
                monitorTweener.Kill(false);
            }
            if (microsropeTweener != null && microsropeTweener.IsPlaying())
            {
                microsropeTweener.Kill(false);
            }
        }

        protected override void OnActionTriggered(ItemDraggable itemDraggable)
        {
            base.OnActionTriggered(itemDraggable);

            var collider = itemDraggable.GetComponent<Collider2D>();

            // calculate the height of microscope by using the extent of the item
            float height = collider.bounds.extents.y * 2f / itemDraggable.transform.localScale.y + this.transform.localPosition.y + 0.1f;
            SetMicroscopeHeight(Mathf.Clamp(height, 0f, heightLimit));
        }

        protected override void OnItemPositioned(ItemDraggable itemDraggable)
        {
            base.OnItemPositioned(itemDraggable);
            TurnOnMonitor();
        }

        protected override void OnActionInterrupted(ItemDraggable itemDraggable)
        {
            base.OnActionInterrupted(itemDraggable);
            TurnOffMonitor();
        }



        void SetMicroscopeHeight(float height)
        {
            LocalSceneManager.Instance.SoundPlayer.Play("School_Microscope_Zoom");
            // The 0.3 s tween replaces the stored reference without stopping a tween that is still
            // running.
            microsropeTweener = microscope.DOLocalMoveY(height, 0.3f).SetEase(Ease.InOutQuad);
        }

        void TurnOnMonitor()
        {

            currentIndex = GetRandomIndex(currentIndex);
            var render = renders[currentIndex];

            var color = render.color;
            // Alpha is set to 0 before enabling so the image does not flash. The fade then goes to
            // Color.white, so the image always ends up white whatever RGB it started with.
            color.a = 0f;
            render.color = color;
            render.enabled = true;

            var animator = render.GetComponent<StreetSVGAnimator>();
            animator.Play();

            // fade in monitor image
            monitorTweener = DOTween.To(() => render.color, (Color c) => render.color = c, Color.white, 0.15f);

            effect.Play(effectColors[currentIndex]);
        }

        int GetRandomIndex(int dontWantIndex)
        {
            int r = -1;
            do
            {
                // Draws again until the index differs from the excluded one. With a single image,
                // 0 is returned straight away. renders must not be empty.
                r = Random.Range(0, renders.Length);
            } while (r == dontWantIndex && renders.Length > 1);

            return r;
        }

        void TurnOffMonitor()
        {
            // Acts on the image chosen by the last TurnOnMonitor.
            var render = renders[currentIndex];
            var animator = render.GetComponent<StreetSVGAnimator>();
            animator.Stop();
            // fade out monitor image
            monitorTweener = DOTween.To(() => render.color, (Color c) => render.color = c, new Color(1f, 1f, 1f, 0f), 0.15f).OnComplete(() =>
            {
                // The renderer is disabled only after the 0.15 s fade has finished.
                render.enabled = false;
            });

            effect.Stop();
        }
    }
}
