/*
 * Loads the IAPOverlay scene additively, then finds the UnityUIStorage component on one of its
 * root objects. It hides that storage's objects and resolves the promise with the starter and
 * store views the storage provides. Any failure in that lookup is logged with its stack trace and
 * rethrown from the coroutine.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using IxlaZo.Overlay.UI;
using IxlaZo.Promises;
using JetBrains.Annotations;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace IxlaZo.Overlay.Unity {
	[UsedImplicitly]
	public class UILoader : IUILoader {
		private const string IAPSceneId = "IAPOverlay";
		private UnityUIStorage _unityUIStorage;
		private UnityPromise<IAPViews> _promise;

		public IPromise<IAPViews> LoadUI() {
			_promise = new UnityPromise<IAPViews>(LoadSceneEnumerator());
			return _promise;
		}

		private IEnumerator LoadSceneEnumerator() {
			var loadingOperation =
				SceneManager.LoadSceneAsync(IAPSceneId, LoadSceneMode.Additive);
			while (!loadingOperation.isDone) {
				// Yielding the AsyncOperation makes the Unity coroutine wait for it, and the loop
				// re-checks isDone afterwards.
				yield return loadingOperation;
			}

			try {
				FindUnityUIStorage();
				_unityUIStorage.HideGameObjects();
				_promise.Result = new IAPViews(GetStarterUI(), GetStoreUI());
			}
			catch (Exception e) {
				Debug.LogError("An error happened while looking for StarterUI and StoreUI.\n" + e.Message + "\n" +
				               e.StackTrace);
				throw;
			}
		}

		private IStarterUI GetStarterUI() {
			return _unityUIStorage.GetStarterUI();
		}

		private IStoreUI GetStoreUI() {
			return _unityUIStorage.GetStoreUI();
		}

		private void FindUnityUIStorage() {
			var scene = GetIAPScene();
			var rootGameObjects = scene.GetRootGameObjects();
			foreach (var gameObject in rootGameObjects) {
				// The field is overwritten for each root checked. If no root has the component, it
				// ends null and the HideGameObjects call fails into the catch above.
				_unityUIStorage = gameObject.GetComponent<UnityUIStorage>();
				if (_unityUIStorage != null) {
					return;
				}
			}
		}

		private Scene GetIAPScene() {
			var sceneByName = SceneManager.GetSceneByName(IAPSceneId);
			return sceneByName;
		}
	}
}
