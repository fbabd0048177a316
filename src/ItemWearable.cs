/*
 * Keeps the costume type of a draggable item, stores it in the save data, and redraws the folded
 * costume graphic whenever the type is set by Initialize, by SetCostumeType or by loaded data.
 */
using SVGImporter;
using UnityEngine;

/// <summary>
/// A costume lying around folded; worn by an animal it swaps with the animal's old costume.
/// </summary>
public class ItemWearable : ItemDraggable
{
    [SerializeField]
    private SVGRenderer costumeSVG;

    [SerializeField]
    private AnimalCostumeType costumeType;

    public AnimalCostumeType CostumeType
    {
        get { return costumeType; }
    }

    public override void Initialize()
    {
        base.Initialize();
        UpdateVisual();
    }

    public void SetCostumeType(AnimalCostumeType costumeType)
    {
        this.costumeType = costumeType;
        UpdateVisual();
    }

    public override void ApplySaveData(SaveData data)
    {
        base.ApplySaveData(data);
        // Data that is not wearable data leaves the current costume type as it is.
        WearableSaveData wearableData = data as WearableSaveData;
        if (wearableData != null)
        {
            costumeType = wearableData.costumeType;
        }
        // Redraws even when no costume was loaded, so the graphic matches the type already held.
        UpdateVisual();
    }

    public override SaveData GetSaveData()
    {
        WearableSaveData data = new WearableSaveData((ItemSaveData)base.GetSaveData());
        data.costumeType = costumeType;
        return data;
    }

    /// <summary>
    /// An unknown costume keeps the current graphic.
    /// </summary>
    private void UpdateVisual()
    {
        // A missing renderer also leaves the graphic unchanged.
        AnimalCostume costume = AnimalPartsManager.GetCostume(costumeType);
        if (costume != null && costumeSVG != null)
        {
            costumeSVG.vectorGraphics = costume.GetFoldedSVG();
        }
    }
}
