using System;
using UnityEngine;

/// <summary>
/// A slot in a door to another place: an animal dropped in it is noted with the scene manager,
/// which moves it (with what it holds) into the target area of the target place when the scene
/// is saved.
/// </summary>
public class ActionAreaDoorPortal : ActionAreaAttachSlot
{
    [Serializable]
    public struct PortalData
    {
        public SaveableObject targetAnimal;
        public int targetSceneId;
        public string targetSceneAreaID;
    }

    [SerializeField]
    private int targetSceneId;

    [SerializeField]
    private string targetSceneAreaID;

    public override bool TriggerAction(ItemDraggable item, bool useTween = false, Vector2? desiredPosition = null)
    {
        bool triggered = base.TriggerAction(item, useTween, desiredPosition);

        if (triggered && item is Animal && possessedObjects.Contains(item))
        {
            PortalData portalData = new PortalData();
            portalData.targetAnimal = item;
            portalData.targetSceneId = targetSceneId;
            portalData.targetSceneAreaID = targetSceneAreaID;
            LocalSceneManager.Instance.NotifyAnimalTriggeredPortal(portalData);
        }

        return triggered;
    }
}
