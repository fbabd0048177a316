/// <summary>
/// Constants for the sorting scheme: sorting layer names and the range prefix, the range count,
/// order limits, 23 levels spaced 1400 apart as used by SortedRendererData, and a per-character
/// order distance.
/// </summary>
public class SortedRendererStaticValues
{
    public const string SortingLayerBackground = "Background";
    public const string SortingLayerRangePrefix = "Range_";
    public const string SortingLayerDock = "Dock";
    public const string SortingLayerFrontPlan = "FrontPlan";
    public const string SortingLayerUI = "UI";

    public const int SortingLayerRangeCount = 89;

    public const int SortingOrderLevelScreenMax = 2048;
    public const int SortingOrderMax = 32767;
    public const int SortingOrderLevelCount = 23;
    public const int SortingOrderDistancePerLevel = 1400;
        
    public const int SortingOrderDistancePerCharacter = 20;
}
