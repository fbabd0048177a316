using System;
using UnityEngine;

namespace DRATEREX.Base.Data
{
    /// <summary>
    /// The DP core settings of the build, read from the Resources text asset "DPRuntimeCoreData"
    /// (JSON) when the build ships one.
    /// </summary>
    public class DPBaseData
    {
        private const string RuntimeCoreDataPath = "DPRuntimeCoreData";

        public RuntimeCoreData GetRuntimeCoreData()
        {
            TextAsset asset = Resources.Load<TextAsset>(RuntimeCoreDataPath);
            return asset != null ? JsonUtility.FromJson<RuntimeCoreData>(asset.text) : new RuntimeCoreData();
        }
    }

    [Serializable]
    public class RuntimeCoreData
    {
        public IAPInformationData iapInformationData = new IAPInformationData();
    }

    [Serializable]
    public class IAPInformationData
    {
        public string huaweiAppID = string.Empty;
        public string huaweiCPID = string.Empty;
        public string huaweiPrivatePaymentKey = string.Empty;
        public string huaweiPublicPaymentKey = string.Empty;
    }
}
