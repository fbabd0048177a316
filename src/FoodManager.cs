/*
 * Holds food definitions as a ScriptableObject asset: per food type a list of SVG variants with
 * colors, plus a table of which two types combine into which result type. The asset is loaded by
 * name through ResourceManager on the first Instance access and cached in a static field, and
 * every static helper reads through Instance. Combination lookups ignore the order of the two
 * types, so asking for (A, B) also matches an entry stored as (B, A).
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using SVGImporter;

[CreateAssetMenu]
public class FoodManager : ScriptableObject
{
    #region Parameter
    [Serializable]
    public struct BaseFoodSVG
    {
        public FoodItemTypes foodType;
        public SVGAsset foodSVG;
    }

    /// <summary>
    /// One visual variant of a food type; ItemConsumable picks an entry by its index and takes both
    /// the SVG and the color from it.
    /// </summary>
    [Serializable]
    public struct BaseFoodSVGData
    {
        public int id;
        public SVGAsset foodSVG;
        public List<ItemRotationConfig> rotationConfig;
        public Color foodColor;
    }

    [Serializable]
    public struct CombinedFoodSVG
    {
        public FoodItemTypes foodType1;
        public FoodItemTypes foodType2;
        public SVGAsset foodSVG;
    }

    /// <summary>
    /// Rule that the two input types, in either order, produce resultType.
    /// </summary>
    [Serializable]
    public struct FoodCombinationData
    {
        public FoodItemTypes foodType1;
        public FoodItemTypes foodType2;
        public FoodItemTypes resultType;
    }

    [Serializable]
    public struct FoodItemData
    {
        public FoodItemTypes foodType;
        public List<BaseFoodSVGData> foodSVGs;
        public bool isCombination;
    }
    #endregion

    #region Serialized Fileds
    [SerializeField]
    List<FoodItemData> foodItemData = new List<FoodItemData>();

    [SerializeField]
    List<FoodCombinationData> foodCombinationData = new List<FoodCombinationData>();

    #endregion

    #region Properties
    private const string name = "FoodManager";
    private static FoodManager instance;
    /// <summary>
    /// Loaded lazily; if the load yields null, the next access tries again.
    /// </summary>
    public static FoodManager Instance
    {
        get
        {
            if(instance == null)
            {
                instance = ResourceManager.GetObject<FoodManager>(name);
            }
            return instance;
        }
    }

    public static List<FoodItemData> FoodItemDataList => Instance.foodItemData;
    public static List<FoodCombinationData> FoodCombinationDataList => Instance.foodCombinationData;

    #endregion
    public Color foodItemContainerBGColor;
    public Color foodItemContainerSelectedBGColor;
    public Color foodItemErrorBGColor;
    public Color foodItemErrorSelectedColor;
    public Color foodItemStatusTextColor;

    #region Public methods
    public static FoodItemData GetFoodItemData(FoodItemTypes foodType)
    {
        // List.Find returns a default struct when no entry matches, so foodSVGs is then null;
        // callers check that field.
        return Instance.foodItemData.Find(data => data.foodType == foodType);
    }

    public static bool IsFoodCombination(FoodItemTypes foodType1, FoodItemTypes foodType2)
    {
        var index = Instance.foodCombinationData.FindIndex(combination => (combination.foodType1 == foodType1 && combination.foodType2 == foodType2) || (combination.foodType1 == foodType2 && combination.foodType2 == foodType1));
        return index != -1;
    }

    public static SVGAsset GetCombinedFoodSVG(FoodItemTypes foodType1, FoodItemTypes foodType2)
    {
        var index = Instance.foodCombinationData.FindIndex(combination => (combination.foodType1 == foodType1 && combination.foodType2 == foodType2) || (combination.foodType1 == foodType2 && combination.foodType2 == foodType1));
        if(index != -1)
        {
            var comboType = Instance.foodCombinationData[index].resultType;
            // The result type is looked up as an ordinary food item, and its first SVG variant is
            // returned.
            return Instance.foodItemData.Find(data => data.foodType == comboType).foodSVGs[0].foodSVG;
        }

        return null;
    }

    #endregion
}
