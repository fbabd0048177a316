/*
 * A costume asset: clothing graphics for an animal's body, arms and legs, keyed by costumeType,
 * plus folded and unfolded graphics and a hanger height. AnimalPartsManager finds costumes by that
 * type, and AnimalVisual dresses its cloth renderers from GetBodyPart.
 */
using UnityEngine;
using SVGImporter;

[CreateAssetMenu()]
public class AnimalCostume : ScriptableObject
{
    [SerializeField] private AnimalCostumeType costumeType;

    [SerializeField] private SVGAsset body;

    [SerializeField] private SVGAsset leg;

    [SerializeField] private SVGAsset arm;

    [SerializeField] private SVGAsset folded;

    [SerializeField] private SVGAsset unfolded;

    [SerializeField] private float hangerHeight;

    #region GETTERS

    public AnimalCostumeType CostumeType
    {
        get { return costumeType; }
    }
    
    /// <summary>
    /// Head logs an error and returns null; Hair and any other part type fall through and return
    /// null without logging.
    /// </summary>
    public SVGAsset GetBodyPart(AnimalPartType partType)
    {
        SVGAsset part = null;

        switch (partType)
        {
            case AnimalPartType.Body:
                part = body;
                break;
            case AnimalPartType.Arm:
                part = arm;
                break;
            case AnimalPartType.Head:
                Debug.LogError( "Head is not a part of costume!" );
                break;
            case AnimalPartType.Leg:
                part = leg;
                break;
        }

        return part;
    }

    public SVGAsset GetFoldedSVG()
    {
        return folded;
    }

    public SVGAsset GetUnfoldedSVG()
    {
        return unfolded;
    }
    
    public float GetHangerHeight()
    {
        return hangerHeight;
    }

    #endregion
}
