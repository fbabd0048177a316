/*
 * Static entry point for the cross-promotion panel. Initialize runs once: it loads the last saved
 * CPDeluxeData from PlayerPrefs. If Remote Settings already holds the config key, it rebuilds the
 * data from Remote Settings, saves it to PlayerPrefs and pushes it to CPDeluxeManager. Otherwise
 * it waits for the Remote Settings Updated event to do the same. AnimateIn and AnimateOut reach
 * the manager only while IsCPDeluxeEnabled holds, which needs enabled data with exactly three
 * icons.
 */
using DRATEREX.CPDeluxe.Core;
using DRATEREX.Base;
using System;
using UnityEngine;

namespace DRATEREX.CPDeluxe
{
    public class CPDeluxe : MonoBehaviour
    {
        /// <summary>
        /// Remote data is accepted only when its APIVersion equals this value, 2.
        /// </summary>
        private static int APIVersion = 2;
        private const string CPDeluxelDefaultConfigKey = "CPDeluxeDefaultConfig";
        private static string cpDeluxelDefaultConfigPath = "CPDeluxeDefaultConfig";
        /// <summary>
        /// IsCPDeluxeEnabled requires exactly this many icons, and the components controller reads
        /// indices 0 to 2.
        /// </summary>
        private static int TotalCPDeluxeIcons = 3;
        private static CPDeluxeData cpDeluxeData;
        private static bool isInitialized;

        public static bool IsCPDeluxeEnabled
        {
            // Example: if all four CPDeluxeIcon keys hold valid entries, the list has four items,
            // the count check fails and the panel stays disabled.
            get { return cpDeluxeData != null && cpDeluxeData.CPDeluxeEnabled && cpDeluxeData.cpDeluxeIconsData.Count == TotalCPDeluxeIcons; }
        }

        public static void Initialize()
        {
            if (!isInitialized)
            {
                isInitialized = true;

                // 1 - Try to Load CPDeluxeData from PlayerPrefes
                LoadSettingsFromPlayerPrefs();

                // Applying the saved data first lets the panel use last session's icons before
                // fresh remote values arrive, or when none arrive.
                if (cpDeluxeData != null && cpDeluxeData.CPDeluxeEnabled)
                {
                    // We update the default data with CPDeluxeData the player previously had.
                    CPDeluxeManager.Instance.UpadateRemoteSettingsCPDeluxeData(cpDeluxeData);
                }

                // 2 - See if we can load CPDeluxeData from Remote Settings
                if (RemoteSettings.HasKey(CPDeluxelDefaultConfigKey))
                {
                    HandleRemoteSettingsCPDeluxeData();
                    // This runs even when the remote data was rejected. In that case cpDeluxeData
                    // keeps its earlier value, and that value is what gets stored.
                    SaveSettingsFromPlayerPrefs();

                    if (cpDeluxeData != null && cpDeluxeData.CPDeluxeEnabled)
                    {
                        // We update the default data with Remote Settings
                        CPDeluxeManager.Instance.UpadateRemoteSettingsCPDeluxeData(cpDeluxeData);
                    }
                }
                else
                {
                    // The handler is never removed, so every later Updated event runs
                    // HandleRemoteUpdate.
                    RemoteSettings.Updated += HandleRemoteUpdate;
                }
            }
        }

        /// <summary>
        /// Skips PlayerPrefs, Remote Settings and the isInitialized guard, and applies the given
        /// JSON directly. Invalid JSON is logged and leaves the earlier data in place.
        /// </summary>
        public static void InitializeTest(string RemoteSettingsCPDeluxeJSONData)
        {
            try
            {
                cpDeluxeData = JsonUtility.FromJson<CPDeluxeData>(RemoteSettingsCPDeluxeJSONData);
                CPDeluxeManager.Instance.UpadateRemoteSettingsCPDeluxeData(cpDeluxeData);
            }
            catch (Exception ex)
            {
                DPLogger.Log("Remote Settings has invalid JASON Data: " + ex.ToString());
            }
        }

        /// <summary>
        /// Unlike Initialize, this pushes to the manager without an enabled check, but the manager
        /// tests IsCPDeluxeEnabled itself before loading icons.
        /// </summary>
        public static void HandleRemoteUpdate()
        {
            HandleRemoteSettingsCPDeluxeData();
            SaveSettingsFromPlayerPrefs();
            CPDeluxeManager.Instance.UpadateRemoteSettingsCPDeluxeData(cpDeluxeData);
        }

        public static void AnimateIn()
        {
            if (IsCPDeluxeEnabled)
            {
                CPDeluxeManager.Instance.AnimateIn();
            }
        }

        public static void AnimateOut()
        {
            if (IsCPDeluxeEnabled)
            {
                CPDeluxeManager.Instance.AnimateOut();
            }
        }

        /// <summary>
        /// Clears the guard so Initialize can run again. The manager destroys itself only while the
        /// feature is enabled.
        /// </summary>
        public static void UnloadCPDeluxe()
        {
            isInitialized = false;
            CPDeluxeManager.Instance.Unload();
        }

        private static void LoadSettingsFromPlayerPrefs()
        {
            if (PlayerPrefs.HasKey(CPDeluxelDefaultConfigKey))
            {
                try
                {
                    cpDeluxeData = JsonUtility.FromJson<CPDeluxeData>(PlayerPrefs.GetString(CPDeluxelDefaultConfigKey));
                }
                catch (Exception ex)
                {
                    DPLogger.Log("Remote Settings has invalid JASON Data: " + ex.ToString());
                }
            }
        }

        private static void SaveSettingsFromPlayerPrefs()
        {
            // Uses the same key as Remote Settings, so PlayerPrefs mirrors the last applied value.
            PlayerPrefs.SetString(CPDeluxelDefaultConfigKey, JsonUtility.ToJson(cpDeluxeData));
        }

        private static void HandleRemoteSettingsCPDeluxeData()
        {
            try
            {
                CPDeluxeData RemoteSettingsCPDeluxeData = JsonUtility.FromJson<CPDeluxeData>(RemoteSettings.GetString(CPDeluxelDefaultConfigKey));

                // On a version mismatch nothing is assigned, and cpDeluxeData keeps its previous
                // value.
                if (APIVersion.Equals(RemoteSettingsCPDeluxeData.APIVersion))
                {
                    cpDeluxeData = RemoteSettingsCPDeluxeData;
                    // Any icon list inside the config value is discarded, because icons come only
                    // from the separate per-icon keys below.
                    cpDeluxeData.cpDeluxeIconsData.Clear();

                    // Reads CPDeluxeIcon_0 to CPDeluxeIcon_3 and skips keys that are missing or
                    // hold the text null. Any three of the four keys can fill the three required
                    // slots, in key order.
                    for (int i = 0; i < 4; i++)
                    {
                        string tempSTR = "CPDeluxeIcon_" + i;

                        if (RemoteSettings.HasKey(tempSTR) && RemoteSettings.GetString(tempSTR) != "null")
                        {
                            try
                            {
                                CPDeluxeIconData cpDeluxeIconData = JsonUtility.FromJson<CPDeluxeIconData>(RemoteSettings.GetString(tempSTR));

                                if (cpDeluxeIconData != null)
                                {
                                    cpDeluxeData.cpDeluxeIconsData.Add(cpDeluxeIconData);
                                }
                            }
                            catch (Exception ex)
                            {
                                DPLogger.Log("Remote Settings has invalid JASON Data: " + ex.ToString());
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                DPLogger.Log("Remote Settings has invalid JASON Data: " + ex.ToString());
            }
        }
    }
}
