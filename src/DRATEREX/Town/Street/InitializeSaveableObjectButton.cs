/*
 * Exposes a method, marked with the EasyEditor Inspector attribute, that initializes the
 * referenced saveable object.
 */
using UnityEngine;
using EasyEditor;
using DRATEREX.Town.Core;

namespace DRATEREX.Town.Street
{
    public class InitializeSaveableObjectButton : MonoBehaviour
    {
        [SerializeField] private SaveableObject objectToInitialize;

        [Inspector]
        public void Initialize()
        {
            objectToInitialize.Initialize();
        }
    }
}
