namespace DRATEREX.Town.Core
{
    /// <summary>
    /// State of an area or an object. An active area takes items and its items can be touched; an
    /// inactive one takes none and its items stay visible but untouchable. Hidden keeps taking
    /// items but hides those it holds; InActiveAndHiding does both.
    /// </summary>
    public enum ObjectState
    {
        Active,
        InActive,
        Hidden,
        InActiveAndHiding,
        ENABLE = Active,
        DISABLE = InActive
    }
}
