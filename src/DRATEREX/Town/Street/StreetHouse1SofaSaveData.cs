namespace DRATEREX.Town.Street
{
    /// <summary>
    /// Whether the sofa is unfolded.
    /// </summary>
    public class StreetHouse1SofaSaveData : SaveData
    {
        public bool isOpen;

        public StreetHouse1SofaSaveData(SaveData baseData) : base(baseData)
        {
        }
    }
}
