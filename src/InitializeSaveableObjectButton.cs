/*
 * Adds an inspector button that runs Initialize on the assigned SaveableObject.
 */
using EasyEditor;
using UnityEngine;

public class InitializeSaveableObjectButton : MonoBehaviour
{
    #region VARIABLES
    [SerializeField]
    private SaveableObject objectToInitialize;
    #endregion

    #region METHODS
    [Inspector]
    public void Initialize()
    {
        objectToInitialize.Initialize();
    }
    #endregion
}
