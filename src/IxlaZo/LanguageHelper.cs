/*
 * Maps the Unity-reported device language onto the overlay's own Language values through one
 * switch, with one case per language the overlay supports.
 */
using UnityEngine;

namespace IxlaZo
{
    /// <summary>
    /// The overlay's language: the device language when the overlay has it, English otherwise.
    /// </summary>
    public static class LanguageHelper
    {
        /// <summary>
        /// Reads Application.systemLanguage on every call and caches nothing, so the result follows
        /// the device setting at the time of the call.
        /// </summary>
        public static Language GetLanguage()
        {
            switch (Application.systemLanguage)
            {
                // Unity's generic Chinese value is treated as Simplified, so both Chinese and
                // ChineseSimplified give ChineseSimplified, while only ChineseTraditional gives
                // Traditional.
                case SystemLanguage.Chinese:
                case SystemLanguage.ChineseSimplified:
                    return Language.ChineseSimplified;
                case SystemLanguage.ChineseTraditional:
                    return Language.ChineseTraditional;
                case SystemLanguage.Danish:
                    return Language.Danish;
                case SystemLanguage.Dutch:
                    return Language.Dutch;
                case SystemLanguage.Finnish:
                    return Language.Finnish;
                case SystemLanguage.French:
                    return Language.French;
                case SystemLanguage.German:
                    return Language.German;
                case SystemLanguage.Indonesian:
                    return Language.Indonesian;
                case SystemLanguage.Italian:
                    return Language.Italian;
                case SystemLanguage.Japanese:
                    return Language.Japanese;
                case SystemLanguage.Korean:
                    return Language.Korean;
                case SystemLanguage.Portuguese:
                    return Language.Portuguese;
                case SystemLanguage.Russian:
                    return Language.Russian;
                case SystemLanguage.Spanish:
                    return Language.Spanish;
                case SystemLanguage.Swedish:
                    return Language.Swedish;
                case SystemLanguage.Turkish:
                    return Language.Turkish;
                // Every other system language, including Unknown and any language with no case
                // above, falls back to English.
                default:
                    return Language.English;
            }
        }
    }
}
