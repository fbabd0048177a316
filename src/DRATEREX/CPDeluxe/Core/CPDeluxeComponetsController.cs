/*
 * Drives the three cross-promotion icon images. LoadDeluxeIcons keeps the icon data, loads each
 * sprite from Resources/CPDeluxeIcons by game ID, and hides everything. AnimateIn shows the camera
 * and background, then scales the icons up one after another through completion callbacks.
 * AnimateOut scales them down in the same order and hides the panel when the last one finishes.
 * Both do nothing unless all three sprites loaded.
 */
using System.Collections.Generic;
using DRATEREX.Base.Tween;
using DRATEREX.CrossPromotion;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace DRATEREX.CPDeluxe.Core
{
    public class CPDeluxeComponetsController : MonoBehaviour
    {
        private const string cpDeluxeIconsPath = "CPDeluxeIcons/";

        [SerializeField]
        private Camera cpDeluxeCamera;

        [SerializeField]
        private Image deluxeIcon_BG;
        [SerializeField]
        private Image deluxeIcon_1;
        [SerializeField]
        private Image deluxeIcon_2;
        [SerializeField]
        private Image deluxeIcon_3;

        private List<CPDeluxeIconData> deluxeIconsData;
        private bool iconsLoaded = false;


        /// <summary>
        /// The list is kept by reference for OpenDeluxeIconURL. Entries past the third are ignored,
        /// and fewer than three cause an index error.
        /// </summary>
        public void LoadDeluxeIcons(List<CPDeluxeIconData> CPDeluxeIconsData)
        {
            this.deluxeIconsData = CPDeluxeIconsData;
            // Hiding first leaves every icon at zero scale, which is where AnimateIn starts.
            HideDeluxeIcons();

            deluxeIcon_1.sprite = Resources.Load<Sprite>(cpDeluxeIconsPath + CPDeluxeIconsData[0].gameID);
            deluxeIcon_2.sprite = Resources.Load<Sprite>(cpDeluxeIconsPath + CPDeluxeIconsData[1].gameID);
            deluxeIcon_3.sprite = Resources.Load<Sprite>(cpDeluxeIconsPath + CPDeluxeIconsData[2].gameID);

            // If any game ID has no sprite, both animations stay disabled until a later load
            // succeeds.
            this.iconsLoaded = deluxeIcon_1.sprite != null && deluxeIcon_2.sprite != null && deluxeIcon_3.sprite != null;
        }

        public void AnimateIn()
        {
            if (!iconsLoaded)
                return;

            ShowDeluxeIcons();

            // Each icon starts only when the previous 0.5 second tween completes, so the full
            // entrance takes about 1.5 seconds.
            AnimateButton(this.deluxeIcon_1.transform, true, 0.5f, () =>
            {
                AnimateButton(this.deluxeIcon_2.transform, true, 0.5f, () =>
                {
                    AnimateButton(this.deluxeIcon_3.transform, true, 0.5f);
                });
            });
        }

        public void AnimateOut()
        {
            if (!iconsLoaded)
                return;

            // The panel counts as on screen during the exit tweens, and HideDeluxeIcons at the end
            // clears the flag again.
            CrossPromotion.CPLoader.SetIsModuleOnScreen = true;

            AnimateButton(this.deluxeIcon_1.transform, false, 0.5f, () =>
            {
                AnimateButton(this.deluxeIcon_2.transform, false, 0.5f, () =>
                {
                    AnimateButton(this.deluxeIcon_3.transform, false, 0.5f, () =>
                    {
                        HideDeluxeIcons();
                    });
                });
            });
        }

        /// <summary>
        /// Takes the 1-based number used by the icon buttons: 1 opens entry 0. Any other value
        /// opens nothing.
        /// </summary>
        public void OpenDeluxeIconURL(int deluxeIconNumber)
        {
            switch(deluxeIconNumber)
            {
                case 1:
                    Application.OpenURL(deluxeIconsData[0].url);
                    break;
                case 2:
                    Application.OpenURL(deluxeIconsData[1].url);
                    break;
                case 3:
                    Application.OpenURL(deluxeIconsData[2].url);
                    break;
            }
        }

        private void ToggleButtonInstantly(bool animatedIn)
        {
            this.transform.localScale = animatedIn ? Vector3.one : Vector3.zero;
        }

        private void AnimateButton(Transform buttonToAnimate, bool animateIn, float duration, UnityAction OnComplete = null)
        {
            // Stops running tweens on all three icons, so a new animation does not compete with
            // one that is still scaling an icon.
            this.TryStopButtonTweens();

            // Vector2 converts to Vector3 with z set to 0, so the target scale is (1,1,0) or
            // (0,0,0).
            Vector3 scaleInTo = animateIn ? Vector2.one : Vector2.zero;
            // OutBack overshoots slightly as an icon grows, and InQuint starts slowly and speeds
            // up as it shrinks.
            DPTweenEaseType tweenType = animateIn ? DPTweenEaseType.OutBack : DPTweenEaseType.InQuint;

            DPTweenTransform.DPScale(buttonToAnimate, scaleInTo, duration, tweenType, OnComplete);
        }

        private void TryStopButtonTweens()
        {
            List<DPTweenObjManager> tweenObjManagerList = new List<DPTweenObjManager>();
            tweenObjManagerList.Clear();

            tweenObjManagerList.Add(deluxeIcon_1.transform.GetComponent<DPTweenObjManager>());
            tweenObjManagerList.Add(deluxeIcon_2.transform.GetComponent<DPTweenObjManager>());
            tweenObjManagerList.Add(deluxeIcon_3.transform.GetComponent<DPTweenObjManager>());

            foreach (DPTweenObjManager tweenObjManager in tweenObjManagerList)
            {
                // Icons without a DPTweenObjManager are skipped.
                if(tweenObjManager != null)
                    tweenObjManager.StopAll(false);
            }
        }

        private void ShowDeluxeIcons()
        {
            // The dedicated camera is switched on only while the panel is shown.
            cpDeluxeCamera.gameObject.SetActive(true);
            this.deluxeIcon_BG.gameObject.SetActive(true);
        }

        private void HideDeluxeIcons()
        {
            CrossPromotion.CPLoader.SetIsModuleOnScreen = false;

            this.deluxeIcon_1.rectTransform.localScale = Vector3.zero;
            this.deluxeIcon_2.rectTransform.localScale = Vector3.zero;
            this.deluxeIcon_3.rectTransform.localScale = Vector3.zero;

            this.deluxeIcon_BG.gameObject.SetActive(false);
            cpDeluxeCamera.gameObject.SetActive(false);
        }
    }
}
