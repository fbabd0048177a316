/*
 * Turns a scene item into something the player can pick up and drop. It hooks the DPDrag2D
 * component's start, dragging and end callbacks and re-raises them as its own events. On release
 * it raycasts for action areas to hand itself to. Subclasses change behaviour by overriding the
 * HandleOn...SpecificActions methods, which the private callbacks call after firing the events.
 * Initialize must run before any drag, because it picks the raycast transform, sizes the origin
 * buffer and finds the drag component before the effect manager is given that drag. Attachment
 * state lives in parent, set and cleared by OnAttachedToArea and OnDetachedFromArea, and it feeds
 * saving.
 */
using DG.Tweening;
using ZenvoRix;
using System;
using System.Collections.Generic;
using UnityEngine;
using DRATEREX.Town.Core;

public class ItemDraggable : ItemBase, ICameraBlocker
{
    // events
    public delegate void DraggableItemHandler(ItemDraggable item);
    /// <summary>
    /// Each of these is raised from the drag component's callbacks before the subclass hook runs,
    /// so listeners such as ItemDraggableFrontPlan see the start before scaling and sounds begin.
    /// </summary>
    public event DraggableItemHandler OnItemDragStart;
    public event DraggableItemHandler OnItemDragging;
    public event DraggableItemHandler OnItemDragEnd;
    /// <summary>
    /// Raised by OnAttachedToArea and OnDetachedFromArea only when the area is an
    /// ActionAreaAnimalHandSlot.
    /// </summary>
    public event DraggableItemHandler OnItemAttachedToAnimalHand;
    public event DraggableItemHandler OnItemDetachedFromAnimalHand;

    [Serializable]
    public struct AnimalAttachPoint
    {
        public Transform attachPoint;

        /// <summary>
        /// A flag set, so one point can serve several hand sides; GetAnimalAttachOffset picks the
        /// first point whose flags include every bit of the requested side.
        /// </summary>
        [EasyEditor.EnumFlag]
        public AnimalHandSide handside;
    }

    public DPDrag2D Drag
    {
        get { return drag; }
    }

    public ItemDraggableSize Size
    {
        get { return size; }
    }

    public ItemDraggableVisualEffects EffectManager
    {
        get { return effectManager; }
    }

    /// <summary>
    /// Returns the world position the item would have if its chosen attach point sat at the origin
    /// of the item's current parent. It briefly swaps the hierarchy: the attach point moves under
    /// the parent, the item moves under the attach point, and the attach point is zeroed. It then
    /// reads the item's world position and undoes every change. When no point matches, the parent's
    /// own position is returned.
    /// </summary>
    public Vector3 GetAnimalAttachOffset(AnimalHandSide handSide)
    {
        AnimalAttachPoint attachPoint = animalAttachPoints.Find(p => ((p.handside & handSide) == handSide));

        // List.Find returns a default struct when nothing matches, so a default value here means
        // no configured point covers this hand side.
        if (attachPoint.Equals(default(AnimalAttachPoint)))
        {
            return transform.parent.position;
        }

        Transform originalParent = attachPoint.attachPoint.parent;
        Vector3 localPosition = transform.localPosition;
        Vector3 originalScale = transform.localScale;
        // Measured at unit scale so a drag scale-up does not stretch the attach point's distance;
        // the original scale is restored below.
        transform.localScale = Vector3.one;

        // Assigning parent keeps world positions, so once the attach point's local position is
        // zeroed the item, now its child, moves along with it.
        attachPoint.attachPoint.parent = transform.parent;
        transform.parent = attachPoint.attachPoint;
        attachPoint.attachPoint.localPosition = Vector3.zero;

        Vector3 offset = transform.position;

        // Parents are restored in the opposite order before local position and scale, so the item
        // ends exactly where it started.
        transform.parent = attachPoint.attachPoint.parent;
        attachPoint.attachPoint.parent = originalParent;
        transform.localPosition = localPosition;
        transform.localScale = originalScale;

        return offset;
    }

