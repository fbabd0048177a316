namespace DRATEREX.Town.Street
{
    /// <summary>
    /// The blackboard tools, one value each: the eraser restores the board, each crayon paints in
    /// its colour.
    /// </summary>
    public enum BlackboardItemTypeEnum
    {
        Eraser,
        Crayon01,
        Crayon02,
        Crayon03,
        Crayon04
    }
}
