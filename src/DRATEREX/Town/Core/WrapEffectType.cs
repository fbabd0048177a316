/*
 * None is the first value, so an unset field reads None.
 */
namespace DRATEREX.Town.Core
{
    public enum WrapEffectType
    {
        None,
        TakeAwayBox
    }
}
