/*
 * Editor test harness for the cross-promotion panel. Once DPBase reports that its utilities and
 * modules have launched, it turns each icon entry of the assigned default config into JSON shown
 * in the inspector. It also turns the whole default data into one compact JSON string. It then
 * initializes CPDeluxe, either normally or from that string. After that, pressing T switches the
 * panel between animating in and animating out.
 */
using System.Collections.Generic;
using DRATEREX.CPDeluxe;
using UnityEngine;
using DRATEREX.Base;

[System.Serializable]
public class CPDeluxeDataTest
{
    [HideInInspector]
    public string GameID;
    [TextArea(30, 100)]
    public string cpDeluxelDataForRemoteSettings;
}

public class CPDeluxeTestTool : MonoBehaviour
{
    [SerializeField]
    private bool cleanInterstitialPlayerPrefs;
    [SerializeField]
    [Tooltip("If this is one CPDeluxe will use remoteSettingsCPDeluxeDefaultConfig for testing, not Remote Settings data")]
    private bool testDPRemoteSettingsCPDeluxeData;
    [SerializeField]
    private DRATEREX.CPDeluxe.Core.CPDeluxeDefaultConfig remoteSettingsCPDeluxeDefaultConfig;
    [SerializeField]
    private string forRemoteSettingsCPDeluxeData;
    [SerializeField]
    private List<CPDeluxeDataTest> deluxeData = new List<CPDeluxeDataTest>();

    private bool isCPDeluxeAnimatedIn = false;


    private void Start()
    {
        DPBase.Instance.OnUtilitiesAndModulesLaunched += Instance_OnUtilitiesAndModulesLaunched;
        DPBase.Instance.LaunchUtilitiesAndModules();
    }

    private void Instance_OnUtilitiesAndModulesLaunched()
    {
        // Unsubscribing first means a later launch notification will not append the same entries
        // to deluxeData again.
        DPBase.Instance.OnUtilitiesAndModulesLaunched -= Instance_OnUtilitiesAndModulesLaunched;

        foreach (DRATEREX.CPDeluxe.Core.CPDeluxeIconData cpDeluxeIconData in remoteSettingsCPDeluxeDefaultConfig.CPDeluxeDefaultData.cpDeluxeIconsData)
        {
            CPDeluxeDataTest cpDeluxeDataTest = new CPDeluxeDataTest();
            cpDeluxeDataTest.GameID = cpDeluxeIconData.gameID;
            // Pretty-printed so that each entry reads as its own block in the TextArea field.
            cpDeluxeDataTest.cpDeluxelDataForRemoteSettings = JsonUtility.ToJson(cpDeluxeIconData, true);

            deluxeData.Add(cpDeluxeDataTest);
        }

        // Compact JSON of the full default data, in the shape InitializeTest parses into
        // CPDeluxeData.
        forRemoteSettingsCPDeluxeData = JsonUtility.ToJson(remoteSettingsCPDeluxeDefaultConfig.CPDeluxeDefaultData, false);


        // When the test flag is off, the real PlayerPrefs and Remote Settings path is used, and
        // the JSON built above only fills the inspector fields.
        if (!testDPRemoteSettingsCPDeluxeData)
        {
            DRATEREX.CPDeluxe.CPDeluxe.Initialize();
        }
        else
        {
            DRATEREX.CPDeluxe.CPDeluxe.InitializeTest(forRemoteSettingsCPDeluxeData);
        }
    }

    private void Update()
    {
        if (Input.GetKeyDown(KeyCode.T))
        {
            // The flag counts presses, not the panel's real state. CPDeluxe.AnimateIn and
            // AnimateOut do nothing unless IsCPDeluxeEnabled is true.
            if (!isCPDeluxeAnimatedIn)
            {
                isCPDeluxeAnimatedIn = true;
                DRATEREX.CPDeluxe.CPDeluxe.AnimateIn();
            }
            else
            {
                isCPDeluxeAnimatedIn = false;
                DRATEREX.CPDeluxe.CPDeluxe.AnimateOut();
            }
        }
    }
}
