/*
 * Shows this object only while an animal is being dragged, by following Animal's drag toggle
 * event.
 */
using UnityEngine;
using DRATEREX.Town.Core;

namespace DRATEREX.Town.Street
{
    public class GeneralNavigationArrow : MonoBehaviour, IInitializeable
    {
        public void Initialize()
        {
            if (Application.isPlaying)
            {
                // Removing first prevents duplicate handlers when Initialize runs again. The
                // handler stays attached while the object is inactive, so the object can reappear.
                Animal.OnAnimalDragToggled -= OnAnimalDragToggled;
                Animal.OnAnimalDragToggled += OnAnimalDragToggled;
            }
        }

        // Detach OnAnimalDragToggled event
        private void OnDestroy()
        {
            Animal.OnAnimalDragToggled -= OnAnimalDragToggled;
        }

        private void OnAnimalDragToggled(bool isDraggingAnimal)
        {
            gameObject.SetActive(isDraggingAnimal);
        }
    }
}
