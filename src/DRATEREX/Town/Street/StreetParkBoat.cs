/*
 * A boat that bobs on the water, carries animals in its seats, and can be dragged once at least
 * one animal is seated. Seat attach and detach events keep the animals list current: each attach
 * puts the drag into move mode, and the detach that empties the list returns it to idle. While the
 * boat is dragged, the seated animals become dynamic camera targets, and they are removed again
 * when the drag ends. A drag start also plays a splash and a boat sound unless they are already
 * running. Initialize wires these events, points the drag at the main camera and starts an endless
 * bobbing tween.
 */
using DRATEREX.Town.Core;
using ZenvoRix;
using DG.Tweening;
using UnityEngine;
using System.Collections.Generic;
namespace DRATEREX.Town.Street
{
    public class StreetParkBoat : MonoBehaviour, IInitializeable
    {
        [SerializeField]
        ActionAreaAttachSlot[] seats;
        [SerializeField]
        EffectController splash;
        [SerializeField]
        DPDrag2D drag;
        List<ItemDraggable> animals=new List<ItemDraggable>();
        public void Initialize()
        {
            ListenToSeatEvent();
            drag.Settings.raycastCamera = LocalSceneManager.Instance.CameraController.MainCamera;
            // Removing each handler before adding it means a second Initialize call does not
            // register the drag handlers twice.
            drag.OnDragStart -= HandleOnDragStart;
            drag.OnDragStart += HandleOnDragStart;
            drag.OnDragEnd -= HandleOnDragEnd;
            drag.OnDragEnd += HandleOnDragEnd;
            StartFloating();
        }
        private void OnDestroy()
        {
            // Kills every tween on this transform without completing it, including the endless
            // float loop.
            transform.DOKill(false);
        }
        void StartFloating()
        {
            // The target is 0.1 below the current local position, and the yoyo loop never ends, so
            // the boat moves between its start height and 0.1 lower, taking 1 s each way.
            Vector3 targetPos = transform.localPosition;
            targetPos.y -= 0.1f;
            transform.DOLocalMove(targetPos,1.0f).SetEase(Ease.InOutSine).SetLoops(-1,LoopType.Yoyo);
        }
        
        void ListenToSeatEvent()
        {
            for (int i = 0; i < seats.Length; i++)
            {
                seats[i].OnItemAttached += OnAnimalAttached;
                seats[i].OnItemDetached += OnAnimalDetached;
            }
        }
        void HandleOnDragStart(DPDrag drag)
        {
            PlayAttachEffect();
            TryAddAnimalToCameraNavigation();
        }
        void HandleOnDragEnd( DPDrag drag)
        {
            TryRemoveAnimalFromCameraNavigation();
        }
        void OnAnimalAttached(ActionAreaAttach area, ItemDraggable animal)
        {
            animals.Add(animal);
            EnableDrag();
        }
        void OnAnimalDetached(ActionAreaAttach area, ItemDraggable animal)
        {
            // The camera target is dropped here as well, because an animal that leaves in the
            // middle of a drag is no longer in the list when the drag-end loop runs.
            LocalSceneManager.Instance.CameraController.RemoveDynamicTarget(animal);
            animals.Remove(animal);
            // Dragging stays enabled while any animal remains; only the detach that leaves the
            // list empty sets the drag back to idle.
            if (animals.Count == 0)
            {
               DisableDrag();
            }
        }       
        void PlayAttachEffect()
        {
            // Both checks stop repeated drag starts from restarting the splash or stacking another
            // boat sound.
            if (!splash.isPlaying())
            {
                splash.Play(0);
            }
            if (!LocalSceneManager.Instance.SoundPlayer.IsSoundPlaying("PedalBoat"))
            {
                LocalSceneManager.Instance.SoundPlayer.Play("PedalBoat", transform);
            }
        }
        void EnableDrag()
        {
            drag.SetMode(DPDragModeType.MoveTransform);
        }
        void DisableDrag()
        {
            drag.SetMode(DPDragModeType.Idle);
        }
        void TryAddAnimalToCameraNavigation()
        {
            for (int i = 0; i < animals.Count; i++)
            {
                LocalSceneManager.Instance.CameraController.AddDynamicTarget(animals[i]);
            }
        }
        void TryRemoveAnimalFromCameraNavigation()
        {
            for (int i = 0; i < animals.Count; i++)
            {
                LocalSceneManager.Instance.CameraController.RemoveDynamicTarget(animals[i]);
            }
        }
    }
}