    private const string _visualEffectManagerPath = "VisualEffectsManager";

    [SerializeField]
    protected ItemDraggableSize size = ItemDraggableSize.ItemSmall;

    /// <summary>
    /// Found on the same GameObject by InitializeDrag; null until Initialize runs.
    /// </summary>
    protected DPDrag2D drag;

    /// <summary>
    /// Optional; every collider toggle is skipped when the GameObject has no Collider2D.
    /// </summary>
    protected Collider2D inputCollider;

    [SerializeField]
    protected bool raycastMultipleTransforms = false;

    // correlated fields
    [SerializeField]
    [EasyEditor.Visibility("raycastMultipleTransforms", false)]
    protected Transform raycastTransform = null;

    [SerializeField]
    [EasyEditor.Visibility("raycastMultipleTransforms", true)]
    protected List<Transform> raycastTransforms = null;

    /// <summary>
    /// Buffer of world points refilled from raycastTransforms on every TryToAttach. It is sized
    /// once in Initialize, so that list's length must not change afterwards.
    /// </summary>
    protected Vector2[] raycastOrigins = null;

    [SerializeField]
    [Space(10f)]
    protected LayerMask raycastMask = (LayerMask)(-1);

    [SerializeField]
    protected bool scaleUpOnDrag = true;

    public bool ScaleUpOnDrag
    {
        get { return scaleUpOnDrag; }
    }

    [SerializeField]
    protected ItemDraggableVisualEffects effectManager;

    [SerializeField]
    protected List<AnimalAttachPoint> animalAttachPoints;

    [SerializeField]
    protected List<ItemRotationConfig> rotationConfig;

    [SerializeField]
    protected ZenvoRix.SoundInfo onDragStartSound;

    [SerializeField]
    protected ZenvoRix.SoundInfo onDraggingSound;

    public SoundInfo OnDragEndSound
    {
        get { return onDragEndSound; }
    }

    [SerializeField]
    protected ZenvoRix.SoundInfo onDragEndSound;

    /// <summary>
    /// Id of the looping dragging sound, where -1 means none is playing. This lets the sound start
    /// once per drag and tells drag end whether to stop it.
    /// </summary>
    protected int onDraggingSoundId = -1;

    [SerializeField]
    protected List<ZenvoRix.SoundInfo> customSounds;

    /// <summary>
    /// Owner of the area this item is attached to, or null when free; GetSaveData uses it to decide
    /// whether to store a local position.
    /// </summary>
    protected SaveableObject parent;

    public SaveableObject Parent
    {
        get { return parent; }
    }

    protected Sequence scaleSequence;

    /// <summary>
    /// Both branches fall back to the item's own transform, because even in multi-transform mode
    /// the hover and downward casts use the single one. InitializeDrag must precede
    /// AssertValidEffectManager, which hands the drag to the effects.
    /// </summary>
    public override void Initialize()
    {
        if (!raycastMultipleTransforms)
        {
            raycastTransform = raycastTransform != null ? raycastTransform : transform;
        }
        else
        {
            raycastOrigins = new Vector2[raycastTransforms.Count];
            // The hover and fall-down passes still cast from the single raycast transform.
            raycastTransform = raycastTransform != null ? raycastTransform : transform;
        }

        inputCollider = GetComponent<Collider2D>();

        InitializeDrag();

        AssertValidEffectManager();

        base.Initialize();
    }

    public override void Reset()
    {
        base.Reset();

        if (effectManager != null)
        {
            effectManager.ResetToDefault();
        }
    }

    public override SaveData GetSaveData()
    {
        ItemSaveData saveData = base.GetSaveData() as ItemSaveData;

        if (parent != null)
        {
            // A local position only has meaning relative to an owner, so it is written only while
            // attached.
            saveData.LocalPosition = new LocalPositionData(this);
        }

        return saveData;
    }

