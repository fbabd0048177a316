namespace DRATEREX.Town.Core
{
    /// <summary>
    /// Special effect carried by a mixed drink; None is a plain drink.
    /// </summary>
    public enum DrinkSpecialEffectType
    {
        None,
        Bubbles,
        Stars,
        Smoke
    }
}
