/*
 * Runs a town portal for one game. Initialize activates it when the target app is installed, a
 * remote store link is found, or the target is the running game. It then shows the matching art
 * and hooks taps. A tap on the running game's portal or an installed game's portal plays the zoom,
 * then loads the main scene or opens the app. A tap on an uninstalled game goes straight to a
 * parental gate and then the store link.
 */
using DRATEREX.Town.Core;
using UnityEngine;
using DG.Tweening;
using ZenvoRix;
using DRATEREX.DPParentsLock;
using UnityEngine.Events;

namespace DRATEREX.Town.Core
{
    public class GamePortal : MonoBehaviour, IInitializeable
    {
        [SerializeField]
        private Games targetGame;
        [SerializeField]
        private GameObject activeArt;
        [SerializeField]
        private GameObject inActiveArt;
        [SerializeField]
        private PortalZoomInEffect zoomEffect;
        [SerializeField]
        private EffectController openingEffect;
        [SerializeField]
        private Transform zoonImPosition;

        private bool isActivated;
        /// <summary>
        /// Filled by TryGetAppStoreLink; it stays empty for the running game's portal, because that
        /// check short-circuits the lookup.
        /// </summary>
        private string appStoreLink = string.Empty;

        public void Initialize()
        {
            // Runs before the art switch because it sets isActivated.
            TryActivatePortal();

            if(zoonImPosition == null)
            {
                zoonImPosition = transform;
            }

            // Art is only toggled when both objects are assigned. An inactive portal has no tap
            // handler at all.
            if (activeArt != null && inActiveArt != null)
            {
                if (isActivated)
                {
                    activeArt.SetActive(true);
                    inActiveArt.SetActive(false);
                }
                else
                {
                    activeArt.SetActive(false);
                    inActiveArt.SetActive(true);
                }
            }
        }

        private void TryActivatePortal()
        {
            var url = TownApplicationLinkerHelper.GetAppURL(targetGame);
            bool isAppInstalled = DPApplicationLinkerManager.HasApplicationInstalled(url);
            
            bool isStorelinkInitialized = targetGame == LinkerGameGlobalManager.GameName || RemoteSettingsHelper.TryGetAppStoreLink(targetGame, LinkerGameGlobalManager.TargetPlatform, out appStoreLink);
            Debug.Log($"Trying to get remote store link for game {targetGame}, received : {appStoreLink}");

            if (isAppInstalled || isStorelinkInitialized)
            {
                DPRaycastReceiver raycaster = GetComponentInChildren<DPRaycastReceiver>();
                if (raycaster)
                {
                    // Removing first keeps a single subscription if Initialize runs more than
                    // once.
                    raycaster.OnTouchAndRelease -= OnPortalTouched;
                    raycaster.OnTouchAndRelease += OnPortalTouched;
                }
                if (openingEffect != null)
                {
                    TryPlayOpeningEffect();
                }
                isActivated = true;
            }
        }

        private void TryPlayOpeningEffect()
        {
            // Defaults to true, so games without a case never play the effect.
            bool playedEffect = true;
            switch (targetGame)
            {
                case Games.Street:
                    // The flag is read before being saved as seen, so the effect plays only on the
                    // first activation.
                    playedEffect = TownPlayerPrefsHelper.Instance.seenStreetOpening;
                    TownPlayerPrefsHelper.Instance.SaveSeenStreetOpening(true);
                    break;
                case Games.Mall:
                    playedEffect = TownPlayerPrefsHelper.Instance.seenMallOpening;
                    TownPlayerPrefsHelper.Instance.SaveSeenMallOpening(true);
                    break;
                case Games.Holiday:
                    playedEffect = TownPlayerPrefsHelper.Instance.seenHolidayOpening;
                    TownPlayerPrefsHelper.Instance.SaveSeenHolidayOpening(true);
                    break;
            }

            if (!playedEffect && openingEffect != null)
            {
                openingEffect.Play(0f);
            }
        }

        private void OnPortalTouched(DPRaycastHit hit)
        {
            // The portal of the running game zooms in and loads its main scene.
            if (targetGame != LinkerGameGlobalManager.GameName)
            {
                // Analytics records the tap with the install state before the route is chosen.
                var url = TownApplicationLinkerHelper.GetAppURL(targetGame);
                bool isInstalled = DPApplicationLinkerManager.HasApplicationInstalled(url);

                TownAnalyticsHelper.LogTapGamePortal(targetGame.ToString(), isInstalled);
                
                if (isInstalled)
                {
                    StartPortalSequence();
                }
                else
                {
                    // Not installed: the zoom is skipped and the parental gate and store follow
                    // directly.
                    TryOpenGame();
                }
            }
            else
            {
                StartPortalSequence();
            }
        }

        private void StartPortalSequence()
        {
            zoomEffect.ZoomToTarget(zoonImPosition.position, OnZoomedToPortal);
        }

        private void OnZoomedToPortal()
        {
            if (targetGame != LinkerGameGlobalManager.GameName)
            {
                TryOpenGame();
            }
            else
            {
                TownLoader.LoadSceneWithId(LinkerGameGlobalManager.MainSceneId);
            }
        }

        private void TryOpenGame()
        {
            bool isSuccess = false;
            var url = TownApplicationLinkerHelper.GetAppURL(targetGame);
            Debug.Log("Try to open " + targetGame + " with URL " + url);
            // Install is checked again because this also runs after the zoom. Any failure to open
            // ends at the parental gate.
            if (DPApplicationLinkerManager.HasApplicationInstalled(url))
            {
                Debug.Log("User has application installed, trying to open...");
                isSuccess = DPApplicationLinkerManager.TryOpenApplication(url);
            }

            if (!isSuccess)
            {
                Debug.Log("Failed to open app, redirecting to appstore");
                DPParentsLockManager.Show(ParentLockCallBack, false, false);
            }
        }

        private void ParentLockCallBack(bool yes)
        {
            // The store opens only when the gate is passed and a link was fetched.
            if (yes && !string.IsNullOrEmpty(appStoreLink))
            {
                DPApplicationLinkerManager.TryOpenAppstore(appStoreLink);
                return;
            }
        }
    }
}
