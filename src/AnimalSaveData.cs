public class AnimalSaveData : ItemSaveData
{
    public AnimalType animalType;
    public AnimalCostumeType costumeType;
    /// <summary>
    /// The animal's slot in the dock row; int.MaxValue when it was never docked.
    /// </summary>
    public int lastDockPosition = int.MaxValue;

    public AnimalSaveData(ItemSaveData baseData) : base(baseData)
    {
    }
}
