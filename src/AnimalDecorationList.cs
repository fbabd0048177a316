/*
 * An asset holding a list of decoration graphics; AnimalPartsManager keeps one for glasses and one
 * for hats.
 */
using System.Collections.Generic;
using UnityEngine;
using SVGImporter;

[CreateAssetMenu()]
public class AnimalDecorationList : ScriptableObject
{
    [SerializeField] private List<SVGAsset> visuals;

    #region GETTERS
    public List<SVGAsset> Visuals
    {
        get { return visuals; }
    }

    #endregion
}
