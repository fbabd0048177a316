/*
 * Holds the floors in list order, and that order defines "next" and "previous". It finds adjacent
 * floors, maps world points onto the closest floor, and converts between floors and their list
 * indices for saving.
 */
using System.Collections.Generic;
using UnityEngine;

public class CameraFloorLevelContainer : MonoBehaviour
{
    [SerializeField]
    private List<CameraFloorLevel> floorLevels;

    private bool isWorldPositionInVerticalFloorBounds;
    private CameraFloorLevel closestFloorLevel;
    private Vector2 floorportPoint = Vector2.zero;
    private float currentDistanceToFloor = float.MaxValue;
    private float smallestDistanceToFloor = float.MaxValue;

    public void Initialize()
    {
        for (int i = 0; i < floorLevels.Count; i++)
        {
            floorLevels[i].ToggleEdgeLinkers(false);
        }
    }

    /// <summary>
    /// The neighbour index is clamped to the list. With 3 floors and current index 2, asking for
    /// next gives index 2 again, returns false, and outputs the current floor. A floor not in the
    /// list has index -1, so both directions clamp to index 0 and return true.
    /// </summary>
    public bool GetFloorLevelNeighbour(out CameraFloorLevel floorLevelNeighbour, CameraFloorLevel currentFloorLevel, bool isNext)
    {
        int currentFloorLevelIndex = floorLevels.IndexOf(currentFloorLevel);
        int neighbourFloorLevelIndex = isNext ? currentFloorLevelIndex + 1 : currentFloorLevelIndex - 1;
        neighbourFloorLevelIndex = Mathf.Clamp(neighbourFloorLevelIndex, 0, floorLevels.Count - 1);

        floorLevelNeighbour = floorLevels[neighbourFloorLevelIndex];

        return currentFloorLevelIndex != neighbourFloorLevelIndex;
    }

    /// <summary>
    /// The first floor in list order whose vertical span holds the point wins. Otherwise the floor
    /// with the smallest squared distance is used, with ties going to the earlier floor. That
    /// floor's mapping is returned even for an outside point.
    /// </summary>
    public Vector2 WorldToClosestFloorportPoint(Vector2 worldPosition)
    {
        floorportPoint = Vector2.zero;

        currentDistanceToFloor = float.MaxValue;
        smallestDistanceToFloor = float.MaxValue;
       closestFloorLevel = null;

        for (int i = 0; i < floorLevels.Count; i++)
        {
            isWorldPositionInVerticalFloorBounds = floorLevels[i].IsWorldPositionInVerticalFloorBounds(worldPosition, out currentDistanceToFloor);
            if (isWorldPositionInVerticalFloorBounds)
            {
                closestFloorLevel = floorLevels[i];
                break;
            }
            else if (smallestDistanceToFloor > currentDistanceToFloor)
            {
                smallestDistanceToFloor = currentDistanceToFloor;
                closestFloorLevel = floorLevels[i];
            }
        }

        // Holds the last loop result, so it is true only if the loop broke on a containing floor.
        if (!isWorldPositionInVerticalFloorBounds)
        {
            Debug.LogWarning("Position " + worldPosition + " is out of bounds of any existing floor level. Calculating floorportPoint for the closest floor level " + closestFloorLevel.name + ".");
        }

        return closestFloorLevel.WorldToFloorportPoint(worldPosition);
    }

    /// <summary>
    /// Returns 0 when the floor is not found, the same index as the first floor.
    /// </summary>
    public int GetFloorIndex(CameraFloorLevel floor)
    {
        int floorIndex = 0;
        for (int i = 0; i < floorLevels.Count; i++)
        {
            if (floorLevels[i]==floor)
            {
                floorIndex = i;
                break;
            }
        }
        return floorIndex;
    }

    /// <summary>
    /// An out-of-range index outputs null and returns false.
    /// </summary>
    public bool TryGetFloor(int index, out CameraFloorLevel floor)
    {
        floor = null;
        if (index >= 0 && index < floorLevels.Count)
        {
            floor = floorLevels[index];
        }
        return floor != null;
    }
}
