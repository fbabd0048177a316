/*
 * Subscribes to the generator's item event during initialization and sets the food type and SVG
 * index on each generated item, then refreshes the item through OnValidate.
 */
using System;
using UnityEngine;

public class GeneratedFoodItemTypeConverter : MonoBehaviour, IInitializeable {

	[SerializeField]
	private ItemGenerator generator;
	[SerializeField]
	private FoodItemTypes type;
	[SerializeField]
	private int svgIndex;

	void IInitializeable.Initialize() {
		if (generator != null) {
			generator.OnItemGenerated += Convert;
		}
	}

	private void Convert (ItemDraggable item) {
		ItemConsumable foodItem = item as ItemConsumable;
		foodItem.SetFoodType(type);
		foodItem.FoodSVGIndex = svgIndex;
		foodItem.OnValidate();
	}
}
