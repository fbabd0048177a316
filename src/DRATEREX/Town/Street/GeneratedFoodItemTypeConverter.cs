/*
 * Turns each item a generator produces into a chosen food type and SVG variant by listening to its
 * OnItemGenerated event.
 */
using DRATEREX.Town.Core;
using UnityEngine;

namespace DRATEREX.Town.Street
{
    public class GeneratedFoodItemTypeConverter : MonoBehaviour, IInitializeable
    {
        [SerializeField]
        private ItemGenerator generator;
        [SerializeField]
        private FoodItemTypes type;
        [SerializeField]
        private int svgIndex;

        void IInitializeable.Initialize()
        {
            if (generator != null)
            {
                generator.OnItemGenerated += Convert;
            }
        }

        private void Convert(ItemDraggable item)
        {
            var food = item as ItemConsumable;
            food.SetFoodType(type);
            food.FoodSVGIndex = svgIndex;
            // Validation runs after both values are set, so the item can apply the new type and
            // variant together.
            food.OnValidate();
        }
    }
}
