/*
 * Base for components that hand out items from a pool area. DoGenerate takes the first object the
 * area holds, calls InterruptAction on it, parents it at the generate position, activates and
 * initializes it, sorts it relative to a reference object, and raises OnItemGenerated. Subclasses
 * choose when to generate through DoInitialize and their own triggers, and ToggleEnableGenerato
 * can switch generation off.
 */
using ZenvoRix;
using System;
using UnityEngine;
using System.Collections.Generic;

public abstract class ItemGenerator : MonoBehaviour, IDPRaycastReceiverSortingProxy, IInitializeable {

	public Action<ItemDraggable> OnItemGenerated;

	[SerializeField]
	private ActionAreaAttach itemPool;
	[SerializeField]
	private GameObject sortingReference;
	[SerializeField]
	private int relativeOrder;
	[SerializeField]
	private Transform generatePosition;
	private IDPRaycastReceiverSortingProxy sortingProxy;

	void IInitializeable.Initialize() {
		if (sortingReference != null) {
			sortingProxy = sortingReference.GetComponent<IDPRaycastReceiverSortingProxy>();
		}
		if (generatePosition == null) {
			generatePosition = transform;
		}
		DoInitialize();
	}

	int IDPRaycastReceiverSortingProxy.GetSortingLayerValue() {
		return sortingProxy == null ? 0 : sortingProxy.GetSortingLayerValue();
	}

	int IDPRaycastReceiverSortingProxy.GetOrderInLayer() {
		// The order is the reference's order plus relativeOrder, e.g. 5 + 2 = 7. Without a
		// reference, both layer and order are 0.
		return sortingProxy == null ? 0 : sortingProxy.GetOrderInLayer() + relativeOrder;
	}

	protected virtual void DoInitialize() {
		
	}

	private bool enableGenerate = true;
	public void ToggleEnableGenerato(bool on) {
		enableGenerate = on;
	}
	protected bool DoGenerate(out ItemDraggable item) {
		item = null;
		if(enableGenerate && TryGetItem(out item)) {
			item.transform.parent = generatePosition;
			item.transform.localPosition = Vector3.zero;
			item.transform.localRotation = Quaternion.identity;
			item.gameObject.SetActive(true);
			item.Initialize();
			item.ToggleObject(true);
			int sortingLayer = ((IDPRaycastReceiverSortingProxy)this).GetSortingLayerValue();
			int order = ((IDPRaycastReceiverSortingProxy)this).GetOrderInLayer();
			item.SetSortingLayerValueAndOrder(sortingLayer, order);

			if (OnItemGenerated != null) {
				OnItemGenerated(item);
			}
		}
		// True only when an item was taken. With generation off or an empty area, the out item
		// stays null.
		return item != null;
	}

	private bool TryGetItem(out ItemDraggable item) {
		item = null;
		if (itemPool != null) {
			List<SaveableObject> itemObjects = itemPool.PossessedObjects;
			if (itemObjects.Count > 0) {
				item = itemObjects[0] as ItemDraggable;
				itemPool.InterruptAction(item);
			}
		}
		return item != null;
	}
}
