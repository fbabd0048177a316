using System;

namespace DRATEREX.Town.Street
{
    /// <summary>
    /// The garden's slots, in slot order: whether each holds a seed, its plant id and its state.
    /// </summary>
    public class PlantSaveData : SaveData
    {
        /// <summary>
        /// The most slots a garden has; haveSeeds is made this long.
        /// </summary>
        public const int MaxSlotCount = 16;

        [Serializable]
        public struct PlantSlotData
        {
            public bool hasSeed;
            public int plantId;
            public int plantState;
        }

        public PlantSlotData[] haveSeeds = new PlantSlotData[MaxSlotCount];

        public PlantSaveData(SaveData baseData) : base(baseData)
        {
        }
    }
}
