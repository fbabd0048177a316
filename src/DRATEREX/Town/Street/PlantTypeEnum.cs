namespace DRATEREX.Town.Street
{
    /// <summary>
    /// The plant grown from a seed; its value also names the flower (FlowerTypeEnum) or the
    /// vegetable it gives. Values stay below 10, as plant ids pack them.
    /// </summary>
    public enum PlantTypeEnum
    {
        Plant01,
        Plant02,
        Plant03,
        Plant04
    }
}
