/*
 * Builds and edits the tree of HierarchyData that records which saveable object sits in which
 * attach area of its parent. SaveHierarchy walks live objects depth first, collecting their
 * SaveData into a flat list and returning the tree. The other methods walk an existing tree to
 * gather its SaveData, find a node, replace one, drop duplicates or remove an item. The editing
 * methods rebuild each child dictionary from a copied key list, so a node returned by the
 * recursive call takes its old key's place.
 */
using System.Collections.Generic;
using UnityEngine;

public static class HierarchyHelper
{
    /// <summary>
    /// Shared between the recursive calls of RemoveDuplicateItemFromHierarchy and set once the
    /// first node with the searched id is seen, so every later match counts as a duplicate. Only a
    /// call with resetFoundItem true clears it.
    /// </summary>
    private static bool foundFirstItem;

    public static HierarchyData SaveHierarchy(SaveableObject root, ref List<SaveData> saveableData)
    {
        // Static objects add their data only when marked for saving and dynamic objects always;
        // any other SaveableObject adds none, yet every object still gets a node in the tree.
        if (root is SaveableObjectStatic)
        {
            SaveableObjectStatic staticObj = (SaveableObjectStatic)root;
            if (staticObj.MarkedForSaving())
                saveableData.Add(staticObj.GetSaveData());
        }
        else if (root is SaveableObjectDynamic)
        {
            SaveableObjectDynamic dynamicObj = (SaveableObjectDynamic)root;
            saveableData.Add(dynamicObj.GetSaveData());
        }

        HierarchyData hierarchy = root.GetHierarchyData();
        List<ActionAreaAttach> attachAreas = root.GetSaveableAreas();
        if (attachAreas != null)
        {
            // Each value is the attach area index. Example: area 0 holding two objects and area 1
            // holding one gives three entries with values 0, 0 and 1. Without areas, children
            // stays as GetHierarchyData left it.
            hierarchy.children = new Dictionary<HierarchyData, int>();
            for (int i = 0; i < attachAreas.Count; i++)
            {
                for (int j = 0; j < attachAreas[i].PossessedObjects.Count; j++)
                {
                    // The recursion fills the same list, so a parent's data comes before its
                    // descendants'.
                    HierarchyData childData = SaveHierarchy(attachAreas[i].PossessedObjects[j], ref saveableData);
                    hierarchy.children.Add(childData, i);
                }
            }
        }

        return hierarchy;
    }

    public static void GetSaveDataFromHierarchy(HierarchyData hierarchy, Dictionary<string, SaveData> dataCollection, ref Dictionary<string, SaveData> hierarchyData)
    {
        if (hierarchy == null || dataCollection == null || hierarchyData == null)
            return;

        SaveData saveData = null;
        // A node whose id has no entry in dataCollection adds nothing, but its children are still
        // visited.
        if (dataCollection.TryGetValue(hierarchy.dataId, out saveData))
        {
            if (!hierarchyData.ContainsKey(saveData.UniqueId))
                hierarchyData.Add(saveData.UniqueId, saveData);
            else if (!(saveData is AnimalSaveData))//can happen if object is dynamic item and isn't added yet to hierarchy
                hierarchyData[saveData.UniqueId] = saveData;
        }

        foreach (var item in hierarchy.children.Keys)
        {
            GetSaveDataFromHierarchy(item, dataCollection, ref hierarchyData);
        }
    }

    public static HierarchyData GetHierarchyFromId(HierarchyData rootHierarchy, string itemId)
    {
        if (rootHierarchy == null)
            return null;

        // The node is checked before its children, so the first match found depth first is
        // returned, and null means no match anywhere below.
        if (rootHierarchy.dataId == itemId)
            return rootHierarchy;

        foreach (HierarchyData childKey in rootHierarchy.children.Keys)
        {
            HierarchyData hierarchy = GetHierarchyFromId(childKey, itemId);
            if (hierarchy != null)
                return hierarchy;
        }

        return null;
    }

    public static HierarchyData UpdateItemFromHierarchy(HierarchyData hierarchy, string itemToUpdateID, HierarchyData newItemHierarchy)
    {
        if (hierarchy == null)
            return hierarchy;

        if (hierarchy.dataId == itemToUpdateID)
        {
            // Replaces the whole node, children included; the parent stores the returned node
            // through the re-add below.
            hierarchy = newItemHierarchy;
        }
        else
        {
            // Keys are copied because the dictionary changes inside the loop; each child is
            // removed and re-added under the same attach area, possibly as its replacement.
            List<HierarchyData> childrenList = new List<HierarchyData>(hierarchy.children.Keys);
            foreach (HierarchyData child in childrenList)
            {
                int attachAreaId = hierarchy.children[child];
                hierarchy.children.Remove(child);
                hierarchy.children.Add(UpdateItemFromHierarchy(child, itemToUpdateID, newItemHierarchy), attachAreaId);
            }
        }

        return hierarchy;
    }

