namespace DRATEREX.Town.Street
{
    /// <summary>
    /// The puzzles a picture card draws on the blackboard: a sum, a word with a missing letter or
    /// a shape.
    /// </summary>
    public enum PictureItemTypeEnum
    {
        NumberMath,
        WordMath,
        ShapeMath
    }
}
