namespace DRATEREX.Town.Street
{
    /// <summary>
    /// Kinds of seed, in the order of the seed graphics.
    /// </summary>
    public enum PlantSeedTypeEnum
    {
        FlowerSeed,
        VeggieSeed
    }
}
