/*
 * Loads backend data from the cache or the internet as promises, and saves fetched data to the
 * cache.
 */
using IxlaZo.Promises;

namespace IxlaZo.Overlay.Data
{
	public interface IIAPDataLoader
	{
		bool HasDataCached {get;}
		
		IPromise<BackendDataLoadingResult> LoadFromCache();
		
		void SaveCache (IAPBackendData data);
		
		IPromise<BackendDataLoadingResult> LoadFromInternet ();
	}
}
