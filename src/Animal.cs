using System;
using UnityEngine;

/// <summary>
/// Game item animal class with all animations and related functionalities.
/// </summary>
public class Animal : ItemDraggable
{
    public static Action<bool> OnAnimalDragToggled;

    /// <summary>
    /// Shared by all animals, so the event reports whether any animal is being dragged, not just
    /// this one.
    /// </summary>
    private static int draggedAnimalCount = 0;

    private AnimalVisual visual;
    private AnimalLimpManager limpManager;

    private float heightBottom;
    private float heightHead;
    /// <summary>
    /// int.MaxValue stands for no dock position; a drag start sets it back to this.
    /// </summary>
    private int lastDockPosition = int.MaxValue;

    /// <summary>
    /// How far below the animal the items it lets go of land; a seat that lifts it lowers this.
    /// </summary>
    private const float DefaultFallOnFloorPositionY = -0.1f;
    private float fallOnFloorPositionY = DefaultFallOnFloorPositionY;

    #region Methods

    #region Getters

    public AnimalVisual AnimalVisual { get { return visual; } }
    public AnimalLimpManager AnimalLimpManager { get { return limpManager; } }
    public float HeightBottom { get { return heightBottom; } }
    public float HeightHead { get { return heightHead; } }
    public int LastDockPosition { get { return lastDockPosition; } set{ lastDockPosition = value; } }
    public float FallOnFloorPositionY { get { return fallOnFloorPositionY; } }
    public ActionAreaAnimalHandSlot LeftHandArea { get { return GetHandArea(AnimalHandSide.Left); } }
    public ActionAreaAnimalHandSlot RightHandArea { get { return GetHandArea(AnimalHandSide.Right); } }

    #endregion

    public override void Initialize()
    {
        // Look for animal visual script and initialize it
        visual = GetComponent<AnimalVisual>();
        visual.Initialize();

        // The input collider is read after the base setup, from the first raycast receiver, so
        // that list must not be empty.
        base.Initialize();

        // Set correct reference of input Collider2D
        inputCollider = drag.Settings.raycastReceivers[0].GetComponent<Collider2D>();

        // Look for animal limp manager script and initialize it
        limpManager = GetComponent<AnimalLimpManager>();
        limpManager.Initialize();
    }

    /// <summary>
    /// Basically a hard reset for this animal.
    /// </summary>
    public override void Reset()
    {
        base.Reset();

        // Reset may run before Initialize has set the limp manager.
        if (limpManager != null)
            limpManager.Reset();
    }

    /// <summary>
    /// Calculates the correct sorting order for this animal.
    /// </summary>
    /// <returns>The calculated sorting order shift.</returns>
    private int CalculateSortingOrderShift()
    {
        // Each animal type gets its own step of 20 in sorting order, e.g. a type value of 3 gives
        // a shift of 60.
        var shift = (int)visual.GetAnimalType() * 20;
        return shift;
    }

    /// <summary>
    /// Override of the 'ApplySaveData' method.
    /// This additionally applies the animal data to the animal.
    /// </summary>
    /// <param name="data">Save data to apply.</param>
    public override void ApplySaveData(SaveData data)
    {
        base.ApplySaveData(data);

        // Retrieve animal save data, parse the values into the animal
        var animalData = (AnimalSaveData)data;
        visual.SetAnimalType(animalData.animalType);
        visual.SetCostumeType(animalData.costumeType);
        sortedRendererController.SetSortingOrderShift(CalculateSortingOrderShift());

        // Measured after the type and costume are applied, as 2D distances from the animal's own
        // position.
        heightBottom = Vector2.Distance(limpManager.TorsoTransform.position, transform.position);
        heightHead = Vector2.Distance(limpManager.HeadTransform.position, transform.position);

        lastDockPosition = animalData.lastDockPosition;
    }

    /// <summary>
    /// Override of the 'GetSaveData' method.
    /// This additionally returns the animal save data.
    /// </summary>
    /// <returns>The save data of the animal.</returns>
    public override SaveData GetSaveData()
    {
        // Get base save data
        var saveData = new AnimalSaveData((ItemSaveData)base.GetSaveData());

        // Get specific animal save data
        saveData.animalType = visual.GetAnimalType();
        saveData.costumeType = visual.GetAnimalCostumeType();
        saveData.lastDockPosition = lastDockPosition;

        return saveData;
    }