    /// <summary>
    /// Folds the three drag sounds into the serialized customSounds list, skipping nulls and sounds
    /// already present, and returns that same list. Calling it again adds nothing new.
    /// </summary>
    public List<SoundInfo> CustomSounds()
    {
        if (onDragStartSound != null && !customSounds.Contains(onDragStartSound))
        {
            customSounds.Add(onDragStartSound);
        }
        
        if (onDraggingSound != null && !customSounds.Contains(onDraggingSound))
        {
            customSounds.Add(onDraggingSound);
        }
        
        if (onDragEndSound != null && !customSounds.Contains(onDragEndSound))
        {
            customSounds.Add(onDragEndSound);
        }

        return customSounds;
    }

    /// <summary>
    /// Kills the scale tween and any tweens on the transform so none keep running on a destroyed
    /// object.
    /// </summary>
    protected virtual void OnDestroy()
    {
        TryKillScaleSequence();
        transform.DOKill();
    }

    
    /// <summary>
    /// Does nothing outside play mode. When no effect manager is assigned, it instantiates the
    /// prefab loaded from the "VisualEffectsManager" resource path as a child at the item's origin.
    /// It then wires the manager to the renderer controller and to the drag component, so drag must
    /// already be set.
    /// </summary>
    private void AssertValidEffectManager()
    {
        if (!Application.isPlaying)
        {
            return;
        }

        if (effectManager == null)
        {
            ItemDraggableVisualEffects prefab = ResourceManager.GetObject<ItemDraggableVisualEffects>(_visualEffectManagerPath);
            ItemDraggableVisualEffects instance = UnityEngine.Object.Instantiate<ItemDraggableVisualEffects>(prefab);
            instance.transform.parent = transform;
            instance.transform.localPosition = Vector3.zero;

            effectManager = instance;
        }

        effectManager.RenderController = sortedRendererController;
        effectManager.InitializeDraggingEffects(drag);
    }

    public override void ToggleObject(bool enabled)
    {
        base.ToggleObject(enabled);

        if (inputCollider != null)
        {
            inputCollider.enabled = enabled;
        }
    }

    /// <summary>
    /// Only an active item can be touched.
    /// </summary>
    public override void ToggleObject(ObjectState state, bool withChildren = false)
    {
        base.ToggleObject(state, withChildren);
        // The collider follows the state, so only an Active item receives touches.
        ToggleInputCollider(state == ObjectState.Active);
    }

    public void ToggleInputCollider(bool enabled)
    {
        if (inputCollider != null)
        {
            inputCollider.enabled = enabled;
        }
    }

    public bool IsWrapped()
    {
        // An item with no effect manager counts as not wrapped.
        return effectManager != null && effectManager.IsWrapped;
    }

    public Transform CachedTransform
    {
        get
        {
            if (cachedTransform == null)
            {
                cachedTransform = transform;
            }
            return cachedTransform;
        }
    }

    private Transform cachedTransform;

    /// <summary>
    /// Counts the items stacked in this one's attach areas, recursively. An item holding nothing
    /// returns 1, and one holding a single empty item returns 2; with several held items the
    /// deepest branch wins. Each possessed object must carry an ItemDraggable.
    /// </summary>
    public int GetStackingDepth()
    {
        int layer = 0;

        foreach (ActionAreaAttach area in GetSaveableAreas())
        {
            foreach (SaveableObject item in area.PossessedObjects)
            {
                ItemDraggable paren = item.GetComponent<ItemDraggable>();

                int parentsLayer = paren.GetStackingDepth();

                if (parentsLayer > layer)
                {
                    layer = parentsLayer;
                }
            }
        }

        return layer + 1;
    }

