using System;
using System.Collections.Generic;
using SVGImporter;

/// <summary>
/// A hair style: its front and back graphics, its default colour and the height of the front hair
/// on each animal's head.
/// </summary>
[Serializable]
public class AnimalHairData
{
    [Serializable]
    public struct AnimalHairHeight
    {
        public AnimalType animalType;
        public float height;
    }

    public AnimalHairType hairType;
    public SVGAsset FrontHairSVG;
    public SVGAsset BackHairSVG;
    public AnimalHairColorType DefaultColor;
    public List<AnimalHairHeight> frontHairHeights = new List<AnimalHairHeight>();

    /// <summary>
    /// 0 when the animal has no height listed.
    /// </summary>
    public float GetFrontHairHeight(AnimalType animalType)
    {
        AnimalHairHeight found = frontHairHeights.Find(h => h.animalType == animalType);
        return found.animalType == animalType ? found.height : 0f;
    }
}
