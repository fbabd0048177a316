/*
 * Abstract base for scene objects that carry save data and own interaction areas. Initialize sets
 * things up in order. Areas found on the same GameObject join the owned list, the sorted renderer
 * is set up, and each owned area is initialized and given this object as owner. Extra
 * initializeables are then initialized unless already covered, and attach-area events are routed
 * to overridable hooks. Save data is created through the subclass's NewSaveData the first time
 * SaveData is read, and ApplySaveData swaps in loaded data.
 */
using System.Collections.Generic;
using UnityEngine;
using DRATEREX.Signal;
using EasyEditor;
using ZenvoRix;
using DRATEREX.Town.Core;

public abstract class SaveableObject : MonoBehaviour, IDPRaycastReceiverSortingProxy, ISortingProxy, IInitializeable {
    [SerializeField] protected SortedRendererController sortedRendererController;

    [SerializeField]
    protected List<ActionArea> ownedAreas = new List<ActionArea>();
    
    [SerializeField]
    protected List<GameObject> ownedAdditionalInitializeables = new List<GameObject>();
    
    /// <summary>
    /// Backing field for SaveData; it stays null until it is first read or applied.
    /// </summary>
    private SaveData saveData;
    protected int maxSortingOrder;
    
    public int MaxSortingOrder {
        get { 
            return maxSortingOrder;
        }
    }
    //getters from savedata
    public string UniqueDataID {
        get {
            // This reads through SaveData, so calling the getter can create new save data through
            // NewSaveData.
            return SaveData.UniqueId;
        }
    }
    
    public int DefaultLocationID {
        get {
            return SaveData.DefaultLocationId;   
        }
    }
    
    /// <summary>
    /// Passes the flag to each owned area; with no areas, nothing happens.
    /// </summary>
    public virtual void ToggleObject(bool enabled) {
        ownedAreas.ForEach(delegate(ActionArea area) {
            area.ToggleArea(enabled);
        });
    }

    /// <summary>
    /// The owned areas take the state; withChildren passes it on to what they hold.
    /// </summary>
    public virtual void ToggleObject(ObjectState state, bool withChildren = false) {
        ownedAreas.ForEach(delegate(ActionArea area) {
            area.ToggleArea(state, withChildren);
        });
    }
    
    public virtual void Initialize() {
        // This runs first so that areas on this GameObject are in ownedAreas before they are
        // initialized and before the additional list is checked against them.
        FindAndAddDirectLinkedArea();
        
        if(sortedRendererController) {
            sortedRendererController.Initialize();
        } 
        
        foreach(ActionArea area in ownedAreas) {
            area.Initialize();
            area.Owner = this;
        }

        InitializeAdditionalObjects();
        ListenToOwnedAreaActions();
    }

    public virtual void Reset() {
    }

    /// <summary>
    /// Three cases are skipped because they are handled elsewhere: an owned ActionArea, a
    /// SaveableObject or ObjectBase sitting directly under an owned area, and the sorted renderer
    /// controller already initialized in Initialize. Every other IInitializeable component on each
    /// listed GameObject is initialized.
    /// </summary>
    private void InitializeAdditionalObjects() {
        foreach(GameObject addInit in ownedAdditionalInitializeables) {
            IInitializeable[] initObjects = addInit.GetComponents<IInitializeable>();

            foreach(IInitializeable init in initObjects) {

                //if child is actionarea and otherwise in owned areas dont initialize or add.
                if(init is ActionArea && ownedAreas.Contains((ActionArea)init)) {
                    continue;
                }

                //if initializeable is child of a already owned area dont initialize.
                if((init is SaveableObject || init is ObjectBase)) {
                    if(IsInitializableChildOfArea(addInit)) {
                        continue;
                    }
                }
                
                if(init is SortedRendererController && sortedRendererController == (SortedRendererController)init) {
                    continue;
                }
                
                init.Initialize();
            }
        }
    }
    
