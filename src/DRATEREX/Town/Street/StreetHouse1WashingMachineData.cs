using System.Collections.Generic;

namespace DRATEREX.Town.Street
{
    /// <summary>
    /// The washing machine's door state and the drip time left of each washed item, by item id.
    /// </summary>
    public class StreetHouse1WashingMachineData : SaveData
    {
        public bool isOpen;
        public Dictionary<string, float> washedItemDic;

        public StreetHouse1WashingMachineData(SaveData baseData) : base(baseData)
        {
        }
    }
}
