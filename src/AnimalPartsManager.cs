/*
 * A single shared asset that looks up animal graphics by type: body sets, costumes, glasses, hats
 * and hair. The static Instance loads it by asset name through ResourceManager on first use and
 * caches it, and the static helpers go through that instance. Each lookup is a linear scan or
 * index check over lists set in the inspector, and misses return null, or white for hair colours.
 */
using System.Collections.Generic;
using UnityEngine;
using SVGImporter;

[CreateAssetMenu( fileName = name, menuName = name )]
public class AnimalPartsManager : ScriptableObject
{
    private const string name = "AnimalPartManager";
    
    private static AnimalPartsManager instance;

    public static AnimalPartsManager Instance
    {
        get
        {
            // The cache is filled only by a non-null load, so a failed load is tried again on
            // every access.
            if (instance == null)
            {
                instance = ResourceManager.GetObject<AnimalPartsManager>( name );
            }

            return instance;
        }
    }

    [Header( "Bodies" )]
    [SerializeField] private AnimalSVGs[] animalSVGs;

    [Header( "Costumes" )]
    [SerializeField] private AnimalCostume[] costumes;
    
    [SerializeField]
    [Header("Decorations")]
    private AnimalDecorationList animalGlassesList;
    [SerializeField] private AnimalDecorationList animalHatList;
    
    #region BODY

    public static AnimalSVGs GetSVG( AnimalType animalType )
    {
        return Instance.GetAnimalSVGs( animalType );
    }

    public AnimalSVGs GetAnimalSVGs( AnimalType animalType )
    {
        // The first entry whose AnimalType matches wins, so later duplicates are never returned; a
        // miss logs an error and returns null.
        for (int i = 0; i < animalSVGs.Length; i++)
        {
            //Make sure enums are assigned matching elements
            if (animalSVGs[i].AnimalType == animalType)
            {
                return animalSVGs[i];
            }
        }

        Debug.LogError( "You didn't assign Animal SVG of type: " + animalType );

        return null;
    }

    #endregion

    #region COSTUME

    public static AnimalCostume GetCostume( AnimalCostumeType costumeType )
    {
        return Instance.GetAnimalCostume( costumeType );
    }

    public AnimalCostume GetAnimalCostume( AnimalCostumeType costumeType )
    {
        // Same first-match scan as for bodies, but a missing costume returns null without logging.
        for (int i = 0; i < costumes.Length; i++)
        {
            //Make sure enums are assigned matching elements
            if (costumes[i].CostumeType == costumeType)
            {
                return costumes[i];
            }
        }

        return null;
    }

    #endregion

    #region GLASSES

    public static List<SVGAsset> GetAllGlasses()
    {
        // Returns the list held by the decoration asset itself, so changes a caller makes to it
        // alter the asset's list.
        return Instance.animalGlassesList.Visuals;
    }

    public static SVGAsset GetGlasses(int index)
    {
        return Instance.GetAnimalGlasses(index);
    }

    public SVGAsset GetAnimalGlasses(int index)
    {
        // Indices outside 0 to Count-1 give null; with 3 glasses, index 3 or -1 returns null.
        if(index >= 0 && index < animalGlassesList.Visuals.Count)
        {
            return animalGlassesList.Visuals[index];
        }
        else
        {
            return null;
        }
    }

    #endregion

    #region HAT

    public static List<SVGAsset> GetAllHats()
    {
        return Instance.animalHatList.Visuals;
    }

    public static SVGAsset GetHat(int index)
    {
        return Instance.GetAnimalHat(index);
    }

    public SVGAsset GetAnimalHat(int index)
    {
        if (index >= 0 && index < animalHatList.Visuals.Count)
        {
            return animalHatList.Visuals[index];
        }
        else
        {
            return null;
        }
    }

    #endregion

    #region HAIR

    /// <summary>
    /// Pairs a colour type with the colour shown for it; GetHairColorData takes the first pair
    /// whose type matches.
    /// </summary>
    [System.Serializable]
    public struct AnimalHairColor
    {
        public AnimalHairColorType colorType;
        public Color color;
    }

    [Header("Hair")]
    [SerializeField] private List<AnimalHairData> hairs = new List<AnimalHairData>();
    [SerializeField] private List<AnimalHairColor> hairColors = new List<AnimalHairColor>();

    public static Color GetHairColor(AnimalHairColorType colorType)
    {
        return Instance.GetHairColorData(colorType);
    }

    /// <summary>
    /// Null for a hair type without data, such as None.
    /// </summary>
    public AnimalHairData GetHairData(AnimalHairType hairType)
    {
        return hairs.Find(h => h.hairType == hairType);
    }

    /// <summary>
    /// White when the colour is not listed.
    /// </summary>
    public Color GetHairColorData(AnimalHairColorType colorType)
    {
        int index = hairColors.FindIndex(c => c.colorType == colorType);
        return index >= 0 ? hairColors[index].color : Color.white;
    }

    #endregion
}