    /// <summary>
    /// Only the direct parent is checked, so a deeper descendant of an area returns false.
    /// </summary>
    private bool IsInitializableChildOfArea(GameObject initializable) {
        foreach(ActionArea area in ownedAreas) {
            //if init is child of an areagenerals, deny adding.
            if(initializable.transform.parent == area.transform) {
                return true;
            }
        }
        
        return false;
    }
    
    public virtual void SetSortingLayerValueAndOrder(int sortingLayerValue, int sortingOrder) {
        if(sortedRendererController) {
            maxSortingOrder = sortedRendererController.SetSortingLayerAndRelativeSortingOrder(sortingLayerValue, sortingOrder);
        }
        else {
            // int.MinValue marks that nothing was sorted, so any other sorting order compares
            // above it.
            maxSortingOrder = int.MinValue;
        }
    }

    public int GetSortingLayerValue() {
        if(sortedRendererController) {
            return sortedRendererController.GetBottomSortingLayerValue();
        }
        return 0;
    }

    public int GetOrderInLayer() {
        if(sortedRendererController) {
            return sortedRendererController.GetBottomOrderInLayer();
        }
        return 0;
    }
    
    /// <summary>
    /// Only ActionAreaAttach areas raise these events. Each one is wired to the virtual hooks
    /// below, which do nothing unless overridden.
    /// </summary>
    private void ListenToOwnedAreaActions() {
        List<ActionAreaAttach> areas = GetSaveableAreas();

        foreach(var area in areas) {
            area.OnItemAttached += OnItemAttachedToOwnedArea;
            area.OnItemInPosition += OnItemInPositionInOwnedArea;
            area.OnItemDetached += OnItemDetachedFromOwnedArea;
            area.OnItemIsHovering += OnItemHoveringInOwnedArea;
        }
    }
    
    protected virtual void OnItemAttachedToOwnedArea(ActionAreaAttach area, ItemDraggable item) {
    }
    
    protected virtual void OnItemInPositionInOwnedArea(ActionAreaAttach area, ItemDraggable item) {
    }
    
    protected virtual void OnItemDetachedFromOwnedArea(ActionAreaAttach area, ItemDraggable item) {
    }
    
    protected virtual void OnItemHoveringInOwnedArea(ActionAreaAttach area, ItemDraggable item) {
    }

    //Savable Datapart
    public SaveData SaveData {
        // The subclass's NewSaveData runs on first access, which may come before ApplySaveData;
        // ApplySaveData then replaces what was created.
        get {
            if(saveData == null) {
                saveData = NewSaveData();
            }
            return saveData;
        }
        set {
            saveData = value;
        }
    }
    
    protected abstract SaveData NewSaveData();

    public virtual void ApplySaveData(SaveData data) {
        saveData = data;
    }
    
    public virtual SaveData GetSaveData() {
        return SaveData;
    }
    
    /// <summary>
    /// The base node wraps only this object and passes null as the second argument; overrides can
    /// return a fuller tree.
    /// </summary>
    public virtual HierarchyData GetHierarchyData() {
        return new HierarchyData(this,null);
    }
    //eoo Savable Datapart
    
    private void FindAndAddDirectLinkedArea() {
        ActionArea[] localAreas = GetComponents<ActionArea>();
        
        if(localAreas == null || localAreas.Length == 0) {
            return;
        }
        
        if(ownedAreas == null) {
            ownedAreas = new List<ActionArea>();
        }
        
        // Only areas not already listed are added, so areas assigned in the inspector are not
        // duplicated.
        foreach(ActionArea area in localAreas) {
            if(ownedAreas.Contains(area) == false) {
                ownedAreas.Add(area);
            }
        }
    }
    
    public List<ActionAreaAttach> GetSaveableAreas() {
        List<ActionAreaAttach> saveableAreas = new List<ActionAreaAttach>();
        
        foreach(ActionArea area in ownedAreas) {
            if(area is ActionAreaAttach) {
                saveableAreas.Add((ActionAreaAttach)area);
            }
        }

        return saveableAreas;
    }
}
