using System;
using UnityEngine;

namespace DRATEREX.Base.Language.Services
{
    /// <summary>
    /// The device language as a DPBaseLanguage; a language the DP modules do not have gives English.
    /// </summary>
    public static class DPBaseLanguageChecker
    {
        public static DPBaseLanguage GetLanguage()
        {
            SystemLanguage systemLanguage = Application.systemLanguage;
            if (systemLanguage == SystemLanguage.Chinese)
            {
                return DPBaseLanguage.ChineseSimplified;
            }
            DPBaseLanguage language;
            return Enum.TryParse(systemLanguage.ToString(), out language) ? language : DPBaseLanguage.English;
        }
    }
}
