/*
 * Reads store data from a localized JSON text asset in Resources, falling back to the English
 * asset. It parses the text with IAPSerializer and completes a UnityPromise with the data, or with
 * a cache error if neither asset exists. LoadFromInternet does no loading of its own. After one
 * frame it resolves with whatever the last successful cache load stored, so it yields null data
 * unless LoadFromCache finished first.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using IxlaZo.Overlay.Data;
using IxlaZo.Promises;
using JetBrains.Annotations;
using UnityEngine;

namespace IxlaZo.Overlay.Unity {
    [UsedImplicitly]
    public class IAPDataLoader : IIAPDataLoader {
        private const string JsonPath = "IAP/json";
        private IAPBackendData _cachedBackendData;

        private UnityPromise<BackendDataLoadingResult> _promise;

        /// <summary>
        /// This reports true whether or not anything has been loaded.
        /// </summary>
        public bool HasDataCached => true;

        public IPromise<BackendDataLoadingResult> LoadFromCache() {
            _promise =
                new UnityPromise<BackendDataLoadingResult>(LoadCachedDataCoroutine());
            return _promise;
        }

        private IEnumerator LoadCachedDataCoroutine() {
            // The language value is appended directly to JsonPath, with no separator.
            var request = Resources.LoadAsync<TextAsset>(JsonPath + LanguageHelper.GetLanguage());
            while (!request.isDone) {
                yield return null;
            }

            if (request.asset == null) {
                request = Resources.LoadAsync<TextAsset>(JsonPath + Language.English);
            }
            
            // When the first request found its asset, this request is already done and the loop
            // exits at once.
            while (!request.isDone) {
                yield return null;
            }

            if (request.asset == null) {
                _promise.Result=new BackendDataLoadingResult(null, LoadingError.CacheError);
            }
            else 
			{
                var asset = (TextAsset) request.asset;
                IAP.Logger.Log("Data loaded from cache : \n" + asset.text);
                var iapData = IAPSerializer.ConvertToIAPData(asset.text);
                _cachedBackendData = iapData;
                _promise.Result=new BackendDataLoadingResult(iapData, LoadingError.None);
            }
        }

        public void SaveCache(IAPBackendData data) {
            throw new NotImplementedException();
        }

        public IPromise<BackendDataLoadingResult> LoadFromInternet() {
            _promise =
                new UnityPromise<BackendDataLoadingResult>(LoadFromInternetCoroutine());
            return _promise;
        }

        IEnumerator LoadFromInternetCoroutine() {
            yield return null;
            _promise.Result=new BackendDataLoadingResult(_cachedBackendData, LoadingError.None);
        }
    }
}
