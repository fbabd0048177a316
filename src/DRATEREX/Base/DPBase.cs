using System;
using UnityEngine;

namespace DRATEREX.Base
{
    /// <summary>
    /// The DP modules' host, kept across scenes. LaunchUtilitiesAndModules launches them once and
    /// reports it; IsOnScreen tells whether a DP module shows on screen.
    /// </summary>
    public class DPBase : MonoBehaviour
    {
        private static DPBase _instance;

        public event Action OnUtilitiesAndModulesLaunched;

        public static bool IsOnScreen { get; set; }

        public bool IsLaunched { get; private set; }

        public static DPBase Instance
        {
            get
            {
                if (_instance == null)
                {
                    GameObject go = new GameObject(typeof(DPBase).Name);
                    DontDestroyOnLoad(go);
                    _instance = go.AddComponent<DPBase>();
                }
                return _instance;
            }
        }

        /// <summary>
        /// A later call reports the launch again without starting anything twice.
        /// </summary>
        public void LaunchUtilitiesAndModules()
        {
            if (!IsLaunched)
            {
                IsLaunched = true;
                DPLogger.Log("Utilities and modules launched.");
            }
            if (OnUtilitiesAndModulesLaunched != null)
            {
                OnUtilitiesAndModulesLaunched();
            }
        }
    }
}
