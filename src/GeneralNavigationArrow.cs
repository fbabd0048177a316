/*
 * Shows this arrow only while an animal is being dragged, by following the static
 * Animal.OnAnimalDragToggled event in play mode.
 */
using UnityEngine;

public class GeneralNavigationArrow : MonoBehaviour, IInitializeable
{
    #region Implementation of IInitializeable

    /// <inheritdoc />
    public void Initialize()
    {
        if (Application.isPlaying)
        {
            // Removing before adding keeps a repeated Initialize from subscribing twice.
            Animal.OnAnimalDragToggled -= OnAnimalDragToggled;
            Animal.OnAnimalDragToggled += OnAnimalDragToggled;
        }
    }

    #endregion

    private void OnDestroy()
    {
        Animal.OnAnimalDragToggled -= OnAnimalDragToggled;
    }

    private void OnAnimalDragToggled(bool isDraggingAnimal)
    {
        gameObject.SetActive(isDraggingAnimal);
    }
}
