using System.Collections.Generic;

/// <summary>
/// A node of the saved tree: the id of a saveable object (or of the scene or dock at the root) and
/// its children, each mapped to the index of the attach area that holds it.
/// </summary>
public class HierarchyData
{
    public string dataId;
    public Dictionary<HierarchyData, int> children;

    public HierarchyData()
    {
        children = new Dictionary<HierarchyData, int>();
    }

    /// <summary>
    /// A null id takes the object's own unique id.
    /// </summary>
    public HierarchyData(SaveableObject saveable, string id) : this()
    {
        dataId = id ?? saveable.UniqueDataID;
    }
}
