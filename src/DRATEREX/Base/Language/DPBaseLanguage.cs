/*
 * Device languages the DP modules support; DPBaseLanguageChecker parses SystemLanguage names into
 * these, so each name must match.
 */
namespace DRATEREX.Base.Language
{
    public enum DPBaseLanguage
    {
        English,
        ChineseSimplified,
        ChineseTraditional,
        Danish,
        Dutch,
        Finnish,
        French,
        German,
        Italian,
        Japanese,
        Korean,
        Norwegian,
        Portuguese,
        Russian,
        Spanish,
        Swedish,
        Turkish
    }
}
