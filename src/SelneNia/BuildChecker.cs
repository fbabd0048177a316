using System;
using SelneNia.Platforms;
using UnityEngine;

namespace SelneNia
{
    /// <summary>
    /// Tells what the running build is: its store platform and its runtime settings, read from
    /// the Resources text asset "BuildData" (JSON) when the build ships one.
    /// </summary>
    public static class BuildChecker
    {
        private const string BuildDataPath = "BuildData";
        private static BuildData _data;

        [Serializable]
        public class BuildData
        {
            /// <summary>
            /// The Android store: "Google" or "Amazon".
            /// </summary>
            public string androidStore = "Google";
            public string googleLVLKey = string.Empty;
        }

        public static BuildData GetData()
        {
            if (_data == null)
            {
                TextAsset asset = Resources.Load<TextAsset>(BuildDataPath);
                _data = asset != null ? JsonUtility.FromJson<BuildData>(asset.text) : new BuildData();
            }
            return _data;
        }

        public static IPlatform GetPlatform()
        {
            switch (Application.platform)
            {
                case RuntimePlatform.Android:
                    if (GetData().androidStore == "Amazon")
                    {
                        return new Amazon();
                    }
                    return new Google();
                case RuntimePlatform.IPhonePlayer:
                    return new Apple();
                default:
                    return new Standalone();
            }
        }
    }
}
