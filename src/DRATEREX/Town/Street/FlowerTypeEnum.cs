namespace DRATEREX.Town.Street
{
    /// <summary>
    /// The flowers, with the values of the plants they grow from (PlantTypeEnum).
    /// </summary>
    public enum FlowerTypeEnum
    {
        Flower01,
        Flower02,
        Flower03,
        Flower04
    }
}
