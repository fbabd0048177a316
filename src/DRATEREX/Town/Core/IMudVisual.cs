namespace DRATEREX.Town.Core
{
    /// <summary>
    /// An item that can get muddy; washing it calls CleanItemMud.
    /// </summary>
    public interface IMudVisual
    {
        void CleanItemMud();
    }
}
