using System;
using UnityEngine;

namespace DRATEREX.Starter2.Core
{
    /// <summary>
    /// Applies the settings of the platform the build runs on, then raises
    /// OnProcessBuildPlatformPostSteps so the starter can go on.
    /// </summary>
    public class DPStarterBuildPlatformSpecification : MonoBehaviour
    {
        public event Action OnProcessBuildPlatformPostSteps;

        [SerializeField] private int targetFrameRate = 60;

        public void Initialize()
        {
            DPStarterLogHelper.Log("Platform: " + Application.platform + ".");
            Application.targetFrameRate = targetFrameRate;

            if (OnProcessBuildPlatformPostSteps != null)
            {
                OnProcessBuildPlatformPostSteps();
            }
        }
    }
}