    /// <summary>
    /// Defaults to z 42 for LeftHand, -42 for RightHand and 0 otherwise. The first rotationConfig
    /// entry with the same type replaces that, with its rotationY value going into z; for example a
    /// LeftHand entry with rotationY 30 yields (0, 0, 30).
    /// </summary>
    public virtual Vector3 GetRotationByType(ItemRotationType itemRotationType)
    {
        Vector3 rotation = Vector3.zero;
        if (itemRotationType == ItemRotationType.LeftHand)
        {
            rotation = new Vector3(0f, 0f, 42f);
        }
        else if (itemRotationType == ItemRotationType.RightHand)
        {
            rotation = new Vector3(0f, 0f, -42f);
        }

        foreach (ItemRotationConfig config in rotationConfig)
        {
            if (config.itemRotationType == itemRotationType)
            {
                rotation = new Vector3(0f, 0f, config.rotationY);
                break;
            }
        }

        return rotation;
    }

    public virtual void SetDragPlane(DPPlane dragPlane)
    {
        drag.DragAreaController.fallbackPlane = dragPlane;
    }

    public virtual void SetDragCamera(Camera cam)
    {
        drag.Settings.raycastCamera = cam;
    }

    public virtual void OnItemTriggeredArea(ActionArea area)
    {
    }

    /// <summary>
    /// Ends the drag through the drag component; ItemDraggableFrontPlan relies on this to empty its
    /// in-use list.
    /// </summary>
    public void ReleaseImmidiately()
    {
        drag.ForceStopDragging();
    }

    protected override void OnItemAttachedToOwnedArea(ActionAreaAttach area, ItemDraggable item)
    {
        base.OnItemAttachedToOwnedArea(area, item);

        // Passes this item's current cooking state to the newly attached item and to everything
        // nested in it; this is skipped outside play mode.
        if (Application.isPlaying)
        {
            ToggleCookingOnItem(item, effectManager.IsCooking);
        }
    }

    protected override void OnItemDetachedFromOwnedArea(ActionAreaAttach area, ItemDraggable item)
    {
        base.OnItemDetachedFromOwnedArea(area, item);
        // A detached item always stops cooking, along with every item nested in it.
        ToggleCookingOnItem(item, false);
    }

    /// <summary>
    /// Recurses through ToggleCookingAttachedItemChildren, so the effect reaches every level of a
    /// stack; the cast there requires every possessed object to be an ItemDraggable.
    /// </summary>
    private void ToggleCookingOnItem(ItemDraggable item, bool canCook)
    {
        if (item != null)
        {
            if (item.EffectManager != null)
            {
                if (canCook)
                {
                    item.EffectManager.StartCookingEffect();
                }
                else
                {
                    item.EffectManager.StopCookingEffect();
                }
            }

            ToggleCookingAttachedItemChildren(item, canCook);
        }
    }

    private void ToggleCookingAttachedItemChildren(ItemDraggable item, bool canCook)
    {
        foreach (ActionAreaAttach area in item.GetSaveableAreas())
        {
            foreach (SaveableObject attachedItem in area.PossessedObjects)
            {
                ToggleCookingOnItem((ItemDraggable)attachedItem, canCook);
            }
        }
    }

    /// <summary>
    /// Unsubscribing before subscribing keeps each handler registered once even if Initialize runs
    /// again. Without a DPDrag2D only an error is logged.
    /// </summary>
    private void InitializeDrag()
    {
        drag = GetComponent<DPDrag2D>();

        if (drag != null)
        {
            drag.OnDragStart -= OnDragStart;
            drag.OnDragging -= OnDragging;
            drag.OnDragEnd -= OnDragEnd;

            drag.OnDragStart += OnDragStart;
            drag.OnDragging += OnDragging;
            drag.OnDragEnd += OnDragEnd;

            drag.Settings.moveSpeed = 3f;
        }
        else
            Debug.LogError("Draggable item with name " + name + " is missing dragscript.");
    }

    private void OnDragStart(DPDrag drag)
    {
        FireEvent(OnItemDragStart);
        HandleOnDragStartSpecificActions();
    }

