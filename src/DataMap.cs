using System.Collections.Generic;

/// <summary>
/// For each object of a default scene tree, the path from the scene root down to it: one node per
/// ancestor, with the index of the ancestor's attach area that holds the next step.
/// </summary>
public class DataMap
{
    public class DataMapNode
    {
        public string objectId;
        public int objectAreaId;

        public DataMapNode(string objectId, int objectAreaId)
        {
            this.objectId = objectId;
            this.objectAreaId = objectAreaId;
        }
    }

    private readonly Dictionary<string, List<DataMapNode>> paths = new Dictionary<string, List<DataMapNode>>();

    public void Add(string id, List<DataMapNode> path)
    {
        paths[id] = path;
    }

    /// <summary>
    /// Null when the id is not in the tree.
    /// </summary>
    public List<DataMapNode> Get(string id)
    {
        List<DataMapNode> path;
        return paths.TryGetValue(id, out path) ? path : null;
    }
}
