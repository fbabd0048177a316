namespace DRATEREX.Town.Street
{
    /// <summary>
    /// State of a garden slot: empty, seeded, then the growth stages; Stage01 is the plant's first
    /// graphic (PlantGrowLogic).
    /// </summary>
    public enum PlantSlotStateEnum
    {
        Empty,
        Seeded,
        Stage01,
        Stage02,
        Stage03,
        Stage04
    }
}