    /// <summary>
    /// Resets rotation, scales up if enabled, makes the camera follow the item, and plays the
    /// custom pick-up sound or, failing that, the general one.
    /// </summary>
    protected virtual void HandleOnDragStartSpecificActions()
    {
        transform.rotation = Quaternion.identity;

        if (scaleUpOnDrag)
        {
            // Kills any running tween first so a scale-down still in progress does not fight the
            // new scale-up.
            TryKillScaleSequence();
            scaleSequence = ItemTweener.ScaleUpItemDraggable(this);
        }

        LocalSceneManager.Instance.CameraController.AddDynamicTarget(this);

        if (onDragStartSound != null)
        {
            ItemSoundManager.Instance.PlayCustomItemSound(onDragStartSound.name, transform);
        }
        else
        {
            ItemSoundManager.Instance.PlayGeneralPickUp(transform);
        }
    }

    private void OnDragging(DPDrag drag)
    {
        FireEvent(OnItemDragging);
        HandleOnDraggingSpecificActions();
    }

    protected virtual void HandleOnDraggingSpecificActions()
    {
        // Runs on every drag update, but the dragging sound starts only on the first update of a
        // drag.
        TriggerHooverAreas();

        if (onDraggingSound != null && onDraggingSoundId == -1)
        {
            onDraggingSoundId = ItemSoundManager.Instance.PlayCustomItemSound(onDraggingSound.name, transform);
        }
    }

    private void OnDragEnd(DPDrag drag)
    {
        FireEvent(OnItemDragEnd);
        HandleOnDragEndSpecificActions();
    }

    protected virtual void HandleOnDragEndSpecificActions()
    {
        // Attachment is attempted before the scale-down starts and before the camera stops
        // following the item.
        TryToAttach();

        if (scaleUpOnDrag)
        {
            TryKillScaleSequence();
            scaleSequence = ItemTweener.ScaleDownItemDraggable(this);
        }

        LocalSceneManager.Instance.CameraController.RemoveDynamicTarget(this);

        if (onDraggingSoundId != -1)
        {
            ItemSoundManager.Instance.StopCustomItemSound(onDraggingSoundId);
            onDraggingSoundId = -1;
        }
    }

    /// <summary>
    /// Casts forward from the single raycast transform only, in unsorted order. Each accepting area
    /// other than this item's own slots is notified, both on the area and through
    /// OnHoveringOverArea.
    /// </summary>
    protected virtual void TriggerHooverAreas()
    {
        List<ActionArea> hitActionAreas;

        if (SortedRaycaster.RaycastForwardUnsorted(raycastTransform.position, raycastMask, out hitActionAreas))
        {
            foreach (ActionArea area in hitActionAreas)
            {
                if (IsOwnSlot(area))
                {
                    continue;
                }

                if (area.CanItemTriggerHooverArea(this))
                {
                    area.OnItemHovering(this);
                    OnHoveringOverArea(area);
                }
            }
        }
    }

    protected virtual void OnHoveringOverArea(ActionArea area)
    {
    }

    public virtual void TryToAttach(bool isTriggerAnimalHand = true)
    {
        // True searches every area type; false ignores ActionAreaAnimalHandSlot so the item cannot
        // land in an animal's hand.
        TryToAttach(isTriggerAnimalHand ? new List<Type>() : new List<Type> { typeof(ActionAreaAnimalHandSlot) });
    }