    public static HierarchyData RemoveDuplicateItemFromHierarchy(HierarchyData hierarchy, string itemToRemoveID, bool resetFoundItem = true)
    {
        List<HierarchyData> duplicateChildren = new List<HierarchyData>();

        if (resetFoundItem)
            foundFirstItem = false;

        if (hierarchy != null && hierarchy.children != null)
        {
            foreach (HierarchyData child in hierarchy.children.Keys)
            {
                if (child.dataId == itemToRemoveID)
                {
                    if (foundFirstItem)
                        duplicateChildren.Add(child);
                    else
                        foundFirstItem = true;
                }
            }

            // Duplicates at this level are removed and the search stops here. Only a level without
            // duplicates is searched deeper, with foundFirstItem carried down, so a deeper match
            // counts as a duplicate of one kept above. Which node survives follows the
            // dictionary's key order.
            if (duplicateChildren.Count != 0)
            {
                foreach (HierarchyData duplicate in duplicateChildren)
                {
                    hierarchy.children.Remove(duplicate);
                    Debug.LogError("Deleting hierarchy of duplicate child with id " + itemToRemoveID + ", note that this should not happen but is done to prevent breaking the game in case of duplicate objects in savedata.");
                }
            }
            else
            {
                List<HierarchyData> childrenList = new List<HierarchyData>(hierarchy.children.Keys);
                foreach (HierarchyData child in childrenList)
                {
                    int attachAreaId = hierarchy.children[child];
                    hierarchy.children.Remove(child);
                    hierarchy.children.Add(RemoveDuplicateItemFromHierarchy(child, itemToRemoveID, false), attachAreaId);
                }
            }
        }

        return hierarchy;
    }

    public static HierarchyData RemoveItemFromHierarchy(HierarchyData hierarchy, string itemToRemoveID, ref Dictionary<string, SaveData> hierarchyItemData, bool removeChildren = false)
    {
        List<HierarchyData> childChildren = null;
        HierarchyData childToRemove = null;

        if (hierarchy != null && hierarchy.children != null)
        {
            // The break means only the first direct child with the id is taken; its child keys are
            // copied before it is removed.
            foreach (HierarchyData child in hierarchy.children.Keys)
            {
                if (child.dataId == itemToRemoveID)
                {
                    if (!removeChildren)
                        childChildren = new List<HierarchyData>(child.children.Keys);
                    childToRemove = child;
                    break;
                }
            }

            if (childToRemove != null)
            {
                hierarchy.children.Remove(childToRemove);
                hierarchyItemData.Remove(childToRemove.dataId);
                if (!removeChildren)
                {
                    // The kept children move up to this node, all under attach area 0 whatever
                    // area they had before.
                    foreach (HierarchyData child in childChildren)
                    {
                        hierarchy.children.Add(child, 0);
                    }
                }
                else
                {
                    RemoveChildItemData(childToRemove, ref hierarchyItemData);
                }
            }
            else
            {
                // No direct match at this level, so each child subtree is searched the same way
                // and its dictionary rebuilt as in UpdateItemFromHierarchy.
                List<HierarchyData> childrenList = new List<HierarchyData>(hierarchy.children.Keys);
                foreach (HierarchyData child in childrenList)
                {
                    int attachAreaId = hierarchy.children[child];
                    hierarchy.children.Remove(child);
                    hierarchy.children.Add(RemoveItemFromHierarchy(child, itemToRemoveID, ref hierarchyItemData, removeChildren), attachAreaId);
                }
            }
        }

        return hierarchy;
    }

    /// <summary>
    /// Drops the SaveData of this node and of every node below it; the tree itself is left
    /// unchanged.
    /// </summary>
    private static void RemoveChildItemData(HierarchyData hierarchy, ref Dictionary<string, SaveData> hierarchyItemData)
    {
        hierarchyItemData.Remove(hierarchy.dataId);

        foreach (HierarchyData child in hierarchy.children.Keys)
        {
            RemoveChildItemData(child, ref hierarchyItemData);
        }
    }
}
