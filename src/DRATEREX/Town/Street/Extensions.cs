/*
 * Scene behaviours for a street setting: a washing machine that stores items and their remaining
 * drip time, a chair that steps through seat heights, small helpers for camera moves and position
 * copying, and attach-area subclasses that add visuals, sounds or item effects when items arrive,
 * leave or hover. Most overrides call the base hook first and then add their own reaction, playing
 * sounds through LocalSceneManager.Instance.SoundPlayer. The washing machine's door flow runs
 * ToggleTheDoor, then a delayed OnDoorAnimationComplete, then StartWash. Its save data carries the
 * door state and the drip-time dictionary.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;

namespace DRATEREX.Town.Street
{
    /// <summary>
    /// Items dropped into washArea are hidden and kept there. Closing the door with items inside
    /// sets each item's drip time to 5 seconds and, after the first click, rocks the machine.
    /// Dragging from the open machine pulls items back out in last-in, first-out order and resumes
    /// their dripping.
    /// </summary>
    public class StreetHouse1WashingMachine : SaveableObjectStatic
    {
        [SerializeField]
        Transform washingMachineTransform;
        [SerializeField]
        ActionAreaAttach washArea;
        [SerializeField]
        DoorMechanism doorMechanism;
        [SerializeField]
        GameObject switchOn;
        [SerializeField]
        GameObject doorCollider;
        [SerializeField]
        SVGImporter.SVGRenderer svgBack;
        [SerializeField]
        SVGImporter.SVGRenderer svgFront;
        [SerializeField]
        SVGImporter.SVGRenderer svgDoor;

        /// <summary>
        /// Set by the first OnClick and never cleared. Until then StartWash only records drip
        /// times, so a wash set off by ApplySaveData closing the door plays no sound or shake.
        /// </summary>
        bool initialized;
        /// <summary>
        /// True only while the shake coroutine runs; OnClick ignores clicks during that time, so
        /// the door cannot open mid-wash.
        /// </summary>
        bool isWashing;
        /// <summary>
        /// Maps an item's UniqueDataID to its seconds of dripping left. GetSaveData hands this same
        /// dictionary instance to the save data, and ApplySaveData replaces it with the saved one.
        /// </summary>
        Dictionary<string, float> washedItemDic = new Dictionary<string, float>();

        /// <summary>
        /// Half a degree around z. Each shake step negates it, so the machine rocks between +0.5
        /// and -0.5 degrees. After 24 flips (an even count) it ends on its starting sign.
        /// </summary>
        Vector3 rotateAngle = new Vector3(0f, 0f, 0.5f);

        /// <summary>
        /// The door is toggled only when the saved state differs. A toggle that closes the door
        /// also schedules OnDoorAnimationComplete, so restoring a closed door with items inside
        /// records a wash.
        /// </summary>
        public override void ApplySaveData(SaveData data)
        {
            var saveData = (StreetHouse1WashingMachineData)data;

            this.washedItemDic = saveData.washedItemDic;

            if (this.doorMechanism.IsOpen != saveData.isOpen)
            {
                this.ToggleTheDoor();
            }
        }

        public override SaveData GetSaveData()
        {
            var data = new StreetHouse1WashingMachineData(base.GetSaveData());

            data.isOpen = this.doorMechanism.IsOpen;
            data.washedItemDic = this.washedItemDic;

            return data;
        }

        /// <summary>
        /// Only a positive drip time is stored. All three effects are stopped because the item is
        /// about to be hidden inside the machine.
        /// </summary>
        protected override void OnItemAttachedToOwnedArea(ActionAreaAttach area, ItemDraggable item)
        {
            base.OnItemAttachedToOwnedArea(area, item);

            if (area == this.washArea)
            {
                var dripLeftTime = item.EffectManager.GetDrippingLeftTime();
                if (dripLeftTime > 0f)
                {
                    this.AddWashedItem(item.UniqueDataID, dripLeftTime);
                }

                item.EffectManager.StopDrippingEffect();
                item.EffectManager.StopSteamingEffect();
                item.EffectManager.StopSparkleEffect();
            }
        }

        /// <summary>
        /// At three or more items the machine closes itself. Before closing, the door is sorted one
        /// above the front layer so it draws over the contents while it swings shut.
        /// </summary>
        protected override void OnItemInPositionInOwnedArea(ActionAreaAttach area, ItemDraggable item)
        {
            base.OnItemInPositionInOwnedArea(area, item);

            if (area == this.washArea)
            {
                item.gameObject.SetActive(false);

                if (area.PossessedObjects.Count >= 3)
                {
                    if (this.doorMechanism.IsOpen)
                    {
                        this.svgDoor.sortingOrder = this.svgFront.sortingOrder + 1;
                    }
                    this.CloseTheDoor();
                }
            }
        }


        /// <summary>
        /// The first click only arms effects for later washes; it still toggles the door like any
        /// other click.
        /// </summary>
        public void OnClick()
        {
            if (!initialized)
            {
                initialized = true;
            }

            if (!isWashing)
            {
                ToggleTheDoor();
            }
        }

        /// <summary>
        /// Takes the most recently added item and releases it from washArea. It places the item at
        /// the touch point and passes the hit to the item's first raycast receiver so the drag
        /// continues under the finger. RemoveWashedItem returns -1 for an unknown item, which
        /// starts no dripping; a washed item gets back its 5 seconds.
        /// </summary>
        public void OnWashingMachineDrag(ZenvoRix.DPRaycastHit hit)
        {
            if (this.doorMechanism.IsOpen && this.washArea.PossessedObjects.Count > 0)
            {
                var item = (ItemDraggable)this.washArea.PossessedObjects[this.washArea.PossessedObjects.Count - 1];

                this.washArea.InterruptAction(item);
                item.transform.position = hit.worldPosition;
                item.Drag.Settings.raycastReceivers[0].OnReceiverTouch(hit);
                item.gameObject.SetActive(true);

                var dripLeftTime = RemoveWashedItem(item.UniqueDataID);
                if (dripLeftTime > 0f)
                {
                    item.EffectManager.StartDrippingEffect(dripLeftTime);
                }
            }
        }

        /// <summary>
        /// ToggleTheDoor schedules this 1 second after a closing toggle. The door collider follows
        /// the open state, and a wash starts only if the door is shut with something inside. An
        /// open door is drawn just above the back layer, so it sorts behind the front instead of
        /// over it.
        /// </summary>
        public void OnDoorAnimationComplete()
        {
            doorCollider.SetActive(this.doorMechanism.IsOpen);

            if(!this.doorMechanism.IsOpen && washArea.PossessedObjects.Count > 0)
            {
                StartWash();
            }

            if (this.doorMechanism.IsOpen)
            {
                this.svgDoor.sortingOrder = this.svgBack.sortingOrder + 1;
            }
        }

        /// <summary>
        /// Every possessed item gets a drip time of 5 seconds, overwriting any value it had. The
        /// audible and visible part runs only after the first click.
        /// </summary>
        void StartWash()
        {
            foreach (SaveableObject item in this.washArea.PossessedObjects)
            {
                AddWashedItem(((ItemDraggable)item).UniqueDataID, 5f);
            }
            if (this.initialized)
            {
                LocalSceneManager.Instance.SoundPlayer.Play("WashingMachine", this.transform);
                isWashing = true;
                switchOn.SetActive(true);
                StartCoroutine(ShakingWashingMachine());
            }
        }

        /// <summary>
        /// 24 steps of 0.1 seconds, about 2.4 seconds of rocking. The rotation is then zeroed so
        /// the machine does not rest tilted, and isWashing is cleared.
        /// </summary>
        IEnumerator ShakingWashingMachine()
        {
            for (int i = 0; i < 24; i++)
            {
                rotateAngle = -rotateAngle;

                washingMachineTransform.localEulerAngles = rotateAngle;

                yield return new WaitForSeconds(0.1f);
            }
            washingMachineTransform.localEulerAngles = Vector3.zero;

            WashFinished();
        }

        void WashFinished()
        {
            switchOn.SetActive(false);
            isWashing = false;
        }

        /// <summary>
        /// Inserts the item or overwrites its existing entry, so duplicate IDs never throw.
        /// </summary>
        void AddWashedItem(string itemUniqueDataID, float time)
        {
            if (this.washedItemDic.ContainsKey(itemUniqueDataID))
            {
                this.washedItemDic[itemUniqueDataID] = time;
            }
            else
            {
                this.washedItemDic.Add(itemUniqueDataID, time);
            }
        }

        /// <summary>
        /// Returns the stored time and forgets the item. It returns -1 when the item has no entry,
        /// which callers treat the same as no time left.
        /// </summary>
        float RemoveWashedItem(string itemUniqueDataID)
        {
            var time = -1f;

            if (this.washedItemDic.ContainsKey(itemUniqueDataID))
            {
                time = this.washedItemDic[itemUniqueDataID];
                this.washedItemDic.Remove(itemUniqueDataID);
            }

            return time;
        }

        /// <summary>
        /// Guards against toggling, which would open an already closed door.
        /// </summary>
        void CloseTheDoor()
        {
            if (this.doorMechanism.IsOpen)
            {
                this.ToggleTheDoor();
            }
        }

        /// <summary>
        /// When the door is open, this toggle closes it. It raises the door above the front layer
        /// and schedules OnDoorAnimationComplete for 1 second later. An opening toggle schedules
        /// nothing here.
        /// </summary>
        void ToggleTheDoor()
        {
            if (this.doorMechanism.IsOpen)
            {
                this.svgDoor.sortingOrder = this.svgFront.sortingOrder + 1;
                Invoke("OnDoorAnimationComplete", 1f);
            }

            this.doorMechanism.ToggleDoor();
        }
    }

    /// <summary>
    /// Each touch advances to the next entry of seatLevels and tweens the seat's local Y to it over
    /// duration with InOutQuad easing. currentLevel starts at 0, so the first touch goes to index
    /// 1. With three levels, index 2 wraps back to 0.
    /// </summary>
    public class StreetHouse1WorkingChair : SaveableObjectStatic
    {
        [SerializeField]
        Transform seatTransform;
        [SerializeField]
        List<float> seatLevels;
        [SerializeField]
        float duration;

        int currentLevel;
        DG.Tweening.Tweener seatTweener;

        /// <summary>
        /// Kills a tween that is still alive so DOTween does not keep driving the seat transform
        /// after this component is gone.
        /// </summary>
        void OnDestroy()
        {
            if (this.seatTweener != null)
            {
                this.seatTweener.Kill();
            }
        }

        public void OnTouch()
        {
            // Touches are ignored while the seat is still moving, so levels cannot be skipped
            // mid-tween.
            if (this.seatTweener != null && this.seatTweener.IsPlaying())
            {
                return;
            }
            currentLevel++;
            if (currentLevel >= seatLevels.Count)
            {
                currentLevel = 0;
            }

            var yPosition = seatLevels[currentLevel];

            // Kills the previous, finished tween before a new one replaces it in seatTweener.
            if (this.seatTweener != null)
            {
                this.seatTweener.Kill();
            }
            this.seatTweener = seatTransform.DOLocalMoveY(yPosition, duration);
            this.seatTweener.SetEase(DG.Tweening.Ease.InOutQuad);

            LocalSceneManager.Instance.SoundPlayer.Play("OfficeChair", this.transform);
        }
    }

    /// <summary>
    /// Gives the scene camera controller's floor moves instance methods on a component, reached
    /// through LocalSceneManager.Instance at call time.
    /// </summary>
    public class CameraControllerHelper : MonoBehaviour
    {
        public void MoveToPreviousFloorLevel()
        {
            LocalSceneManager.Instance.CameraController.MoveToPreviousFloorLevel();
        }

        public void MoveToNextFloorLevel()
        {
            LocalSceneManager.Instance.CameraController.MoveToNextFloorLevel();
        }
    }

    /// <summary>
    /// Every frame, source is moved to target's world position, so source follows target. Nothing
    /// happens while either reference is unassigned.
    /// </summary>
    public class TransformFollow : MonoBehaviour
    {
        [SerializeField]
        Transform source;
        [SerializeField]
        Transform target;

        void Update()
        {
            if (this.source == null || this.target == null)
            {
                return;
            }
            this.source.position = this.target.position;
        }
    }

    /// <summary>
    /// Adds serialized events after the base positioning, positioned and interrupted hooks, each
    /// receiving the item.
    /// </summary>
    public class ActionAreaAttachEventSlot : ActionAreaAttachSlot
    {
        [SerializeField]
        protected ItemDraggableEvent PositionItemPlay;

        [SerializeField]
        protected ItemDraggableEvent OnItemPositionedPlay;

        [SerializeField]
        protected ItemDraggableEvent OnActionInterruptedPlay;

        /// <summary>
        /// When true, PositionItemPlay fires only for tweened positioning; instant positioning
        /// skips it.
        /// </summary>
        [SerializeField]
        private bool invokeWhenUseTween;

        protected override void PositionItem(ItemDraggable itemDraggable, bool useTween, Vector2? desiredPosition = null)
        {
            base.PositionItem(itemDraggable, useTween, desiredPosition);
            if (this.invokeWhenUseTween && !useTween)
            {
                return;
            }
            this.PositionItemPlay.Invoke(itemDraggable);
        }

        protected override void OnItemPositioned(ItemDraggable itemDraggable)
        {
            base.OnItemPositioned(itemDraggable);
            this.OnItemPositionedPlay.Invoke(itemDraggable);
        }

        protected override void OnActionInterrupted(ItemDraggable itemDraggable)
        {
            base.OnActionInterrupted(itemDraggable);
            this.OnActionInterruptedPlay.Invoke(itemDraggable);
        }
    }

    /// <summary>
    /// The area collider is switched off right after base initialization, so the slot takes no
    /// further items through its collider.
    /// </summary>
    public class ActionAreaAttachSlotOneTimeUse : ActionAreaAttachSlot
    {
        public override void Initialize()
        {
            base.Initialize();

            this.areaCollider.enabled = false;
        }
    }

    /// <summary>
    /// A bath area whose availability follows a shower curtain. Clicking the closed curtain opens
    /// it and activates the area. Clicking the open curtain closes it and deactivates the area.
    /// Each item placed in the bath gets a delayed splash and a mud cleaning when it lands.
    /// </summary>
    public class ActionAreaBath : ActionAreaAttach
    {
        /// <summary>
        /// One pending splash: the item and the Time.time at which its move into the bath should
        /// finish.
        /// </summary>
        class SplashData
        {
            public ItemDraggable item;
            public float time;
        }

        [SerializeField]
        SVGImporter.StreetSVGAnimator openShowerCurtainAnimator;
        [SerializeField]
        SVGImporter.StreetSVGAnimator closeShowerCurtainAnimator;
        [SerializeField]
        BoxCollider2D openedShowerCurtainCollider;
        [SerializeField]
        BoxCollider2D closedShowerCurtainCollider;
        [SerializeField]
        EffectController waterSplashEffect;
        [SerializeField]
        StreetHouse1BathWater bathWater;

        List<SplashData> splashDataList = new List<SplashData>();

        [SerializeField]
        ActionAreaAttach bathTopArea;

        public override void Initialize()
        {
            base.Initialize();
            // Removing the handler before adding it keeps repeated Initialize calls from
            // subscribing OnInited more than once.
            LocalSceneManager.Instance.OnSceneInitialized -= OnInited;
            LocalSceneManager.Instance.OnSceneInitialized += OnInited;
        }

        /// <summary>
        /// After scene initialization the bath starts inactive, matching a closed curtain.
        /// </summary>
        void OnInited()
        {
            ToggleArea(Core.ObjectState.InActive);
        }

        /// <summary>
        /// Both curtain colliders stay disabled while the close animation plays;
        /// OnShowerCurtainClosePlayedOver re-enables the closed one, so the curtain cannot be
        /// clicked mid-animation.
        /// </summary>
        public void OnShowerCurtainOpenedClick()
        {
            LocalSceneManager.Instance.SoundPlayer.Play("ShowerCurtain", this.transform);
            closeShowerCurtainAnimator.Restart();
            closeShowerCurtainAnimator.gameObject.SetActive(true);
            openShowerCurtainAnimator.gameObject.SetActive(false);
            openedShowerCurtainCollider.enabled = false;
            closedShowerCurtainCollider.enabled = false;
            ToggleArea(Core.ObjectState.InActive);
        }

        /// <summary>
        /// Mirror of the open-curtain click. Here the open animation plays, and the area and
        /// bathTopArea become active.
        /// </summary>
        public void OnShowerCurtainClosedClick()
        {
            LocalSceneManager.Instance.SoundPlayer.Play("ShowerCurtain", this.transform);
            openShowerCurtainAnimator.Restart();
            openShowerCurtainAnimator.gameObject.SetActive(true);
            closeShowerCurtainAnimator.gameObject.SetActive(false);
            closedShowerCurtainCollider.enabled = false;
            openedShowerCurtainCollider.enabled = false;
            ToggleArea(Core.ObjectState.Active);
        }

        public void OnShowerCurtainOpenPlayedOver()
        {
            openedShowerCurtainCollider.enabled = true;
        }

        public void OnShowerCurtainClosePlayedOver()
        {
            closedShowerCurtainCollider.enabled = true;
        }

        /// <summary>
        /// Applies the same state to bathTopArea, so the two areas are always toggled together.
        /// </summary>
        public override void ToggleArea(Core.ObjectState state, bool withChildren = true)
        {
            base.ToggleArea(state, withChildren);
            this.bathTopArea.ToggleArea(state, withChildren);
        }

        /// <summary>
        /// For each positioned item, queues a splash entry and schedules PlaySplashEffect and
        /// CleanMud for the moment the item's move is expected to end. One queued entry matches
        /// each scheduled call.
        /// </summary>
        protected override void PositionItem(ItemDraggable itemDraggable, bool useTween, Vector2? desiredPosition = null)
        {
            base.PositionItem(itemDraggable, useTween, desiredPosition);

            if (waterSplashEffect != null)
            {
                var moveTime = ItemTweener.GetMoveTime(itemDraggable.transform.position, this.transform.position);

                splashDataList.Add(new SplashData()
                {
                    time = Time.time + moveTime,
                    item = itemDraggable
                });

                Invoke("PlaySplashEffect", moveTime);

                InvokeHelper.Invoke(CleanMud, itemDraggable as Core.IMudVisual, moveTime);
            }
        }

        /// <summary>
        /// Sorts the queue by arrival time and consumes the earliest entry. Each scheduled call
        /// uses one entry, so splashes follow arrival order even when items are dropped close
        /// together. The effect plays only when the bath holds water, moved horizontally to the
        /// item's x.
        /// </summary>
        void PlaySplashEffect()
        {
            splashDataList.Sort(delegate (SplashData x, SplashData y)
            {
                return x.time < y.time ? -1 : 1;
            });
            var data = splashDataList[0];
            splashDataList.RemoveAt(0);

            if (bathWater.isHasWater)
            {
                var position = this.waterSplashEffect.transform.position;
                position.x = data.item.transform.position.x;
                this.waterSplashEffect.transform.position = position;

                this.waterSplashEffect.Play();

                LocalSceneManager.Instance.SoundPlayer.Play("WaterSplash", waterSplashEffect.transform);
            }
        }

        /// <summary>
        /// The item was passed with "as", so it arrives null when it does not implement IMudVisual;
        /// the check skips those items.
        /// </summary>
        void CleanMud(Core.IMudVisual mud)
        {
            if (mud != null)
            {
                mud.CleanItemMud();
            }
        }
    }

    /// <summary>
    /// Shows the bed as occupied (frame 1) while an item is positioned and empty (frame 0) after it
    /// is taken away.
    /// </summary>
    public class ActionAreaBed : ActionAreaAttachSlot
    {
        [SerializeField]
        SVGImporter.SVGFrameAnimator Pillow;

        [SerializeField]
        SVGImporter.SVGFrameAnimator Quilt;

        protected override void OnItemPositioned(ItemDraggable itemDraggable)
        {
            base.OnItemPositioned(itemDraggable);

            SetBedState(1);
        }

        protected override void OnActionInterrupted(ItemDraggable itemDraggable)
        {
            base.OnActionInterrupted(itemDraggable);

            SetBedState(0);
        }

        /// <summary>
        /// Either animator may be left unassigned; Unity's bool conversion of a component skips the
        /// missing one.
        /// </summary>
        void SetBedState(int state)
        {
            if (this.Pillow)
            {
                this.Pillow.frameIndex = state;
            }

            if (this.Quilt)
            {
                this.Quilt.frameIndex = state;
            }
        }
    }

    /// <summary>
    /// Disables an item's SortingGroup while the item is held by this area and re-enables it on
    /// release. Items without a SortingGroup are left alone.
    /// </summary>
    public class ActionAreaCancelSortGroup : ActionAreaAttach
    {
        protected override void OnActionTriggered(ItemDraggable itemDraggable)
        {
            base.OnActionTriggered(itemDraggable);
            ToggleItemSortingGroup(itemDraggable, false);
        }

        protected override void OnActionInterrupted(ItemDraggable itemDraggable)
        {
            base.OnActionInterrupted(itemDraggable);
            ToggleItemSortingGroup(itemDraggable, true);
        }

        void ToggleItemSortingGroup(ItemDraggable itemDraggable, bool on)
        {
            var sortingGroup = itemDraggable.GetComponent<UnityEngine.Rendering.SortingGroup>();
            if (sortingGroup != null)
            {
                sortingGroup.enabled = on;
            }
        }
    }

    /// <summary>
    /// Remembers the item lying on the board. An iron hovering over the area steams that item and
    /// keeps the ironing sound alive.
    /// </summary>
    public class ActionAreaIroningBoard : ActionAreaAttachSlot
    {
        ItemDraggable currentItem;
        /// <summary>
        /// Also assigned again in Initialize, so the compared name is the enum member's string form
        /// either way.
        /// </summary>
        string IronName = House1Items.Iron.ToString();

        public override void Initialize()
        {
            base.Initialize();
            this.IronName = House1Items.Iron.ToString();
        }

        protected override void OnItemPositioned(ItemDraggable itemDraggable)
        {
            base.OnItemPositioned(itemDraggable);
            this.currentItem = itemDraggable;
        }

        protected override void OnActionInterrupted(ItemDraggable itemDraggable)
        {
            base.OnActionInterrupted(itemDraggable);
            this.currentItem = null;
        }

        /// <summary>
        /// Each hover call restarts 3 seconds of steaming. It starts the sound only if it is not
        /// already playing, and pushes the stop back by 0.2 seconds. The sound therefore lasts
        /// while hover calls keep coming and fades out about 0.2 seconds after they end.
        /// </summary>
        public override void OnItemHovering(ItemDraggable item)
        {
            this.currentItem.EffectManager.StartSteamingEffect(3f);

            if (!LocalSceneManager.Instance.SoundPlayer.IsSoundPlaying("IroningTool"))
            {
                LocalSceneManager.Instance.SoundPlayer.Play("IroningTool", this.transform);
            }

            CancelInvoke("StopPlayIroningSound");
            Invoke("StopPlayIroningSound", 0.2f);
        }

        /// <summary>
        /// OnItemHovering uses currentItem without a check. This gate requires it to be set and the
        /// hovering item to be the iron, compared by item name string.
        /// </summary>
        public override bool CanItemTriggerHooverArea(ItemDraggable item)
        {
            return this.currentItem != null && ItemTypeHelper.GetItemName(item.ItemId) == this.IronName;
        }

        void StopPlayIroningSound()
        {
            LocalSceneManager.Instance.SoundPlayer.Stop("IroningTool", 0.2f);
        }
    }

    /// <summary>
    /// A faucet slot. Toggle switches the water effect, tap sound and switch frame. While the
    /// faucet is on, the held item and any hovering drinkable are filled with liquidColor.
    /// </summary>
    public class ActionAreaSink : ActionAreaAttachSlot
    {
        [SerializeField]
        EffectController water;
        [SerializeField]
        SVGImporter.SVGFrameAnimator waterSwitch;
        [SerializeField]
        Color liquidColor;

        bool isFaucetOn;
        /// <summary>
        /// -1 means no tap sound is being tracked; otherwise it is the ID returned by
        /// SoundPlayer.Play, used to stop that exact sound.
        /// </summary>
        int waterSoundID = -1;

        public override void OnItemHovering(ItemDraggable itemDraggable)
        {
            base.OnItemHovering(itemDraggable);
            if (isFaucetOn)
            {
                FillItem(itemDraggable);
            }
        }

        protected override void OnItemPositioned(ItemDraggable itemDraggable)
        {
            base.OnItemPositioned(itemDraggable);

            if (itemDraggable.EffectManager != null)
            {
                itemDraggable.EffectManager.StopDrippingEffect();
                itemDraggable.EffectManager.StopSteamingEffect();
            }
        }

        protected override void OnActionInterrupted(ItemDraggable itemDraggable)
        {
            base.OnActionInterrupted(itemDraggable);
        }

        public void Toggle()
        {
            this.isFaucetOn = !this.isFaucetOn;

            if (this.isFaucetOn)
            {
                this.water.Play();
                this.waterSoundID = LocalSceneManager.Instance.SoundPlayer.Play("Tap", this.transform);

                // Turning the faucet on fills the first item already in the slot, so an item
                // placed before the water starts still gets filled.
                if (this.possessedObjects.Count > 0)
                {
                    var item = (ItemDraggable)this.possessedObjects[0];
                    FillItem(item);
                }
            }
            else
            {
                this.water.Stop();
                
                if(this.waterSoundID != -1)
                {
                    LocalSceneManager.Instance.SoundPlayer.Stop(this.waterSoundID, 0.5f);
                    this.waterSoundID = -1;
                }
            }

            if (this.waterSwitch != null)
            {
                this.waterSwitch.frameIndex = (this.isFaucetOn == false) ? 0 : 1;
            }
        }

        /// <summary>
        /// Only unwrapped drinkables are filled. The type test and the GetComponent check both
        /// guard the call to Fill.
        /// </summary>
        void FillItem(ItemDraggable item)
        {
            if (item is ItemDrinkable == true && item.IsWrapped() == false)
            {
                var args = item.GetComponent<ItemDrinkable>();
                if (args != null)
                {
                    args.Fill(this.liquidColor);
                }
            }
        }
    }

    /// <summary>
    /// Shows linkedPaper while the box holds any item and hides it once the last item leaves. A
    /// touch on the box pulls out the first held item and starts dragging it.
    /// </summary>
    public class ActionAreaToiletPaperBox : ActionAreaAttach
    {
        [SerializeField]
        GameObject linkedPaper;

        public override void Initialize()
        {
            base.Initialize();
            this.linkedPaper.SetActive(false);
        }

        protected override void OnItemPositioned(ItemDraggable itemDraggable)
        {
            base.OnItemPositioned(itemDraggable);

            if (!this.linkedPaper.activeSelf)
            {
                this.linkedPaper.SetActive(true);
            }
        }

        protected override void OnActionInterrupted(ItemDraggable itemDraggable)
        {
            base.OnActionInterrupted(itemDraggable);

            if (this.possessedObjects.Count <= 0)
            {
                this.linkedPaper.SetActive(false);
            }
        }

        ItemDraggable GetPaper()
        {
            if (this.possessedObjects.Count > 0)
            {
                return (ItemDraggable)this.possessedObjects[0];
            }
            return null;
        }

        /// <summary>
        /// Moves the paper to the box's parent so it stops following the box. It is placed at the
        /// touch point, and the hit goes to its first raycast receiver, which continues the drag
        /// from there.
        /// </summary>
        public void OnTouch(ZenvoRix.DPRaycastHit hit)
        {
            var paper = GetPaper();
            if (paper != null)
            {
                paper.transform.parent = this.transform.parent;
                paper.transform.position = hit.worldPosition;
                paper.Drag.Settings.raycastReceivers[0].OnReceiverTouch(hit);
            }
        }
    }

    /// <summary>
    /// A positioned item is wrapped in a take-away box and jumps to a random point inside
    /// areaDestination. When the jump ends, the item is released from this area and forced into
    /// targetArea. Its input collider stays off during the jump and comes back on afterwards.
    /// </summary>
    public class ActionAreaWrapItem : ActionAreaAttach
    {
        [SerializeField]
        protected EffectController OnWrapItemParticle;
        [SerializeField]
        protected ActionAreaAttach targetArea;
        [SerializeField]
        protected Collider2D areaDestination;

        protected override void OnItemPositioned(ItemDraggable itemDraggable)
        {
            itemDraggable.EffectManager.WrapItem(Core.WrapEffectType.TakeAwayBox);
            LocalSceneManager.Instance.SoundPlayer.Play("TakeAway");

            // The jump uses a height of 0.6 and lasts 0.5 seconds. The hand-off to targetArea runs
            // only in the completion callback.
            itemDraggable.transform.DOJump(this.GetRandomTweenDestination(), 0.6f, 0, 0.5f).OnComplete(() =>
            {
                this.TryAttackItemToBoard(itemDraggable);
            });
            
            itemDraggable.ToggleInputCollider(false);
            ItemSoundManager.Instance.PlayGeneralWrapping(this.transform);

            if(this.OnWrapItemParticle)
            {
                this.OnWrapItemParticle.Play();
            }
        }
        
        /// <summary>
        /// Picks a uniform random point within the collider's world bounds, with z set to 0.
        /// </summary>
        Vector3 GetRandomTweenDestination()
        {
            Vector2 destMin, destMax;
            destMin = this.areaDestination.bounds.min;
            destMax = this.areaDestination.bounds.max;

            return new Vector3(Random.Range(destMin.x, destMax.x), Random.Range(destMin.y, destMax.y), 0);
        }

        /// <summary>
        /// Because &amp;&amp; binds tighter than ||, an item passes when it clears both the size
        /// and type filters or when an enabled id filter accepts it. A disabled size or type filter
        /// counts as passed. For example, a wrong size but an accepted id still passes.
        /// </summary>
        bool CanItemBeWrapped(ItemDraggable item)
        {
            bool isSizeFiltered = !this.IsFilteredBySize() || this.IsItemSizeAccepted(item.Size);
            bool isTypeFiltered = !this.IsFilteredByItemType() || this.IsItemTypeAccepted(item);
            bool isIdFiltered = this.IsFilteredByItemId() && this.IsItemIdAccepted(item);

            return isSizeFiltered && isTypeFiltered || isIdFiltered;
        }

        /// <summary>
        /// Interrupts this area's hold first, then forces targetArea to take the item, then
        /// restores input.
        /// </summary>
        void TryAttackItemToBoard(ItemDraggable item)
        {
            this.OnActionInterrupted(item);
            this.targetArea.ForceTriggerAction(item);
            item.ToggleInputCollider(true);
        }

    }

    /// <summary>
    /// While an animal sits here, particles play, the seat is registered with
    /// InstrumentMusicPlayer, and the animal looks happy. Interruption reverses all three.
    /// </summary>
    public class StreetRestaurantPianoSeat : ActionAreaAttachSlot, Core.IInstrument
    {
        [SerializeField]
        EffectController particles;
        [SerializeField]
        Core.InstrumentType instrumentType;

        protected override void OnActionTriggered(ItemDraggable itemDraggable)
        {
            base.OnActionTriggered(itemDraggable);
            this.particles.Play();

            Core.InstrumentMusicPlayer.Instance.AddInstrument(this);

            var animal = (Animal)itemDraggable;
            if (animal != null)
            {
                animal.AnimalVisual.SetFace(AnimalFaceType.Happy, 0f);
            }
        }

        protected override void OnActionInterrupted(ItemDraggable itemDraggable)
        {
            base.OnActionInterrupted(itemDraggable);
            this.particles.Stop();

            Core.InstrumentMusicPlayer.Instance.RemoveInstrument(this);

            var animal = (Animal)itemDraggable;
            if (animal != null)
            {
                animal.AnimalVisual.SetFace(AnimalFaceType.Normal, 0f);
            }
        }

        /// <summary>
        /// Explicit interface member: callers reach it only through Core.IInstrument, and it
        /// returns the serialized instrumentType.
        /// </summary>
        Core.InstrumentType Core.IInstrument.GetInstrumentType()
        {
            return instrumentType;
        }
    }

    /// <summary>
    /// Plays the base jump sound and then an extra "DuckBaby" sound at this transform.
    /// </summary>
    public class StreetParkBabyDuck : StreetParkDuck
    {
        protected override void PlayJumpSound()
        {
            base.PlayJumpSound();

            LocalSceneManager.Instance.SoundPlayer.Play("DuckBaby", this.transform);
        }
    }
}