    /// <summary>
    /// The same search, skipping the areas whose type is listed; an item that finds no area falls
    /// down onto fallDownPosition when one is given.
    /// </summary>
    public void TryToAttach(List<Type> ignoredAreaTypes, Vector2? fallDownPosition = null)
    {
        List<ActionArea> hitActionAreas;
        List<RaycastHit2D> hits;

        bool hasTriggeredAreasAbove = false;

        // Forward casts use every raycast transform in multi mode and the single one otherwise.
        // The results come back sorted, and hits[i] is the hit that produced hitActionAreas[i].
        if (raycastMultipleTransforms)
        {
            for (int i = 0; i < raycastTransforms.Count; ++i)
            {
                raycastOrigins[i] = raycastTransforms[i].position;
            }

            SortedRaycaster.RaycastForwardSorted(raycastOrigins, raycastMask, out hitActionAreas, out hits);
        }
        else
        {
            SortedRaycaster.RaycastForwardSorted(raycastTransform.position, raycastMask, out hitActionAreas, out hits);
        }

        if (hitActionAreas != null)
        {
            // attach to activating areas above
            for (int i = 0; i < hitActionAreas.Count; ++i)
            {
                if (IsOwnSlot(hitActionAreas[i]))
                {
                    continue;
                }

                if (ignoredAreaTypes.Contains(hitActionAreas[i].GetType()))
                {
                    continue;
                }
                
                // The first area whose TriggerAction accepts the item ends the search, and later
                // areas are not tried.
                hasTriggeredAreasAbove = hitActionAreas[i].TriggerAction(this, true, hits[i].point);

                if (hasTriggeredAreasAbove)
                {
                    break;
                }
            }
        }

        // fall onto an activating area below
        if (!hasTriggeredAreasAbove)
        {
            // The downward pass always casts from the single raycast transform.
            if (SortedRaycaster.RaycastDownUnsorted(raycastTransform.position, raycastMask, out hitActionAreas, out hits))
            {
                for (int i = 0; i < hitActionAreas.Count; ++i)
                {
                    if (IsOwnSlot(hitActionAreas[i]))
                    {
                        continue;
                    }

                    if (ignoredAreaTypes.Contains(hitActionAreas[i].GetType()))
                    {
                        continue;
                    }
                    
                    hasTriggeredAreasAbove = hitActionAreas[i].TriggerAction(this, true, hits[i].point);

                    if (hasTriggeredAreasAbove)
                    {
                        break;
                    }
                }
            }
        }

        // FallDown casts again, considers only attach areas and does not apply ignoredAreaTypes.
        if (!hasTriggeredAreasAbove)
        {
            FallDown(fallDownPosition);
        }
    }

    /// <summary>
    /// Tries each ActionAreaAttach below the item, except its own slots, until one accepts it. A
    /// given desiredPosition is used for every candidate in place of the hit point. If none
    /// accepts, nothing happens.
    /// </summary>
    public void FallDown(Vector2? desiredPosition = null)
    {
        List<ActionAreaAttach> hitActionAreas;
        List<RaycastHit2D> hits;

        if (SortedRaycaster.RaycastDownUnsorted(raycastTransform.position, raycastMask, out hitActionAreas, out hits))
        {
            for (int i = 0; i < hitActionAreas.Count; ++i)
            {
                if (IsOwnSlot(hitActionAreas[i]))
                {
                    continue;
                }

                if (hitActionAreas[i].TriggerAction(this, true, desiredPosition != null ? desiredPosition : hits[i].point))
                {
                    return;
                }
            }
        }
    }

    public void OnAttachedToArea(ActionArea area)
    {
        parent = area.Owner;

        if (area is ActionAreaAnimalHandSlot)
        {
            HandleOnAttachedToAnimalHand();
        }
    }

    public void OnDetachedFromArea(ActionArea area)
    {
        // Cleared only when the detaching area belongs to the current parent, so a late detach
        // from an earlier owner does not wipe a newer attachment.
        if (Parent == area.Owner)
        {
            parent = null;
        }

        if (area is ActionAreaAnimalHandSlot)
        {
            HandleOnDetachedFromAnimalHand();
        }
    }

    protected virtual void HandleOnAttachedToAnimalHand()
    {
        FireEvent(OnItemAttachedToAnimalHand);
    }

    protected virtual void HandleOnDetachedFromAnimalHand()
    {
        FireEvent(OnItemDetachedFromAnimalHand);
    }

    protected void FireEvent(DraggableItemHandler eventToFire)
    {
        // An event with no subscribers is null and is skipped.
        if (eventToFire != null)
        {
            eventToFire(this);
        }
    }

    protected void TryKillScaleSequence()
    {
        // IsActive prevents killing a tween that has already finished or been killed.
        if (scaleSequence != null && scaleSequence.IsActive())
        {
            scaleSequence.Kill();
        }
    }
}
