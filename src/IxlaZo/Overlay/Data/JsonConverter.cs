/*
 * Holds the backend data model for the store overlay and its JSON conversion. IAPSerializer turns
 * IAPBackendData into pretty JSON and back with FullSerializer. It wraps any failure in
 * FailedJSONConversionException and replaces null arrays with empty ones after reading.
 * BackendItemData resolves the display settings for each access point. The "Start" config is
 * required as the default, and a requested config has its empty fields filled from it.
 */
using System;
using IxlaZo.FullSerializer;
using UnityEngine;

namespace IxlaZo.Overlay.Data
{
    public class BackendDataLoadingResult
    {
        public readonly IAPBackendData BackendData;
        public readonly LoadingError LoadingError;

        public BackendDataLoadingResult(IAPBackendData backendData, LoadingError loadingError)
        {
            BackendData = backendData;
            LoadingError = loadingError;
        }
    }

    public class AccessPointConfig
    {
        public string ID;
        public int Placement;
        public ItemSize ItemSize;

        public LabelData Title;
        public LabelData Description;

        public ButtonData BuyButtonData;

        public string ImagePath;
        public string VideoPath;

        public StickerData Sticker;
    }

    public class BackendItemData
    {
        public string ID;

        public ItemType ItemType;
        public string Price;
        public bool IsBought;
        public string[] BundleIncludedItems;

        /// <summary>
        /// Starts empty so a newly built item can be searched without a null check; deserialization
        /// can still leave it null, which EnsureArraysNotNull undoes.
        /// </summary>
        public AccessPointConfig[] AccessPointConfigs = new AccessPointConfig[0];

        /// <summary>
        /// Throws DefaultAccessPointConfigMissingException when the item has no "Start" config,
        /// even if the requested ID exists. An unknown ID returns the default itself, and a known
        /// one returns a merged copy. For example, asking for "Shop" when Shop has only an
        /// ImagePath gives Shop's ID, placement, size and image. The title, description, button,
        /// video and sticker come from Start.
        /// </summary>
        public AccessPointConfig GetAccessPointConfig(string accessPointID)
        {
            AccessPointConfig defaultAccessPointConfig = GetDefaultAccessPointConfig();
            if (defaultAccessPointConfig == null)
            {
                throw new DefaultAccessPointConfigMissingException();
            }
            AccessPointConfig config = GetAccessPointConfigInternal(accessPointID);
            if (config == null)
            {
                IAP.Logger.Log(ID + " does not have accessPoint: " + accessPointID + ". Selecting default access point.");
                return defaultAccessPointConfig;
            }
            return GetSynchronizedAccessPoint(defaultAccessPointConfig, config);
        }

        /// <summary>
        /// The literal matches IAP.SplashscreenAccessPoint.
        /// </summary>
        private AccessPointConfig GetDefaultAccessPointConfig()
        {
            return GetAccessPointConfigInternal("Start");
        }

        /// <summary>
        /// Builds a new object, so neither stored config is changed. ID, placement and size always
        /// come from the requested config. A text counts as missing when it is null or empty. A
        /// button or sticker without LabelData is kept as it is, but one whose label text is empty
        /// falls back to the default.
        /// </summary>
        private AccessPointConfig GetSynchronizedAccessPoint(AccessPointConfig defaultConfig, AccessPointConfig config)
        {
            return new AccessPointConfig
            {
                ID = config.ID,
                Placement = config.Placement,
                ItemSize = config.ItemSize,

                Title = config.Title != null && !string.IsNullOrEmpty(config.Title.Text) ? config.Title : defaultConfig.Title,
                Description = config.Description != null && !string.IsNullOrEmpty(config.Description.Text) ? config.Description : defaultConfig.Description,
                BuyButtonData = config.BuyButtonData != null && (config.BuyButtonData.LabelData == null || !string.IsNullOrEmpty(config.BuyButtonData.LabelData.Text)) ? config.BuyButtonData : defaultConfig.BuyButtonData,

                ImagePath = !string.IsNullOrEmpty(config.ImagePath) ? config.ImagePath : defaultConfig.ImagePath,
                VideoPath = !string.IsNullOrEmpty(config.VideoPath) ? config.VideoPath : defaultConfig.VideoPath,

                Sticker = config.Sticker != null && (config.Sticker.LabelData == null || !string.IsNullOrEmpty(config.Sticker.LabelData.Text)) ? config.Sticker : defaultConfig.Sticker
            };
        }

