/*
 * Lazily created singleton that runs the panel at runtime. The first Instance access instantiates
 * the CPDeluxe prefab from Resources and keeps it across scene loads. CPDeluxe pushes data through
 * UpadateRemoteSettingsCPDeluxeData, which passes the icons to the components controller. A tap
 * logs an analytics event and shows the parents lock. The tapped icon's URL opens only if the lock
 * reports success.
 */
using System.Collections.Generic;
using DRATEREX.Base.Tween;
using DRATEREX.Base;
using DRATEREX.CrossPromotion;
using UnityEngine;
using UnityEngine.Events;

namespace DRATEREX.CPDeluxe.Core
{
    using DRATEREX.DPParentsLock;

    public class CPDeluxeManager : MonoBehaviour
    {
        private static CPDeluxeManager instance;
        private const string cpDeluxeManagerPath = "CPDeluxe";

        [SerializeField]
        private CPDeluxeComponetsController deluxeComponetsController;

        private int deluxeIconNumber = 0;

        [Space(10)]
        private CPDeluxeData remoteSettingsCPDeluxeData = new CPDeluxeData();

        private Dictionary<string, string> logEventFlurryParams = new Dictionary<string, string>();

        public static CPDeluxeManager Instance
        {
            get
            {
                if (instance == null)
                {
                    GameObject obj = Instantiate(Resources.Load(cpDeluxeManagerPath)) as GameObject;
                    obj.name = typeof(CPDeluxeManager).Name;

                    instance = obj.GetComponent<CPDeluxeManager>();
                    // DontDestroyOnLoad is given the component, and Unity applies it to the root
                    // GameObject the component belongs to.
                    DontDestroyOnLoad(instance);
                }

                return instance;
            }
        }

        public void UpadateRemoteSettingsCPDeluxeData(CPDeluxeData remoteSettingsCPDeluxeData)
        {
            // The check reads CPDeluxe's static data, not the argument. Every call in CPDeluxe
            // passes that same static data, so the two agree.
            if (CPDeluxe.IsCPDeluxeEnabled)
            {
                this.remoteSettingsCPDeluxeData = null;
                this.remoteSettingsCPDeluxeData = remoteSettingsCPDeluxeData;

                deluxeComponetsController.LoadDeluxeIcons(this.remoteSettingsCPDeluxeData.cpDeluxeIconsData);
            }
        }

        public void AnimateIn()
        {
            if (CPDeluxe.IsCPDeluxeEnabled && remoteSettingsCPDeluxeData != null)
            {
                deluxeComponetsController.AnimateIn();
            }
        }

        public void AnimateOut()
        {
            if (CPDeluxe.IsCPDeluxeEnabled)
            {
                deluxeComponetsController.AnimateOut();
            }
        }

        public void Unload()
        {
            if (CPDeluxe.IsCPDeluxeEnabled)
            {
                Destroy(gameObject);
            }
        }

        public void OnPressDeluxeIcon(int deluxeIconNumber)
        {
            // check module status before proceeding
            if (DPBase.IsOnScreen == false)
            {
                CPLoader.SetIsModuleOnScreen = true;

                this.deluxeIconNumber = deluxeIconNumber;
                logEventFlurryParams.Clear();
                logEventFlurryParams.Add("TileID", deluxeIconNumber.ToString());
                // deluxeIconNumber is 1-based, so tile 1 reads entry 0.
                logEventFlurryParams.Add("GameID", remoteSettingsCPDeluxeData.cpDeluxeIconsData[deluxeIconNumber-1].gameID);
                DPAnalytics.LogEventFlurry("CrossPromoDX_Tap", logEventFlurryParams);

                // The number is stored in a field because the lock callback receives only its
                // success flag.
                DPParentsLockManager.Show(OnParentsLockFinished, false, false);
            }
        }

        private void OnParentsLockFinished(bool status)
        {
            CPLoader.SetIsModuleOnScreen = false;

            if (status)
            {
                deluxeComponetsController.OpenDeluxeIconURL(deluxeIconNumber);
            }
        }
    }
}
