/*
 * Shows the sign graphic that matches the player's language by assigning an SVG asset from a
 * serialized language-to-asset list to one renderer. It runs at Awake with the detected language
 * and again in the editor on each inspector change.
 */
using System;
using System.Collections.Generic;
using DRATEREX.Base.Language;
using DRATEREX.Base.Language.Services;
using SVGImporter;
using UnityEngine;

public class ComingSoonSign : MonoBehaviour
{
    [Serializable]
    public class LocalizedSignData
    {
        [SerializeField]
        private DPBaseLanguage language;
        [SerializeField]
        private SVGAsset signSVG;

        public DPBaseLanguage Language
        {
            get { return language; }
        }

        public SVGAsset SignSVG
        {
            get { return signSVG; }
        }
    }

    [SerializeField]
    private SVGRenderer logoRenderer;
    [SerializeField]
    private DPBaseLanguage language = DPBaseLanguage.English;
    [SerializeField]
    private List<LocalizedSignData> signDataLookUp;

    private void Awake()
    {
        // The detected language overwrites the serialized field, so the inspector value only
        // matters for editor previews through OnValidate.
        language = DPBaseLanguageChecker.GetLanguage();
        ApplySign(language);
    }

    private void OnValidate()
    {
        ApplySign(language);
    }

    private void ApplySign(DPBaseLanguage language)
    {
        logoRenderer.vectorGraphics = GetSignData(language).SignSVG;
    }

    private LocalizedSignData GetSignData(DPBaseLanguage language)
    {
        // The first entry for the language wins. Otherwise it falls back to the English entry, and
        // yields null if neither is listed.
        var signData = signDataLookUp.Find(data => data.Language == language);
        if (signData == null)
        {
            signData = signDataLookUp.Find(data => data.Language == DPBaseLanguage.English);
        }
        return signData;
    }
}