    /// <summary>
    /// Override of the 'OnItemAttachedToOwnedArea' method.
    /// This also changes the animal face.
    /// </summary>
    /// <param name="area">Area in which the item triggered.</param>
    /// <param name="item">Item that triggered.</param>
    protected override void OnItemAttachedToOwnedArea(global::ActionAreaAttach area, ItemDraggable item)
    {
        base.OnItemAttachedToOwnedArea(area, item);

        // If the animal is sleeping, the item attaching won't make him stop sleeping
        // If the animal isn't sleeping and something is attached to him then the animal will be happy
        if (!visual.GetAnimalFaceType().Equals(AnimalFaceType.Sleeping))
        {
            visual.SetFace(AnimalFaceType.Happy, 1f);
        }
    }

    /// <summary>
    /// Gets triggered every time another item triggered an owned action area of this animal.
    /// </summary>
    /// <param name="area">Area in which the item triggered.</param>
    public override void OnItemTriggeredArea(ActionArea area)
    {
        base.OnItemTriggeredArea(area);

        limpManager.SetPose(area.AnimalPose);

        if(area.AnimalPose == AnimalLimpManager.AnimalPose.Sleep)
        {
            limpManager.RotateToSleep(area.SleepDirection);
            visual.SetFace(AnimalFaceType.Sleeping, 0f);
            // While sleeping, the owned areas are off so nothing can attach; a drag start turns
            // them on again.
            ToggleAttachAreas(false);
        }
    }

    public void SetFallOnFloorPositionY(float positionY)
    {
        fallOnFloorPositionY = positionY;
    }

    public void ResetFallOnFloorPosition()
    {
        fallOnFloorPositionY = DefaultFallOnFloorPositionY;
    }

    /// <summary>
    /// The owned hand slot of that side, or null.
    /// </summary>
    private ActionAreaAnimalHandSlot GetHandArea(AnimalHandSide handSide)
    {
        foreach (var area in ownedAreas)
        {
            var handSlot = area as ActionAreaAnimalHandSlot;
            if (handSlot != null && handSlot.HandSide == handSide)
            {
                return handSlot;
            }
        }
        return null;
    }

    /// <summary>
    /// Enables or disables all action areas owned by this animal.
    /// </summary>
    /// <param name="enabled">If true enables owned areas, otherwise disables.</param>
    private void ToggleAttachAreas(bool enabled)
    {
        foreach (var area in ownedAreas)
            area.ToggleArea(enabled);
    }

#pragma warning disable 0429

    /// <summary>
    /// Override of the 'HandleOnDragStartSpecificActions' method.
    /// This resets the pose of the animal during a drag and enables all action areas again.
    /// </summary>
    protected override void HandleOnDragStartSpecificActions()
    {
        base.HandleOnDragStartSpecificActions();

        ToggleAttachAreas(true);
        limpManager.SetPose(AnimalLimpManager.AnimalPose.Normal);
        limpManager.RotateToNormal();
        visual.SetFace(AnimalFaceType.Happy, 1f);
        lastDockPosition = int.MaxValue;

        // Every drag start reports true, even when another animal is already being dragged.
        draggedAnimalCount++;
        if (OnAnimalDragToggled != null)
            OnAnimalDragToggled((draggedAnimalCount > 0));
    }

    /// <summary>
    /// Override of the 'HandleOnDragEndSpecificActions' method.
    /// </summary>
    protected override void HandleOnDragEndSpecificActions()
    {
        base.HandleOnDragEndSpecificActions();

        draggedAnimalCount--;
        // Clamps at zero so that an end without a matching start cannot leave the count negative
        // and block later reports.
        draggedAnimalCount = draggedAnimalCount >= 0 ? draggedAnimalCount : 0;

        if (OnAnimalDragToggled != null)
            OnAnimalDragToggled((draggedAnimalCount > 0));
    }

#pragma warning restore 0429

    #endregion
}
