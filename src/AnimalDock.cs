/// <summary>
/// Saves and restores the local position of the animal holder area, and keeps the scroll view's two
/// content borders spread evenly around the row of docked animals. Initialize looks for the scroll
/// view on the same object when none is assigned. Saving first asks the holder to record each
/// animal's slot index.
/// </summary>
public class AnimalDock : SaveableObjectStatic
{
    public DPScrollView dpScrollView;

    [UnityEngine.SerializeField]
    private AnimalDockArea animalHolder;

    public void UpdateContentBorder(float contentLength)
    {
        if (dpScrollView == null)
            return;

        var pos = dpScrollView.contentBorder1.localPosition;
        // Borders go at minus and plus half the length, so four animals 2.5 wide give 10, with
        // borders at -5 and 5.
        dpScrollView.contentBorder1.localPosition = new UnityEngine.Vector3(-contentLength / 2f, pos.y, pos.z);
        pos = dpScrollView.contentBorder2.localPosition;
        dpScrollView.contentBorder2.localPosition = new UnityEngine.Vector3(contentLength / 2f, pos.y, pos.z);
    }

    public override void Initialize()
    {
        base.Initialize();
        
        if (dpScrollView == null)
        {
            dpScrollView = GetComponent<DPScrollView>();
        }

        if (dpScrollView != null)
        {
            dpScrollView.Initialize();
        }
    }

    public override HierarchyData GetHierarchyData()
    {
        return new HierarchyData(this, "0");
    }

    public override void ApplySaveData(SaveData data)
    {
        base.ApplySaveData(data);

        DockData dockData = data as DockData;

        if (dockData != null)
        {
            animalHolder.transform.localPosition = dockData.Position;
        }
    }

    public override SaveData GetSaveData()
    {
        animalHolder.SaveAnimalDockPosition();

        DockData data = new DockData(base.GetSaveData());
        data.Position = animalHolder.transform.localPosition;
        return data;
    }
}
