/*
 * Food item with a type and a chosen SVG variant index whose picture and colliders follow
 * FoodManager data. Initialize finds the first owned ActionAreaCombineFood and subscribes to its
 * OnItemCombined event; each combine, unless forced, plays an effect and sound, and then redraws.
 * Drawing shows the combined SVG for this type and the held item's type while the combine slot is
 * taken, otherwise the indexed variant, and resizes colliders to it. Consuming releases held
 * draggable items and reports them and itself to LocalSceneManager as orphans.
 */
using System.Collections.Generic;
using UnityEngine;
using SVGImporter;
using PuzzleGame.Data;
using KitchenLogic;
using KitchenData;

public class ItemConsumable : ItemDraggable
{
    #region Serialized Fields
    [SerializeField]
    FoodItemTypes foodType;

    [SerializeField, HideInInspector]
    int foodSVGIndex;

    [SerializeField]
    SVGRenderer visual;
    #endregion

    #region Fields
    ActionAreaCombineFood combinationHolder;
    #endregion

    #region Properties
    public FoodItemTypes FoodType => foodType;

    public int FoodSVGIndex { get => foodSVGIndex; set => foodSVGIndex = value; }
    public Color FoodColor { get; private set; }
    #endregion

    #region Public methods
    /// <summary>
    /// Unity calls this when inspector values change, so the picture updates in the editor too.
    /// </summary>
    public void OnValidate()
    {
        UpdateVisual();
    }
    public override void Initialize()
    {
        base.Initialize();
        TryListenToCombineAction();


    }

    public void SetFoodType(FoodItemTypes type)
    {
        foodType = type;
    }
    #endregion

    #region Private methods
    void TryListenToCombineAction()
    {
        foreach(ActionArea area in ownedAreas)
        {
            if(area is ActionAreaCombineFood)
            {
                combinationHolder = (ActionAreaCombineFood)area;
                break;
            }
        }

        if(combinationHolder != null)
        {
            // Removing before adding keeps one subscription when Initialize runs again.
            combinationHolder.OnItemCombined -= OnItemAdded;
            combinationHolder.OnItemCombined += OnItemAdded;
        }
        else
        {
            Debug.Log("This food item does not possess a ActionAreaCombineFood. Please add this if this item is able to be combined with other food.");
        }
    }

    public void Consume()
    {
        OnConsumed();
    }

    void OnConsumed()
    {
        List<ActionAreaAttach> saveableAreas = GetSaveableAreas();
        foreach (ActionAreaAttach area in saveableAreas)
        {
            foreach (SaveableObject possessedItem in area.PossessedObjects)
            {
                if (possessedItem is ItemDraggable)
                {
                    ItemDraggable itemDraggable = (ItemDraggable)possessedItem;
                    // Each held item is interrupted in its area before being reported as orphaned.
                    area.InterruptAction(itemDraggable);
                    LocalSceneManager.Instance.NotifyOrphanItem(itemDraggable);
                }
            }
             
        }

        LocalSceneManager.Instance.NotifyOrphanItem(this);
    }

    void OnItemAdded(ItemConsumable item, bool forced = false)
    {
        // A forced combine skips the effect and sound but still redraws.
        if(!forced)
        {
            Debug.Log("Added " + item.foodType + " to " + foodType);
            (EffectManager as ItemFoodVisualEffects).ShowCombineEffect();
            ItemSoundManager.Instance.PlayCustomItemSound("CreateFood", transform);
        }
        UpdateVisual();
        
    }
    void UpdateVisual()
    {
        SVGAsset foodSVG = null;
        if(combinationHolder != null && combinationHolder.IsSlotTaken())
        {
            // The first possessed object is taken as the combined partner and cast to
            // ItemConsumable.
            ItemConsumable combinedItem = (ItemConsumable)combinationHolder.PossessedObjects[0];
            foodSVG = FoodManager.GetCombinedFoodSVG(foodType, combinedItem.foodType);
        }
        else
        {
            FoodManager.FoodItemData foodItemData = FoodManager.GetFoodItemData(foodType);

            // An unknown type yields a default struct with a null list, leaving picture and color
            // unchanged.
            if (foodItemData.foodSVGs != null)
            {
                // FoodColor is set only here, so a combined picture keeps the previous color.
                FoodColor = foodItemData.foodSVGs[foodSVGIndex].foodColor;
                foodSVG = foodItemData.foodSVGs[foodSVGIndex].foodSVG;
            }
        }


        if (foodSVG != null)
        {

            visual.vectorGraphics = foodSVG;
            UpdateColliders(foodSVG.bounds.size);
        }
    }

    protected virtual void UpdateColliders(Vector2 svgSize)
    {
        for (int i = 0; i < ownedAreas.Count; i++)
        {
            BoxCollider2D collider = ownedAreas[i].GetComponent<BoxCollider2D>();
            if (collider != null)
            {
                collider.size = svgSize;
                // Offset by half the height so the box spans from the pivot upward: bounds (2, 3)
                // give size (2, 3), offset (0, 1.5), covering y 0 to 3.
                collider.offset = new Vector2(0, svgSize.y / 2f);
            }
        }

        BoxCollider2D myCollider = GetComponent<BoxCollider2D>();
        if (myCollider != null)
        {
            myCollider.size = svgSize;
            myCollider.offset = new Vector2(0, svgSize.y / 2f);
        }
    }

    public override void ApplySaveData(SaveData data)
    {
        base.ApplySaveData(data);

        ConsumeableSaveData consumableData = (ConsumeableSaveData)data;
        foodType = consumableData.foodType;
        foodSVGIndex = consumableData.foodSVGIndex;
        // Redraw after load because the type and index may have changed.
        UpdateVisual();
    }

    public override SaveData GetSaveData()
    {
        ConsumeableSaveData data = new ConsumeableSaveData((ItemSaveData)base.GetSaveData());
        data.foodType = foodType;
        data.foodSVGIndex = foodSVGIndex;
        return data;
    }
    #endregion
}
