/*
 * One animal type's graphics: faces by expression, head, hair, arm, leg and body, plus whether it
 * is a child, its default hair type and the heights for glasses, hat and mouth. AnimalPartsManager
 * finds it by AnimalType, and AnimalVisual puts the parts on its renderers, the child flag into
 * the limb manager's scale and the offsets into its attach points' local Y.
 */
using System.Collections.Generic;
using UnityEngine;
using System;
using SVGImporter;

[CreateAssetMenu()]
public class AnimalSVGs : ScriptableObject
{
    [Serializable]
    public class AnimalFace
    {
        public AnimalFaceType type;

        public SVGAsset SVG;
    }

    [SerializeField] private AnimalType animalType;

    [SerializeField] private List<AnimalFace> face;

    [SerializeField]
    [Space( 10 )]
    private SVGAsset head;

    [SerializeField] private SVGAsset hair;

    [SerializeField] private SVGAsset arm;

    [SerializeField] private SVGAsset leg;

    [SerializeField] private SVGAsset body;
    
    [SerializeField] private bool isChild;

    [SerializeField] private AnimalHairType defaultHairType;

    /// <summary>
    /// Applied in play mode only, each as the new local Y of the matching attach point.
    /// </summary>
    [SerializeField] private float glassesOffset;
    [SerializeField] private float hatOffset;
    [SerializeField] private float mouthOffset;

    #region GETTERS

    public AnimalType AnimalType
    {
        get { return animalType; }
    }

    public AnimalHairType DefaultHairType
    {
        get { return defaultHairType; }
    }

    public SVGAsset GetFace( AnimalFaceType faceType )
    {
        // Takes the first face entry of the requested type.
        var matchedFace = face.Find( f => f.type == faceType );
        return matchedFace.SVG;
    }

    public SVGAsset GetBodyPart( AnimalPartType partType )
    {
        // Unlike a costume, this also supplies Head and Hair; any other part type returns null.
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
                part = head;
                break;
            case AnimalPartType.Hair:
                part = hair;
                break;
            case AnimalPartType.Leg:
                part = leg;
                break;
        }

        return part;
    }

    public bool IsChild
    {
        get { return isChild; }
    }
    
    public float GlassesOffset
    {
        get { return glassesOffset; }
    }
    
    public float HatOffset
    {
        get { return hatOffset; }
    }

    public float MouthOffset
    {
        get { return mouthOffset; }
    }

    #endregion
}
