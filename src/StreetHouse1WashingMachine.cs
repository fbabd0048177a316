/*
 * Washing machine that hides stored items and keeps each item's remaining dripping time by ID,
 * saved together with the door state. Items dropped in the wash area have their effects stopped
 * and any dripping time kept. Once three items are inside, the door closes. When a door animation
 * completes with the door closed and items inside, a wash starts: each item gets 5 s of dripping,
 * a sound plays and the machine shakes. Dragging on the open machine takes out the last item and
 * resumes its stored dripping.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using ZenvoRix;
using SVGImporter;
using UnityEngine;

public class StreetHouse1WashingMachine : SaveableObjectStatic
{
    public class StreetHouse1WashingMachineData : SaveData
    {
        public bool isOpen;
        /// <summary>
        /// Maps item unique data IDs to the dripping seconds restored when that item is taken out.
        /// </summary>
        public Dictionary<string, float> washedItemDic;

        public StreetHouse1WashingMachineData(SaveData baseData)
        {
            UniqueId = baseData.UniqueId;
        }
    }

    [SerializeField]
    private Transform washingMachineTransform;
    [SerializeField]
    private ActionAreaAttach washArea;
    [SerializeField]
    private DoorMechanism doorMechanism;
    [SerializeField]
    private GameObject switchOn;
    [SerializeField]
    private GameObject doorCollider;
    [SerializeField]
    private SVGRenderer svgBack;
    [SerializeField]
    private SVGRenderer svgFront;
    [SerializeField]
    private SVGRenderer svgDoor;

    private bool isWashing;
    private Dictionary<string, float> washedItemDic = new Dictionary<string, float>();
    private Vector3 rotateAngle = new Vector3(0, 0, 0.5f);

    #region Save
    public override void ApplySaveData(SaveData data)
    {
        var washingMachineData = (StreetHouse1WashingMachineData)data;
        washedItemDic = washingMachineData.washedItemDic;
        // Toggling only on a mismatch reuses ToggleTheDoor, so its sorting adjustment also applies
        // when loading.
        if (doorMechanism.IsOpen != washingMachineData.isOpen)
        {
            ToggleTheDoor();
        }
    }

    public override SaveData GetSaveData()
    {
        var saveData = new StreetHouse1WashingMachineData(base.GetSaveData());
        saveData.isOpen = doorMechanism.IsOpen;
        saveData.washedItemDic = washedItemDic;
        return saveData;
    }
    #endregion

    #region Action
    protected override void OnItemAttachedToOwnedArea(ActionAreaAttach area, ItemDraggable item)
    {
        base.OnItemAttachedToOwnedArea(area, item);
        if (area == washArea)
        {
            float itemDrippingLeftTime = item.EffectManager.GetDrippingLeftTime();
            // Only items still dripping are recorded. A zero or negative time leaves any earlier
            // entry untouched.
            if (itemDrippingLeftTime > 0)
            {
                AddWashedItem(item.UniqueDataID, itemDrippingLeftTime);
            }
            item.EffectManager.StopDrippingEffect();
            item.EffectManager.StopSteamingEffect();
            item.EffectManager.StopSparkleEffect();
        }
    }

    protected override void OnItemInPositionInOwnedArea(ActionAreaAttach area, ItemDraggable item)
    {
        base.OnItemInPositionInOwnedArea(area, item);
        if (area == washArea)
        {
            // Positioned items are hidden; OnWashingMachineDrag reactivates them.
            item.gameObject.SetActive(false);
            // With three or more items, the door is raised above the front renderer and closed. A
            // wash may then start when OnDoorAnimationComplete runs.
            if (area.PossessedObjects.Count >= 3)
            {
                if (doorMechanism.IsOpen)
                {
                    svgDoor.sortingOrder = svgFront.sortingOrder + 1;
                }
                CloseTheDoor();
            }
        }
    }

    public void OnClick()
    {
        // Taps are ignored during a wash, so the door cannot be toggled mid-cycle.
        if (!isWashing)
        {
            ToggleTheDoor();
        }
    }

    public void OnWashingMachineDrag(DPRaycastHit hit)
    {
        if (doorMechanism.IsOpen && washArea.PossessedObjects.Count > 0)
        {
            // The item added last comes out first. It is interrupted in the wash area, placed at
            // the hit point, passed this hit through its first raycast receiver, and shown again.
            var item = (ItemDraggable)washArea.PossessedObjects[washArea.PossessedObjects.Count - 1];
            washArea.InterruptAction(item);
            item.transform.position = hit.worldPosition;
            item.Drag.Settings.raycastReceivers[0].OnReceiverTouch(hit);
            item.gameObject.SetActive(true);

            // RemoveWashedItem returns -1 for unknown IDs, so only items with a stored time resume
            // dripping.
            float itemDrippingLeftTime = RemoveWashedItem(item.UniqueDataID);
            if (itemDrippingLeftTime > 0)
            {
                item.EffectManager.StartDrippingEffect(itemDrippingLeftTime);
            }
        }
    }

    public void OnDoorAnimationComplete()
    {
        // The door collider is active only while the door is open.
        doorCollider.SetActive(doorMechanism.IsOpen);
        if (!doorMechanism.IsOpen && washArea.PossessedObjects.Count > 0)
        {
            StartWash();
        }
        //lower front door
        if (doorMechanism.IsOpen)
        {
            svgDoor.sortingOrder = svgBack.sortingOrder + 1;
        }
    }

    private void StartWash()
    {
        foreach (var item in washArea.PossessedObjects)
        {
            // Each item inside gets 5 s of dripping, replacing any stored time, so a washed item
            // drips once it is taken out.
            AddWashedItem(((ItemDraggable)item).UniqueDataID, 5);
        }
        LocalSceneManager.Instance.SoundPlayer.Play("WashingMachine", transform);
        isWashing = true;
        switchOn.SetActive(true);
        StartCoroutine(ShakingWashingMachine());
    }

    private IEnumerator ShakingWashingMachine()
    {
        // The angle flips between +0.5 and -0.5 degrees on z, 24 times at 0.1 s intervals, for
        // about 2.4 s of shaking. The rotation is then reset to zero.
        for (int i = 0; i < 24; i++)
        {
            rotateAngle = -rotateAngle;
            washingMachineTransform.localEulerAngles = rotateAngle;
            yield return new WaitForSeconds(0.1f);
        }
        washingMachineTransform.localEulerAngles = Vector3.zero;
        WashFinished();
    }

    private void WashFinished()
    {
        switchOn.SetActive(false);
        isWashing = false;
    }

    private void AddWashedItem(string itemUniqueDataID, float time)
    {
        // Existing IDs are overwritten, so the latest time wins.
        if (washedItemDic.ContainsKey(itemUniqueDataID))
        {
            washedItemDic[itemUniqueDataID] = time;
        }
        else
        {
            washedItemDic.Add(itemUniqueDataID, time);
        }
    }

    private float RemoveWashedItem(string itemUniqueDataID)
    {
        float time = -1;
        if (washedItemDic.ContainsKey(itemUniqueDataID))
        {
            time = washedItemDic[itemUniqueDataID];
            washedItemDic.Remove(itemUniqueDataID);
        }
        return time;
    }

    private void CloseTheDoor()
    {
        if (doorMechanism.IsOpen)
        {
            ToggleTheDoor();
        }
    }

    private void ToggleTheDoor()
    {
        if (doorMechanism.IsOpen)
        {
            // Before the door closes, it is drawn above the front renderer. After it opens,
            // OnDoorAnimationComplete places it above the back renderer.
            svgDoor.sortingOrder = svgFront.sortingOrder + 1;
        }
        doorMechanism.ToggleDoor();
    }
    #endregion
}
