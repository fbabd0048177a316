/*
 * Lets a scene area accept dropped ItemDraggable objects and hold them. CanItemTriggerArea filters
 * items by size flags, exact item type, food type and item id. TriggerAction or ForceTriggerAction
 * then reparents the item under this transform, moves it inside areaCollider, tweens it or places
 * it at once, and sets its render order from itemsSortingMode; a rejected item is handed down the
 * fallbackArea chain. Each running placement tween is kept in itemDraggableSequences until
 * OnItemPositioned or an interruption removes it, and a drag start on the item interrupts it. The
 * area also reports its own sorting layer and order, so other areas can use it as their external
 * sorting proxy.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using ZenvoRix;
using DG.Tweening;
using TypeReferences;
using EasyEditor;
using DRATEREX.Town.Core;

/// <summary>
/// Implements the sorting proxy interface through GetSortingLayerValue and GetOrderInLayer, which
/// read the own* settings, while the items* settings decide how held items are sorted.
/// </summary>
public abstract class ActionArea : MonoBehaviour, IDPRaycastReceiverSortingProxy
{
	/// <summary>
	/// Bit flags (1, 2, 4) that the inspector combines through EnumFlag, so one area can filter by
	/// several criteria at once.
	/// </summary>
	protected enum AcceptedItemFilterType
	{
		Size = 0x01,
		ItemType = 0x02,
		ItemId = 0x04
	}

	/// <summary>
	/// Unity serializes these as their integer values, so changing a number changes what existing
	/// scenes and prefabs mean.
	/// </summary>
	protected enum ActionAreaSortingMode
	{
		Absolute = 0x00,
		SortingRenderer = 0x0a,
		ExternalSortingProxy = 0x14
	}

	/// <summary>
	/// ValidateAbsoluteSortingSettings fills sortingLayerName from sortingLayerValue, which is why
	/// the name is read-only here.
	/// </summary>
	[Serializable]
	protected struct ActionAreaAbsoluteSortingSettings
	{
		[ReadOnly]
		public string sortingLayerName;
		public int sortingLayerValue;	// 0.3000
		public int sortingOrder;		// 0.3100
	}

	[Serializable]
	protected struct ActionAreaSortingRendererSettings
	{
		public Renderer sortingRenderer;
		public int sortingOrderOffset;  // 0.3000
	}

	/// <summary>
	/// Only externalSortingProxyObject is set in the inspector; Unity does not serialize
	/// interface-typed fields, so externalSortingProxy is found again by
	/// ValidateExternalSortingProxySettings.
	/// </summary>
	[Serializable]
	protected struct ActionAreaExternalSortingProxySettings
	{
		public MonoBehaviour externalSortingProxyObject;
		public IDPRaycastReceiverSortingProxy externalSortingProxy;
		public int sortingOrderOffset;	// 0.3000
	}

	/// <summary>
	/// Shifting applies only to held items and is forced off by OnValidate unless items sort by
	/// renderer or external proxy.
	/// </summary>
	[Serializable]
	protected struct ActionAreaSortingShiftingSettings
	{
		public bool isSortingShiftingEnabled;
		public int sortingOrderLevelsToShift;
	}

	#region Inspector
	[SerializeField, Inspector(group = "General Settings")]
	protected Collider2D			areaCollider;
	[SerializeField]
	protected bool					isItemTransitionSmooth;
	[SerializeField]
	protected ItemRotationType		itemRotationType;
	[HideInInspector]
	public bool					visibleAcceptedItems = true;
	[SerializeField, EasyEditor.EnumFlag, Visibility("visibleAcceptedItems", true)]	// 0.2926
	protected AcceptedItemFilterType		acceptedItemFilterType;
	[SerializeField, EasyEditor.EnumFlag, Visibility("IsFilteredBySize")]		// 0.2926
	protected ItemDraggableSize				acceptedItemSizes;
	[SerializeField, ClassExtends(typeof(ItemDraggable)), Visibility("IsFilteredByItemType")]	// 0.2926
	protected List<ClassTypeReference>		acceptedItemTypes;
	/// <summary>
	/// Shown only when ItemConsumable is one of acceptedItemTypes; when set, consumables must also
	/// have a food type listed in acceptedFoodItemTypes.
	/// </summary>
	[SerializeField, Visibility("IsFilteredByItemTypeConsumable")]				// 0.4200
	protected bool							filterSpecificFoodItemType;
	[SerializeField, Visibility("filterSpecificFoodItemType", true)]			// 0.4200
	protected List<FoodItemTypes>			acceptedFoodItemTypes;
	/// <summary>
	/// Matched by ItemId, not by object reference, so any instance carrying a listed id qualifies.
	/// </summary>
	[SerializeField, Visibility("IsFilteredByItemId")]						    // 0.2926
	protected List<ItemDraggable>			acceptedItems;
	/// <summary>
	/// Checked only when the ItemId flag is set, and a match rejects the item even if size or type
	/// would accept it.
	/// </summary>
	[SerializeField, Visibility("IsFilteredByItemId")]						    // 0.2926
	protected List<ItemDraggable>			excludeItems;
	[SerializeField, Visibility("IsAnimalAccepted")]						    // 0.2926
	protected bool							triggerAnimalPose;
	[SerializeField, Visibility("IsTriggeringPose")]						    // 0.2926
	protected AnimalLimpManager.AnimalPose	animalPose;
	[SerializeField, Visibility("IsTriggeringSleepPose")]						// 0.3640
	protected AnimalLimpManager.AnimalSleepDirection	sleepDirection = AnimalLimpManager.AnimalSleepDirection.Left;
	/// <summary>
	/// Gets every item this area rejects, and it may have a fallback of its own, so rejections pass
	/// down a chain.
	/// </summary>
	[SerializeField]
	protected ActionArea					fallbackArea;
	[SerializeField, Inspector(group = "Own Sorting Settings")]
	[EasyEditor.Message(text = "This area's coordinates (a position) in the sorting space.", messageType = EasyEditor.MessageType.Info)]	// 0.2901
	protected ActionAreaSortingMode			ownSortingMode;
	[SerializeField, Visibility("IsOwnSortingAbsolute")]						// 0.2901
	protected ActionAreaAbsoluteSortingSettings			ownAbsoluteSortingSettings;
	[SerializeField, Visibility("IsOwnSortingWithSortingRenderer")]				// 0.2901
	protected ActionAreaSortingRendererSettings			ownSortingRendererSettings;
	[SerializeField, Visibility("IsOwnSortingWithExternalSortingProxy")]		// 0.2901
	protected ActionAreaExternalSortingProxySettings	ownExternalSortingProxySettings;
	[SerializeField, Inspector(group = "Possessed Items Sorting Settings")]
	[EasyEditor.Message(text = "Absolute sorting for items is managed automatically.", messageType = EasyEditor.MessageType.Info, method = "IsItemsSortingAbsolute")]	// 0.2901
	[EasyEditor.Message(text = "Items coordinates (a position) within this area.", messageType = EasyEditor.MessageType.Info)]	// 0.2901
	protected ActionAreaSortingMode						itemsSortingMode;
	[SerializeField, Visibility("IsItemsSortingWithSortingRenderer")]			// 0.2901
	protected ActionAreaSortingRendererSettings			itemsSortingRendererSettings;
	[SerializeField, Visibility("IsItemsSortingWithExternalSortingProxy")]		// 0.2901
	protected ActionAreaExternalSortingProxySettings	itemsExternalSortingProxySettings;
	[SerializeField, Visibility("IsItemsSortingShiftingAllowed")]				// 0.2901
	[EasyEditor.Message(text = "Be careful! This option allows you to override standard sorting order by multiple levels. It might result with a broken rendering order of your items. It should be used only if other solutions were unsuccessful.", messageType = EasyEditor.MessageType.Warning, method = "IsItemsSortingShiftingEnabled")]	// 0.2901
	protected ActionAreaSortingShiftingSettings			itemsSortingShiftingSettings;
	#endregion

	/// <summary>
	/// Raised from OnItemHovering, with the hovering item passed to subscribers.
	/// </summary>
	public Action<ItemDraggable>	OnItemHoveringInArea;

	public Collider2D				AreaCollider
	{
		get { return areaCollider; }
	}
	/// <summary>
	/// Reads Normal whenever triggerAnimalPose is off, whatever animalPose holds.
	/// </summary>
	public AnimalLimpManager.AnimalPose	AnimalPose					// 0.2926
	{
		get { return !triggerAnimalPose ? AnimalLimpManager.AnimalPose.Normal : animalPose; }
	}
	public AnimalLimpManager.AnimalSleepDirection	SleepDirection	// 0.3640
	{
		get { return sleepDirection; }
	}

	protected SaveableObject		owner;

	/// <summary>
	/// At most one running placement sequence per item; StartPositionItemSequence uses Add, which
	/// throws if the item still has an entry.
	/// </summary>
	protected Dictionary<ItemDraggable, Sequence>	itemDraggableSequences = new Dictionary<ItemDraggable, Sequence>();

	protected ObjectState			currentState = ObjectState.Active;

	public ObjectState CurrentState
	{
		get { return currentState; }
	}

	/// <summary>
	/// Set by areas whose items always sort absolutely inside them.
	/// </summary>
	protected bool sortAbsoluteInside
	{
		get { return IsItemsSortingAbsolute(); }
		// Setting true switches items to absolute sorting; setting false leaves the current mode
		// unchanged.
		set { itemsSortingMode = value ? ActionAreaSortingMode.Absolute : itemsSortingMode; }
	}


	public SaveableObject Owner									// 0.2926
	{
		get { return owner; }
		set { owner = value; }
	}

	/// <summary>
	/// Falls back to the Collider2D on this GameObject, then runs OnValidate so clamped layers and
	/// resolved proxies also hold at runtime.
	/// </summary>
	public virtual void Initialize()
	{
		if (areaCollider == null)
		{
			areaCollider = GetComponent<Collider2D>();
		}
		OnValidate();
	}

	/// <summary>
	/// These predicates and the visibleAcceptedItems field are named as strings in the Visibility
	/// and Message attributes above, so renaming one breaks that inspector binding.
	/// </summary>
	protected bool IsOwnSortingAbsolute()							// 0.2901
	{
		return ownSortingMode == ActionAreaSortingMode.Absolute;
	}

	protected bool IsOwnSortingWithSortingRenderer()				// 0.2901
	{
		return ownSortingMode == ActionAreaSortingMode.SortingRenderer;
	}

	protected bool IsOwnSortingWithExternalSortingProxy()			// 0.2901
	{
		return ownSortingMode == ActionAreaSortingMode.ExternalSortingProxy;
	}

	protected bool IsItemsSortingAbsolute()							// 0.2901
	{
		return itemsSortingMode == ActionAreaSortingMode.Absolute;
	}

	protected bool IsItemsSortingWithSortingRenderer()				// 0.2901
	{
		return itemsSortingMode == ActionAreaSortingMode.SortingRenderer;
	}

	protected bool IsItemsSortingWithExternalSortingProxy()			// 0.2901
	{
		return itemsSortingMode == ActionAreaSortingMode.ExternalSortingProxy;
	}

	protected bool IsItemsSortingShiftingAllowed()					// 0.2901
	{
		return IsItemsSortingWithSortingRenderer() || IsItemsSortingWithExternalSortingProxy();
	}

	protected bool IsItemsSortingShiftingEnabled()					// 0.2901
	{
		return itemsSortingShiftingSettings.isSortingShiftingEnabled;
	}

	protected bool IsFilteredBySize()								// 0.2926
	{
		return (acceptedItemFilterType & AcceptedItemFilterType.Size) == AcceptedItemFilterType.Size;
	}

	protected bool IsFilteredByItemType()							// 0.2926
	{
		return (acceptedItemFilterType & AcceptedItemFilterType.ItemType) == AcceptedItemFilterType.ItemType;
	}

	protected bool IsFilteredByItemId()								// 0.2926
	{
		return (acceptedItemFilterType & AcceptedItemFilterType.ItemId) == AcceptedItemFilterType.ItemId;
	}

	/// <summary>
	/// True only when the type filter is on and ItemConsumable itself, not a subclass, is among
	/// acceptedItemTypes.
	/// </summary>
	protected bool IsFilteredByItemTypeConsumable()
	{
		return (acceptedItemFilterType & AcceptedItemFilterType.ItemType) == AcceptedItemFilterType.ItemType &&
			acceptedItemTypes.Find(ctr=>ctr.Type == typeof(ItemConsumable)) != null;
	}

	protected bool IsAnimalAccepted()								// 0.2926
	{
		return IsItemSizeAccepted(ItemDraggableSize.Animal);
	}

	protected bool IsTriggeringPose()								// 0.2926
	{
		return triggerAnimalPose;
	}

	protected bool IsTriggeringSleepPose()							// 0.3640
	{
		return AnimalPose == AnimalLimpManager.AnimalPose.Sleep;
	}

	/// <summary>
	/// Unity calls this after inspector edits, and Initialize calls it at startup.
	/// </summary>
	protected virtual void OnValidate()								// 0.2901
	{
		switch(ownSortingMode)
		{
			case ActionAreaSortingMode.Absolute:
				ownAbsoluteSortingSettings = ValidateAbsoluteSortingSettings(ownAbsoluteSortingSettings);
				break;
			case ActionAreaSortingMode.ExternalSortingProxy:
				ownExternalSortingProxySettings = ValidateExternalSortingProxySettings(ownExternalSortingProxySettings);
				break;
		}
		switch(itemsSortingMode)
		{
			case ActionAreaSortingMode.ExternalSortingProxy:
				itemsExternalSortingProxySettings = ValidateExternalSortingProxySettings(itemsExternalSortingProxySettings);
				break;
		}
		// Shifting offsets an order taken from a renderer or proxy, so absolute item sorting has
		// nothing for it to shift.
		if (!IsItemsSortingShiftingAllowed())
		{
			itemsSortingShiftingSettings.isSortingShiftingEnabled = false;
		}
	}

	/// <summary>
	/// Clamps the layer index into SortingLayer.layers; for example, 7 with three layers becomes 2,
	/// and the stored name becomes that layer's name.
	/// </summary>
	protected ActionAreaAbsoluteSortingSettings ValidateAbsoluteSortingSettings(ActionAreaAbsoluteSortingSettings absoluteSortingSettings)	// 0.2901
	{
		absoluteSortingSettings.sortingLayerValue = Mathf.Clamp(absoluteSortingSettings.sortingLayerValue, 0, SortingLayer.layers.Length - 1);
		absoluteSortingSettings.sortingLayerName = SortingLayer.layers[absoluteSortingSettings.sortingLayerValue].name;
		return absoluteSortingSettings;
	}

	/// <summary>
	/// Resolves the interface from the chosen object. If that object has no implementing component,
	/// the error is logged and the object is cleared so the inspector shows the field empty.
	/// </summary>
	protected ActionAreaExternalSortingProxySettings ValidateExternalSortingProxySettings(ActionAreaExternalSortingProxySettings externalSortingProxySettings)	// 0.2901
	{
		if (externalSortingProxySettings.externalSortingProxyObject != null)
		{
			externalSortingProxySettings.externalSortingProxy = externalSortingProxySettings.externalSortingProxyObject.GetComponent<IDPRaycastReceiverSortingProxy>();
			if (externalSortingProxySettings.externalSortingProxy == null)
			{
				Debug.LogError("External sorting proxy has to implement IDPRaycastReceiverSortingProxy.");
				externalSortingProxySettings.externalSortingProxyObject = null;
			}
		}
		return externalSortingProxySettings;
	}

	/// <summary>
	/// Subclasses may override this, but should call the base to keep OnItemHoveringInArea firing.
	/// </summary>
	public virtual void OnItemHovering(ItemDraggable item)
	{
		NotifyListeners(item);
	}

	void NotifyListeners(ItemDraggable item)
	{
		if (OnItemHoveringInArea != null)
		{
			OnItemHoveringInArea(item);
		}
	}

	/// <summary>
	/// The collider's enabled flag is what IsAreaEnabled reports, so disabling it also makes
	/// TriggerAction reject items.
	/// </summary>
	public virtual void ToggleArea(bool enabled)
	{
		areaCollider.enabled = enabled;
		currentState = enabled ? ObjectState.Active : ObjectState.InActive;
	}

	/// <summary>
	/// Only Active and Hidden take items; withChildren is for the areas that hold items.
	/// </summary>
	public virtual void ToggleArea(ObjectState state, bool withChildren = true)
	{
		currentState = state;
		// Hidden keeps the collider on, so a hidden area still accepts items, while InActive and
		// other states turn it off.
		areaCollider.enabled = state == ObjectState.Active || state == ObjectState.Hidden;
	}

	/// <summary>
	/// Covers both states that involve hiding, whether or not the area still takes items.
	/// </summary>
	protected static bool IsHidingState(ObjectState state)
	{
		return state == ObjectState.Hidden || state == ObjectState.InActiveAndHiding;
	}

	/// <summary>
	/// Skips the enabled check and always places the item without tweening.
	/// </summary>
	public virtual bool ForceTriggerAction(ItemDraggable item, Vector2? desiredPosition = null)
	{
		bool	actionTriggered = false;

		if (item != null)
		{
			if (CanItemTriggerArea(item, true))
			{
				OnActionTriggered(item);
				PositionItem(item, false, desiredPosition);
				actionTriggered = true;
			}
			else if (fallbackArea != null)
			{
				// Uses TriggerAction rather than ForceTriggerAction, so the fallback still has to
				// be enabled to take the item.
				actionTriggered = fallbackArea.TriggerAction(item, false, desiredPosition);
			}
		}
		return actionTriggered;
	}

	/// <summary>
	/// Returns true if this area or any fallback in the chain took the item, and false for null or
	/// when the chain rejects it.
	/// </summary>
	public virtual bool TriggerAction(ItemDraggable item, bool useTween = true, Vector2? desiredPosition = null)
	{
		bool	actionTriggered = false;

		if (item != null)
		{
			if (CanItemTriggerArea(item))
			{
				OnActionTriggered(item);
				PositionItem(item, useTween, desiredPosition);
				actionTriggered = true;
			}
			else if (fallbackArea != null)
			{
				actionTriggered = fallbackArea.TriggerAction(item, useTween, desiredPosition);
			}
		}
		return actionTriggered;
	}

	protected virtual void OnActionTriggered(ItemDraggable itemDraggable)
	{
		// Removing before adding keeps a single subscription when the same item triggers this area
		// again.
		itemDraggable.OnItemTriggeredArea(this);
		// 0.2909 interrupt action if an item is dragged
		itemDraggable.OnItemDragStart -= OnActionInterrupted;
		itemDraggable.OnItemDragStart += OnActionInterrupted;
	}

	public virtual void InterruptAction(ItemDraggable item)
	{
		OnActionInterrupted(item);
	}

	/// <summary>
	/// Kills the tween without completing it, so OnItemPositioned never runs for it and the item
	/// stops where it is.
	/// </summary>
	protected virtual void OnActionInterrupted(ItemDraggable itemDraggable)
	{
		TryKillItemDraggableSequence(itemDraggable);
		itemDraggable.OnItemDragStart -= OnActionInterrupted;
	}

	/// <summary>
	/// Size and type pass when their filter is off, but the id check passes only when its filter is
	/// on and the id matches. For example, with only ItemId set and an unlisted id, filterSize and
	/// filterTypes are true, but the branch below returns false.
	/// </summary>
	public virtual bool CanItemTriggerArea(ItemDraggable item, bool ignoreActiveStatus = false)
	{
		var filterSize = !IsFilteredBySize() || IsItemSizeAccepted(item.Size);								// 0.2901
		var filterTypes = !IsFilteredByItemType() || IsItemTypeAccepted(item);								// 0.2901
		var filterIds = IsFilteredByItemId() && IsItemIdAccepted(item);
		var filterActive = !ignoreActiveStatus ? IsAreaEnabled() : true;

		// 0.4200 - NewFood: Always exclude the item with particular id and ensure this filter gets priority over the IsFilteredBySize & IsFilteredByItemType
		if (IsFilteredByItemId()){
			// Exclusion is checked before anything else. With id as the only filter, a missing id
			// match is final; combined with other filters, it lets size and type decide.
			if (IsItemIdExclude(item))
			 { return false; }
			else if(!filterIds && !IsFilteredBySize() && !IsFilteredByItemType()) {return false; }
		}


		// Acceptance is (size and type) or id, and in every case the area must be enabled unless
		// ignoreActiveStatus is true.
		return ((filterSize && filterTypes) || filterIds) && filterActive;							    // 0.2901
	}

	public virtual bool CanItemTriggerHooverArea(ItemDraggable item)
	{
		return CanItemTriggerArea(item);
	}

	public bool IsAreaEnabled()
	{
		return areaCollider.enabled;
	}

	/// <summary>
	/// Every bit of itemSize must be set in acceptedItemSizes; a size with several bits needs all
	/// of them.
	/// </summary>
	public bool IsItemSizeAccepted(ItemDraggableSize itemSize)
	{
		return (acceptedItemSizes & itemSize) == itemSize;
	}

	public bool IsItemTypeAccepted(ItemDraggable item)
	{
		// An empty list accepts all types; otherwise the runtime type must equal a listed type
		// exactly, so subclasses of a listed type do not match.
		bool b = acceptedItemTypes.Count == 0 || acceptedItemTypes.Find(t => t.Type == item.GetType()) != null;
		// Food types narrow the match only for items that have an ItemConsumable component; others
		// keep the type result.
		if(b && IsFilteredByItemTypeConsumable() && filterSpecificFoodItemType)	// 0.4234
		{
			var itemconsumable = item.GetComponent<ItemConsumable>();
			if (itemconsumable != null)
			{
				return IsItemFoodTypeAccepted(itemconsumable.FoodType);
			}
		}
		return b;
	}	

	public bool IsItemFoodTypeAccepted(FoodItemTypes foodtype)	// 0.4234
	{
		return acceptedFoodItemTypes.Contains(foodtype);
	}

	/// <summary>
	/// Linear scan over acceptedItems; an empty list accepts no id.
	/// </summary>
	public bool IsItemIdAccepted(ItemDraggable item)
	{
		foreach (ItemDraggable itemDraggable in acceptedItems)	// 0.2901
		{
			if (itemDraggable.ItemId == item.ItemId)
			{
				return true;
			}
		}
		return false;
	}

	public bool IsItemIdExclude(ItemDraggable item)
	{
		foreach (ItemDraggable itemDraggable in excludeItems)	// 0.2901
		{
			if (itemDraggable.ItemId == item.ItemId)
			{
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// An explicit desiredPosition overrides the item's own position, and either one is kept as is
	/// when it already lies inside the collider.
	/// </summary>
	protected virtual Vector2 GetItemTargetPosition(Vector2 itemPosition, Vector2? desiredPosition = null)
	{
		Vector2	targetPosition = !desiredPosition.HasValue ? itemPosition : desiredPosition.Value;

		// A point outside the collider is pulled to the nearest point the collider can reach.
		if (!areaCollider.OverlapPoint(targetPosition))								// 0.2913 minor change - use only when value is not feed in
		{
			// find the closest point on colliders that couldn't find the midpoint by default
            if (areaCollider is PolygonCollider2D)
            {
				targetPosition = StreetUtils.FindClosestToPolygonCollider2d( areaCollider as PolygonCollider2D, targetPosition );
            }
			else if (areaCollider is EdgeCollider2D)
			{
				targetPosition = StreetUtils.FindClosestToEdgeCollider2d(areaCollider as EdgeCollider2D, targetPosition);
			}
			else
            {
				// Collider2D.bounds is empty while the collider or its GameObject is disabled, so
				// both are switched on for the query and then restored. The result is the nearest
				// point of the bounding box, not of the exact shape.
				bool	wasAreaEnabled = areaCollider.enabled;
				// for this to work the area must always be enabled and active
				bool	wasActive = gameObject.activeSelf;
				gameObject.SetActive(true);
				areaCollider.enabled = true;
				targetPosition = areaCollider.bounds.ClosestPoint(targetPosition);
				areaCollider.enabled = wasAreaEnabled;
				gameObject.SetActive(wasActive);
            }
		}

		return targetPosition;
	}

	protected virtual Vector2 GetAnimalTargetPositionOffset(ItemDraggable itemDraggable)
	{
		Vector2	offset = Vector2.zero;

		// Applies only when the area triggers a pose and the item is an Animal.
		if (triggerAnimalPose && itemDraggable is Animal)
		{
			switch (animalPose)
			{
				case AnimalLimpManager.AnimalPose.Sit:
					// Lowers a sitting animal by its HeightBottom.
					offset.y = -((Animal)itemDraggable).HeightBottom;
					break;
				case AnimalLimpManager.AnimalPose.Sleep:
					// Shifts a sleeping animal sideways by HeightHead times the integer value of
					// sleepDirection, so that enum's numbers set the sign and scale.
					offset.x = ((Animal)itemDraggable).HeightHead * (int)sleepDirection;
					break;
			}
		}
		return offset;
	}

	protected virtual void PositionItem(ItemDraggable itemDraggable, bool useTween, Vector2? desiredPosition = null)
	{
		Transform	itemTransform = itemDraggable.transform;
		// Reparenting first makes the following local-position edits and the tween's local target
		// relative to this area.
		itemTransform.parent = transform;
		itemTransform.localPosition = itemTransform.localPosition.CopyChangeZ(0f); // 0.2913 reset Z position
		// Uses the world position after reparenting, so an item dropped outside the collider is
		// snapped in before the pose offset is added.
		Vector2		targetPosition = GetItemTargetPosition(itemTransform.position, desiredPosition);
		targetPosition += GetAnimalTargetPositionOffset(itemDraggable);

		if (useTween)
		{
			StartPositionItemSequence(itemDraggable, targetPosition);
		}
		else
		{
			// Setting the world position keeps the parent's depth, so local Z is zeroed again
			// afterwards.
			itemTransform.position = targetPosition;
			itemTransform.localPosition = new Vector3(itemTransform.localPosition.x, itemTransform.localPosition.y, 0f); // 0.2913 reset Z position
			itemTransform.localEulerAngles = itemDraggable.GetRotationByType(itemRotationType);
			itemTransform.localScale = Vector3.one;
			OnItemPositioned(itemDraggable);
		}
		// Runs at once in both paths, so a tweened item is already sorted at its destination while
		// it moves.
		SortInArea(itemDraggable, targetPosition);
	}

	protected virtual void StartPositionItemSequence(ItemDraggable itemDraggable, Vector2 targetPosition)
	{
		Sequence	sequence = null;
		Transform itemTransform = itemDraggable.transform;
		// Compares in the parent's local space, because the tweener is given a local target
		// converted from the world targetPosition.
		Vector2 currentPosition = itemTransform.localPosition;
																// 0.2937 correction for mistake made on Z axis
		Vector2 newPosition = itemTransform.parent.InverseTransformPoint(targetPosition);

		// 0.2933 preventing from animations breaking when the position has not changed
		if (currentPosition == newPosition)
		{
			// Unity's Vector2 equality is approximate, so a near-zero move plays the place
			// animation instead of an empty move.
			sequence = DoPlaceSequence(itemDraggable);
		}
		else
		{
			// 0.4906.02 fix for different rotation mode on inventory rearrange
			sequence = ItemTweener.MoveItemDraggable(itemDraggable, newPosition, isItemTransitionSmooth, OnItemPositioned);
		}
		// Joins the move or place sequence with a 0.5 second local rotation toward the rotation
		// chosen by itemRotationType.
		Sequence mainSequence = DOTween.Sequence();
		mainSequence.Join(sequence);
		mainSequence.Join(itemDraggable.transform.DOLocalRotate(itemDraggable.GetRotationByType(itemRotationType), 0.5f));
		// The outer sequence is what interruptions kill; OnItemPositioned, passed to the tweener,
		// removes the entry.
		itemDraggableSequences.Add(itemDraggable, mainSequence);
	}

	protected virtual Sequence DoPlaceSequence(ItemDraggable itemDraggable)
	{
		return ItemTweener.PlaceItemDraggable(itemDraggable, OnItemPositioned);
	}

	/// <summary>
	/// Overrides should call the base, or the finished sequence stays in the dictionary and the
	/// next Add for that item throws.
	/// </summary>
	protected virtual void OnItemPositioned(ItemDraggable itemDraggable)
	{
		itemDraggableSequences.Remove(itemDraggable);
	}

	/// <summary>
	/// Absolute mode hands the position to ObjectSorter; the other modes copy a layer from the
	/// renderer or proxy and take its order plus the offset minus any shift.
	/// </summary>
	protected virtual void SortInArea(ISortingProxy sortingProxy, Vector2 position)
	{
		switch(itemsSortingMode)																	// 0.2901
		{
			case ActionAreaSortingMode.Absolute:
				ObjectSorter.SortInArea(sortingProxy, position);
				break;
			case ActionAreaSortingMode.SortingRenderer:
				// For example, renderer order 10, offset 2 and one shift level give 10 + 2 - 1400
				// = -1388.
				sortingProxy.SetSortingLayerValueAndOrder(SortingLayer.GetLayerValueFromID(itemsSortingRendererSettings.sortingRenderer.sortingLayerID),
					itemsSortingRendererSettings.sortingRenderer.sortingOrder + itemsSortingRendererSettings.sortingOrderOffset - GetSortingOrderShift());  // 0.3100
				break;
			case ActionAreaSortingMode.ExternalSortingProxy:
				sortingProxy.SetSortingLayerValueAndOrder(itemsExternalSortingProxySettings.externalSortingProxy.GetSortingLayerValue(),
					itemsExternalSortingProxySettings.externalSortingProxy.GetOrderInLayer() + itemsExternalSortingProxySettings.sortingOrderOffset
					- GetSortingOrderShift());                 // 0.3100
				break;
		}
	}

	protected int GetSortingOrderShift()															// 0.3100
	{
		int shift = 0;
		if (itemsSortingShiftingSettings.isSortingShiftingEnabled)									// 0.2901
		{
			// Each level moves the order by 1400, so a shift of 2 lowers it by 2800.
			shift = itemsSortingShiftingSettings.sortingOrderLevelsToShift * 1400;
		}
		return shift;
	}

	/// <summary>
	/// Returns 0 when ownSortingMode matches none of the cases.
	/// </summary>
	public virtual int GetSortingLayerValue()
	{
		int sortingLayerValue = 0;
		switch (ownSortingMode)
		{
			case ActionAreaSortingMode.Absolute:
				sortingLayerValue = ownAbsoluteSortingSettings.sortingLayerValue;
				break;
			case ActionAreaSortingMode.SortingRenderer:
				sortingLayerValue = SortingLayer.GetLayerValueFromID(ownSortingRendererSettings.sortingRenderer.sortingLayerID);
				break;
			case ActionAreaSortingMode.ExternalSortingProxy:
				// The proxy interface is resolved lazily here in case validation has not run yet;
				// GetOrderInLayer does no such lookup and needs it already resolved.
				if (ownExternalSortingProxySettings.externalSortingProxy == null)					// 0.2901
				{
					ownExternalSortingProxySettings = ValidateExternalSortingProxySettings(ownExternalSortingProxySettings);
				}
				sortingLayerValue = ownExternalSortingProxySettings.externalSortingProxy.GetSortingLayerValue();
				break;
		}
		return sortingLayerValue;
	}

	/// <summary>
	/// Uses the same own settings as GetSortingLayerValue, so the two values describe one position.
	/// </summary>
	public virtual int GetOrderInLayer()
	{
		int orderInLayer = 0;
		switch (ownSortingMode)
		{
			case ActionAreaSortingMode.Absolute:
				orderInLayer = ownAbsoluteSortingSettings.sortingOrder;
				break;
			case ActionAreaSortingMode.SortingRenderer:
				orderInLayer = ownSortingRendererSettings.sortingRenderer.sortingOrder + ownSortingRendererSettings.sortingOrderOffset;		// 0.3100
				break;
			case ActionAreaSortingMode.ExternalSortingProxy:
				orderInLayer = ownExternalSortingProxySettings.externalSortingProxy.GetOrderInLayer() + ownExternalSortingProxySettings.sortingOrderOffset;        // 0.3100
				break;
		}
		return orderInLayer;
	}

	/// <summary>
	/// Removes the entry even when its sequence was no longer active, leaving the item free to
	/// start a new sequence.
	/// </summary>
	protected void TryKillItemDraggableSequence(ItemDraggable itemDraggable)
	{
		Sequence	sequence = null;
		if (itemDraggableSequences.TryGetValue(itemDraggable, out sequence))
		{
			TryKillSequence(sequence);
			itemDraggableSequences.Remove(itemDraggable);
		}
	}

	protected void TryKillSequence(Sequence sequence)
	{
		// IsActive skips sequences that are already killed or finished, so they are not killed
		// twice.
		if (sequence != null && sequence.IsActive())
		{
			sequence.Kill(false);
		}
	}
}
