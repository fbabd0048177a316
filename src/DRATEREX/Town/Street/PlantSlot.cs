using System;
using System.Collections.Generic;
using DRATEREX.Town.Core;
using UnityEngine;
using ZenvoRix;

namespace DRATEREX.Town.Street
{
    /// <summary>
    /// One garden slot. A seed bag that the slot accepts, dropped on it while it is empty, sends a
    /// seed of the slot's kind into the ground and the slot is seeded with a random plant; the bag
    /// itself goes on to the areas below. While the plant light is on, a sown slot grows one stage
    /// every growInterval seconds up to the plant's last graphic. A tap on a grown plant harvests a
    /// flower or a vegetable from the garden's item pools and empties the slot.
    /// </summary>
    public class PlantSlot : ActionArea
    {
        [SerializeField] private PlantGrowManage growManage;
        [SerializeField] private PlantSeedTypeEnum slotSeedType;
        [SerializeField] private Transform plantPoint;
        [SerializeField] private DPRaycastReceiver receiver;
        [SerializeField] private float growInterval = 3f;

        private PlantSlotStateEnum currentPlantState = PlantSlotStateEnum.Empty;
        private PlantSeedTypeEnum currentSeedType;
        private PlantTypeEnum currentPlantType;
        private PlantGrowLogic plant;
        private PlantSeed flyingSeed;
        private bool isFullyGrown;
        private bool isLightOn;
        private float growTimer;
        private WeakDelegate<SwitchStatusEnum> weakLightState;

        public PlantSlotStateEnum CurrentPlantState
        {
            get { return currentPlantState; }
        }

        public PlantSeedTypeEnum CurrentSeedType
        {
            get { return currentSeedType; }
        }

        public PlantTypeEnum CurrentPlantType
        {
            get { return currentPlantType; }
        }

        private void Awake()
        {
            weakLightState = new WeakDelegate<SwitchStatusEnum>(new WeakReference(this), OnPlantLightState);
            EventManager.instance.AddListener(EventDefineEnum.PlantLightState, weakLightState);
        }

        private void OnDestroy()
        {
            EventManager.instance.RemoveListener(EventDefineEnum.PlantLightState, weakLightState);
        }

        public override void Initialize()
        {
            base.Initialize();
            receiver.OnTouch -= HandleOnTouch;
            receiver.OnTouch += HandleOnTouch;
        }

        public bool HasSeed()
        {
            return currentPlantState != PlantSlotStateEnum.Empty;
        }

        /// <summary>
        /// Shows the state at once: from Stage01 on, the slot holds the plant of the given kinds at
        /// that stage; below it, no plant.
        /// </summary>
        public void SetSlotState(PlantSlotStateEnum state, PlantSeedTypeEnum seedType = PlantSeedTypeEnum.FlowerSeed, PlantTypeEnum plantType = PlantTypeEnum.Plant01)
        {
            currentPlantState = state;
            currentSeedType = seedType;
            currentPlantType = plantType;
            growTimer = 0f;
            isFullyGrown = false;

            if (state < PlantSlotStateEnum.Stage01)
            {
                ReturnPlant();
                return;
            }

            if (plant == null || plant.PlantSeedType != seedType || plant.SeedType != plantType)
            {
                ReturnPlant();
                plant = growManage.GetPlantItem(seedType, plantType);
                if (plant == null)
                {
                    return;
                }
                plant.transform.SetParent(plantPoint, false);
                plant.transform.localPosition = Vector3.zero;
                plant.gameObject.SetActive(true);
            }

            isFullyGrown = !plant.SetPlaneState(state);
        }

        /// <summary>
        /// Never keeps the bag: it returns false so that the bag goes on to the areas below.
        /// </summary>
        public override bool TriggerAction(ItemDraggable item, bool useTween = true, Vector2? desiredPosition = null)
        {
            if (item != null && CanItemTriggerArea(item) && !HasSeed() && flyingSeed == null && growManage.CanSeed(slotSeedType))
            {
                flyingSeed = growManage.PickUpSeed(slotSeedType, item.transform);
                flyingSeed.SeeedComplete = OnSeedLanded;
                flyingSeed.CanMoveToTarget(plantPoint.position, true);
                flyingSeed.StartMoveToTarget();
            }
            return false;
        }

        private void OnSeedLanded(PlantSeedTypeEnum seedType)
        {
            flyingSeed.SeeedComplete = null;
            growManage.ReleaseSeed(flyingSeed);
            flyingSeed = null;

            Array plantTypes = Enum.GetValues(typeof(PlantTypeEnum));
            PlantTypeEnum plantType = (PlantTypeEnum)plantTypes.GetValue(UnityEngine.Random.Range(0, plantTypes.Length));
            SetSlotState(PlantSlotStateEnum.Seeded, seedType, plantType);
        }

        private void OnPlantLightState(SwitchStatusEnum status)
        {
            isLightOn = status == SwitchStatusEnum.OpenStatus;
        }

        private void Update()
        {
            if (!isLightOn || !HasSeed() || isFullyGrown)
            {
                return;
            }

            growTimer += Time.deltaTime;
            if (growTimer >= growInterval)
            {
                SetSlotState(currentPlantState + 1, currentSeedType, currentPlantType);
            }
        }

        private void HandleOnTouch(DPRaycastHit hit)
        {
            if (HasSeed() && isFullyGrown)
            {
                Harvest();
            }
        }

        /// <summary>
        /// The harvest is a free (inactive) item of the garden's FlowerItemPool or VeggieItemPool;
        /// with none left the plant stays.
        /// </summary>
        private void Harvest()
        {
            bool isFlower = currentSeedType == PlantSeedTypeEnum.FlowerSeed;
            Transform pool = growManage.transform.Find(isFlower ? "FlowerItemPool" : "VeggieItemPool");
            ItemDraggable harvest = null;
            for (int i = 0; pool != null && i < pool.childCount && harvest == null; i++)
            {
                if (!pool.GetChild(i).gameObject.activeSelf)
                {
                    harvest = pool.GetChild(i).GetComponent<ItemDraggable>();
                }
            }

            if (harvest == null)
            {
                return;
            }

            if (isFlower)
            {
                growManage.GetFlowerItem((ItemFlower)harvest, currentPlantType);
            }
            else
            {
                growManage.GetVeggie((ItemConsumable)harvest, currentPlantType);
            }

            harvest.transform.position = plantPoint.position;
            harvest.gameObject.SetActive(true);
            harvest.Initialize();
            SetSlotState(PlantSlotStateEnum.Empty);
            harvest.TryToAttach(new List<Type> { typeof(PlantSlot) });
        }

        private void ReturnPlant()
        {
            if (plant != null)
            {
                growManage.GiveBackPlantItem(plant);
                plant = null;
            }
        }
    }
}
