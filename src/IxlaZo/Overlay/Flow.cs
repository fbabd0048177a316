/*
 * Drives the overlay start-up sequence: load the UI, show any cached backend data, download fresh
 * data, then set up the purchase base. The IFlowClient is told at each stage. Both cached and
 * downloaded data are synchronized with the purchase base's cached state before they reach the
 * client. Connection failures and setup failures are retried every CheckInternetInterval seconds
 * through the timer, with no limit on attempts. The downloaded data is kept in a field because
 * SetupStore and its retries read it.
 */
using IxlaZo.Base;
using IxlaZo.Overlay.Data;
using IxlaZo.Overlay.UI;

namespace IxlaZo.Overlay
{
    public class Flow
    {
        /// <summary>
        /// Seconds between retries, used for both the download and the store setup.
        /// </summary>
        private const float CheckInternetInterval = 4f;

        private readonly IUILoader _uiLoader;
        private readonly IIAPDataLoader _dataLoader;

        private readonly IIAPBaseConnector _iapBaseConnector;
        private readonly ITimer _timer;

        private readonly IFlowClient _client;
        private IAPBackendData _iapBackendData;

        public Flow(IUILoader uiLoader, IIAPDataLoader dataLoader, IIAPBaseConnector baseConnector, ITimer timer, IFlowClient client)
        {
            _uiLoader = uiLoader;
            _dataLoader = dataLoader;
            _iapBaseConnector = baseConnector;
            _timer = timer;
            _client = client;
        }

        public void Start()
        {
            IAP.Logger.Log("Loading IAP Scene");
            _uiLoader
                .LoadUI()
                .Then(x =>
                    {
                        _client.DoUILoaded(x, SelneNia.BuildChecker.GetPlatform());
                    })
                .Then(x =>
                    {
                        // A failure anywhere in the cached path is caught locally and still leads
                        // to the internet download, so a bad cache does not stop the flow.
                        if (_dataLoader.HasDataCached)
                        {
                            IAP.Logger.Log("Load backend iap data from cache");
                            _dataLoader
                                .LoadFromCache()
                                .Then(y =>
                                    {
                                        DataSynchronizer.SynchronizeData(_iapBaseConnector.GetCachedData(), y.BackendData);
                                    })
                                .Then(y =>
                                    {
                                        _client.DoCachedBackendDataLoaded(y.BackendData);
                                    })
                                .Then(y =>
                                    {
                                        LoadInternetData();
                                    })
                                .Catch(e =>
                                    {
                                        IAP.Logger.Log("An error happened while loading cached data.\n" + e.Message + "\n" + e.StackTrace);
                                        LoadInternetData();
                                    });
                        }
                        else
                        {
                            LoadInternetData();
                        }
                    })
                .Catch(e => IAP.Logger.Log("An error happened while running the application flow.\n" + e.Message + "\n" + e.StackTrace));
        }

        private void LoadInternetData()
        {
            IAP.Logger.Log("Download backend iap data from internet");
            _dataLoader
                .LoadFromInternet()
                .Then(x =>
                {
                    // Only CannotConnect triggers a retry; any other LoadingError value is taken
                    // down the success path.
                    if (x.LoadingError == LoadingError.CannotConnect)
                    {
                        IAP.Logger.Log("Could not connect to the backend server. Will retry in " + CheckInternetInterval + "s");
                        _client.DoCannotConnectBackendServer();
                        // Passes the method itself as the callback, so each retry repeats the
                        // whole download and check.
                        _timer.WaitSeconds(CheckInternetInterval, LoadInternetData);
                    }
                    else
                    {
                        IAP.Logger.Log("Succeed to connect to the server.");
                        DataSynchronizer.SynchronizeData(_iapBaseConnector.GetCachedData(), x.BackendData);
                        _client.DoBackendDataDownloaded(x.BackendData);
                        // Stored before SetupStore, which reads it on each attempt, retries
                        // included.
                        _iapBackendData = x.BackendData;
                        SetupStore();
                    }
                })
                .Catch(e => IAP.Logger.Log("An error happened while loading internet data.\n" + e.Message + "\n" + e.StackTrace));
        }

        private void SetupStore()
        {
            IAP.Logger.Log("Setup IAP Base.");
            _iapBaseConnector
                .Setup(_iapBackendData)
                .Then(x =>
                {
                    // Runs before the success callback, so the client receives data already
                    // synchronized with the setup result.
                    DataSynchronizer.SynchronizeData(x, _iapBackendData);
                })
                .Then(x =>
                {
                    _client.DoIAPBaseSetupSucceeded(_iapBackendData);
                })
                .Catch(exception =>
                    {
                        IAP.Logger.Log("Setup of IAP Base failed. Will retry in " + CheckInternetInterval + "s");
                        // The cast expects every setup rejection to be a SetupFailedException
                        // carrying an InitializeIAPBaseError.
                        var castedException = (SetupFailedException) exception;
                        InitializeIAPBaseError error = castedException.Error;
                        _client.DoIAPBaseSetupFailed(error);
                        // Retries the setup alone, reusing the stored backend data without
                        // downloading again.
                        _timer.WaitSeconds(CheckInternetInterval, SetupStore);
                    }
                );
        }
    }
}