        /// <summary>
        /// Scans every entry without stopping, so with duplicate IDs the last match wins; returns
        /// null when none matches.
        /// </summary>
        private AccessPointConfig GetAccessPointConfigInternal(string accessPointID)
        {
            AccessPointConfig config = null;
            foreach (AccessPointConfig it in AccessPointConfigs)
            {
                if (it.ID == accessPointID)
                {
                    config = it;
                }
            }
            return config;
        }
    }

    public class ButtonData
    {
        public LabelData LabelData;
        public Color BackgroundColor;
    }

    public class LabelData
    {
        public string Text;
        public Color TextColor;
    }

    public class StickerData
    {
        public bool IsEnable;
        public LabelData LabelData;
        public Color BackgroudColor;
    }

    public class DefaultAccessPointConfigMissingException : Exception
    {
        public override string Message
        {
            get { return "Each Backend Item Data needs at least the default access point : Start"; }
        }
    }

    /// <summary>
    /// Appends the inner error's message to a fixed prefix; the inner exception itself is not kept.
    /// </summary>
    public class FailedJSONConversionException : Exception
    {
        private readonly string _subMessage;

        public FailedJSONConversionException(string subMessage)
        {
            _subMessage = subMessage;
        }

        public override string Message
        {
            get { return "Converting to or from JSON failed : \n" + _subMessage; }
        }
    }

    [Serializable]
    public class IAPBackendData
    {
        public ABTesting ABTesting;
        public AnchorPosition AnchorPosition;
        public bool ExclamationPointDisplayed;
        public Color BackgroundColor;

        public BackendItemData[] BackendItemDatas = new BackendItemData[0];

        /// <summary>
        /// Returns the first item whose ID equals id, or null when none does.
        /// </summary>
        public BackendItemData GetItem(string id)
        {
            return Array.Find(BackendItemDatas, itemBackendData => itemBackendData.ID == id);
        }
    }

    public static class IAPSerializer
    {
        /// <summary>
        /// Serializes using the runtime type. AssertSuccessWithoutWarnings turns warnings as well
        /// as failures into exceptions, which are then rewrapped with their message.
        /// </summary>
        public static string ConvertToJson(IAPBackendData data)
        {
            fsSerializer serializer = new fsSerializer();
            fsData dataJson = null;
            try
            {
                Type script = data.GetType();
                serializer.TrySerialize(script, data, out dataJson).AssertSuccessWithoutWarnings();
            }
            catch (Exception exception)
            {
                throw new FailedJSONConversionException(exception.Message);
            }
            return fsJsonPrinter.PrettyJson(dataJson);
        }

        /// <summary>
        /// Parsing, deserialization, the cast and the array normalization all run inside one try.
        /// Any error they raise, including a serializer warning, surfaces as
        /// FailedJSONConversionException.
        /// </summary>
        public static IAPBackendData ConvertToIAPData(string jsonText)
        {
            IAPBackendData deserialized;
            try
            {
                object deserializedObject = null;
                fsSerializer serializer = new fsSerializer();
                fsData json = fsJsonParser.Parse(jsonText);
                serializer.TryDeserialize(json, typeof(IAPBackendData), ref deserializedObject).AssertSuccessWithoutWarnings();
                deserialized = (IAPBackendData) deserializedObject;
                EnsureArraysNotNull(deserialized);
            }
            catch (Exception exception)
            {
                throw new FailedJSONConversionException(exception.Message);
            }
            return deserialized;
        }

        /// <summary>
        /// Lets GetItem and GetAccessPointConfig iterate arrays that the JSON left out or set to
        /// null.
        /// </summary>
        private static void EnsureArraysNotNull(IAPBackendData data)
        {
            if (data.BackendItemDatas == null)
            {
                data.BackendItemDatas = new BackendItemData[0];
            }
            foreach (BackendItemData item in data.BackendItemDatas)
            {
                if (item.AccessPointConfigs == null)
                {
                    item.AccessPointConfigs = new AccessPointConfig[0];
                }
            }
        }
    }
}
