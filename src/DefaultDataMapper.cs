using System.Collections.Generic;

/// <summary>
/// Turns a scene's default tree into a DataMap, so an object can be put back where the defaults
/// place it.
/// </summary>
public static class DefaultDataMapper
{
    /// <summary>
    /// A null tree gives an empty map.
    /// </summary>
    public static DataMap GetDataMapFromHierarchy(HierarchyData hierarchy)
    {
        DataMap map = new DataMap();
        if (hierarchy != null)
        {
            AddChildren(map, hierarchy, new List<DataMap.DataMapNode>());
        }
        return map;
    }

    private static void AddChildren(DataMap map, HierarchyData node, List<DataMap.DataMapNode> pathToNode)
    {
        foreach (KeyValuePair<HierarchyData, int> child in node.children)
        {
            List<DataMap.DataMapNode> path = new List<DataMap.DataMapNode>(pathToNode);
            path.Add(new DataMap.DataMapNode(node.dataId, child.Value));
            map.Add(child.Key.dataId, path);
            if (child.Key.children != null)
            {
                AddChildren(map, child.Key, path);
            }
        }
    }
}
