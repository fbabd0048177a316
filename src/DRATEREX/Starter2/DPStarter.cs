/*
 * Runs a startup sequence in its own scene, which is named after this class, and then hands off to
 * the next scene in build order. Awake registers the single instance and readies the player. Start
 * initializes the build platform specification, and that object's post-steps event starts
 * playback. When playback completes, the next scene loads additively and the state becomes Idle.
 * Release waits for Idle, fades the background out, raises OnReleaseStart, then unloads this scene
 * and raises OnReleaseComplete once the unload is reported.
 */
using System;
using System.Collections;
using DRATEREX.Starter2.Core;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.EventSystems;

namespace DRATEREX.Starter2
{
    public class DPStarter : MonoBehaviour
    {
        public event Action OnReleaseStart;

        /// <summary>
        /// Removing before adding keeps a handler from being registered twice, so it runs at most
        /// once per release. The backing delegate is static, so subscriptions outlive this
        /// instance, which is destroyed when its scene unloads.
        /// </summary>
        public event Action OnReleaseComplete
        {
            add
            {
                onReleaseComplete -= value;
                onReleaseComplete += value;
            }
            remove
            {
                onReleaseComplete -= value;
            }
        }

        [SerializeField] private EventSystem eventSystem;
        [SerializeField] private AudioListener audioListener;
        [SerializeField] private DPStarterPlayer player;
        [SerializeField] private DPStarterFader backgroundFader;
        [SerializeField] private DPStarterBuildPlatformSpecification buildPlatformSpecification;
        /// <summary>
        /// Busy from Awake until the next scene finishes loading, then Idle; ReleaseRoutine moves
        /// it to Releasing.
        /// </summary>
        private DPStarterState state;
        /// <summary>
        /// Set by the first Release call; later calls only log.
        /// </summary>
        private bool isReleasePending;
        private static Action onReleaseComplete;
        private static DPStarter instance;

        public static DPStarter Instance
        {
            get { return instance; }
        }

        public static bool IsPresent
        {
            get { return instance != null; }
        }

        public bool IsReleasePending
        {
            get { return isReleasePending; }
        }

        private void Awake()
        {
            // A second starter logs an error and quits the application instead of replacing the
            // first one.
            if (instance != null)
            {
                DPStarterLogHelper.LogError("More than one DPStarter instance detected. Quitting.");
                Application.Quit();
            }
            else
            {
                DPStarterLogHelper.Log("Initializing.");
                instance = this;
                // Keeps the event system alive after this scene is unloaded at the end of the
                // release.
                DontDestroyOnLoad(eventSystem.gameObject);
                state = DPStarterState.Busy;
                player.Initialize();
                player.OnComplete += HandleOnPlayerComplete;
            }
        }

        private void Start()
        {
            DPStarterLogHelper.Log("Starting build platform specification.");
            buildPlatformSpecification.OnProcessBuildPlatformPostSteps += BuildPlatformSpecification_OnProcessBuildPlatformPostSteps;
			buildPlatformSpecification.Initialize();
		}

        private void OnDestroy()
        {
            instance = null;
        }

        private void BuildPlatformSpecification_OnProcessBuildPlatformPostSteps()
        {
            DPStarterLogHelper.Log("Playing.");
            player.Play();
        }

        private void HandleOnPlayerComplete()
        {
            // Turned off before the next scene loads additively, since both scenes are then open
            // at the same time.
            audioListener.enabled = false;
            StartCoroutine(LoadNextSceneRoutine());
        }

        private IEnumerator LoadNextSceneRoutine()
        {
            DPStarterLogHelper.Log("Loading the next scene.");
            AsyncOperation loading = SceneManager.LoadSceneAsync(GetNextSceneIndex(), LoadSceneMode.Additive);

            while (!loading.isDone)
            {
                yield return loading;
            }

            state = DPStarterState.Idle;
            DPStarterLogHelper.Log("Loading completed. Waiting to be released.");
        }

        private int GetNextSceneIndex()
        {
            // Example: if this scene has build index 0, build index 1 is loaded.
            return SceneManager.GetSceneByName(typeof(DPStarter).Name).buildIndex + 1;
        }

        public void Release()
        {
            if (isReleasePending)
            {
                DPStarterLogHelper.Log("Release is already pending.");
                return;
            }

            DPStarterLogHelper.Log("Trying to release.");
            isReleasePending = true;
            StartCoroutine(ReleaseRoutine());
        }

        private IEnumerator ReleaseRoutine()
        {
            // Polls once per frame, so Release can be called early, even before playback starts;
            // the fade only begins once the next scene has loaded.
            while (state != DPStarterState.Idle)
            {
                yield return null;
            }

            DPStarterLogHelper.Log("Releasing.");
            state = DPStarterState.Releasing;
            backgroundFader.FadeOut(1.6f, HandleOnBackgroundFadeOutComplete);

            if (OnReleaseStart != null)
            {
                OnReleaseStart();
            }
        }

        private void HandleOnBackgroundFadeOutComplete()
        {
            DPStarterLogHelper.Log("Background fade out complete.");
            // Removing first keeps the static handler from being attached twice.
            SceneManager.sceneUnloaded -= SceneManager_sceneUnloaded;
            SceneManager.sceneUnloaded += SceneManager_sceneUnloaded;
            SceneManager.UnloadSceneAsync(typeof(DPStarter).Name);
        }

        private static void SceneManager_sceneUnloaded(Scene scene)
        {
            // Unloads of other scenes are ignored. When this starter's scene unloads, the handler
            // detaches itself, invokes the completion handlers once and clears them so they cannot
            // fire again.
            if (scene.name == typeof(DPStarter).Name)
            {
                SceneManager.sceneUnloaded -= SceneManager_sceneUnloaded;
                DPStarterLogHelper.Log("Release complete.");

                if (onReleaseComplete != null)
                {
                    onReleaseComplete();
                    onReleaseComplete = null;
                }
            }
        }

        private enum DPStarterState
        {
            Idle,
            Busy,
            Releasing
        }
    }
}
