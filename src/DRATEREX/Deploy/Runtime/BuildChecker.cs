using System;
using UnityEngine;

namespace DRATEREX.Deploy.Runtime
{
    /// <summary>
    /// The deploy settings of the build, read from the Resources text asset "DPBuildData" (JSON)
    /// when the build ships one.
    /// </summary>
    public static class BuildChecker
    {
        private const string BuildDataPath = "DPBuildData";
        private static BuildData _data;

        [Serializable]
        public class BuildData
        {
            [SerializeField] private string googleLVLKey = string.Empty;

            public string GoogleLVLKey
            {
                get { return googleLVLKey; }
            }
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
    }
}
