namespace DRATEREX.Town.Street
{
    /// <summary>
    /// The blackboard tools: the eraser restores the board, a crayon paints in its colour.
    /// </summary>
    public enum BlackboardItemTypeEnum
    {
        Eraser,
        Crayon
    }
}
