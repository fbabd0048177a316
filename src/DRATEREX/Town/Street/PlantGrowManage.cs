/*
 * Runs the planting area: pools plant visuals and seed objects, caps how many flowers and
 * vegetables may be planted, turns plant types into harvest items, and saves and restores each
 * slot. Plant visuals are pooled per id built from seed type and plant type. The pools start with
 * three instances per prefab; GetPlantItem hands them out and GiveBackPlantItem takes them back.
 * Seeds come from a separate list, so a picked-up seed can be reused after ReleaseSeed. Loading
 * decodes each slot's id, counts the plant against the cap and sets the slot.
 */
using System.Collections.Generic;
using UnityEngine;
using DRATEREX.Town.Core;
using SVGImporter;

namespace DRATEREX.Town.Street
{
    public class PlantGrowManage : SaveableObjectStatic
    {
        [SerializeField] private PlantGrowLogic[] plantPrefabArray;
        [SerializeField] private ItemFlower itemFlower;
        [SerializeField] private ItemConsumable itemVeggie;
        [SerializeField] private Transform plantSeedParentTrans;
        [SerializeField] private Transform poolTrans;
        [SerializeField] private PlantSlot[] plantSlotArray;
        [SerializeField] private PlantSeed plantSeed;
        /// <summary>
        /// Keys are GetPlantId values; each list holds instances parked under poolTrans, ready to
        /// hand out.
        /// </summary>
        private Dictionary<int, List<PlantGrowLogic>> PlantPool;
        private List<PlantSeed> PlantSeedPool;

        public override void Initialize()
        {
            base.Initialize();
            // Pools are created only in play mode, so outside it PlantPool and PlantSeedPool are
            // not built here.
            if (Application.isPlaying)
            {
                PlantPool = new Dictionary<int, List<PlantGrowLogic>>(10);
                InitPool();
                PlantSeedPool = new List<PlantSeed>(1);
                // Popping from the empty list instantiates a seed, and pushing it back leaves one
                // seed ready under plantSeedParentTrans.
                PushSeedPool(PopSeedPool());
            }

            // Counts start from zero again and the caps flag is cleared, so the next CanSeed reads
            // the caps afresh.
            bInitMaxSeedCount = false;
            currentFlowerCount = 0;
            currentVeggieCount = 0;
        }

        private void OnDestroy()
        {
            PlantPool.Clear();
        }

        private bool bInitMaxSeedCount = false;
        private int maxFlowerCount;
        private int maxVeggieCount;
        
        private int currentFlowerCount;
        private int currentVeggieCount;
        

        public bool CanSeed(PlantSeedTypeEnum seedType, bool needAddCount = true)
        {
            // Caps are read lazily from the child counts of the FlowerItemPool and VeggieItemPool
            // children. After a read, the flag blocks further reads until Initialize clears it. If
            // both caps are still nonzero, nothing is read.
            if (!bInitMaxSeedCount)
            {
                if (maxFlowerCount == 0 || maxVeggieCount == 0)
                {
                    bInitMaxSeedCount = true;
                    maxFlowerCount = transform.Find("FlowerItemPool").childCount;
                    maxVeggieCount = transform.Find("VeggieItemPool").childCount;
                }
            }

            switch (seedType)
            {
                case PlantSeedTypeEnum.FlowerSeed:
                    // Planting is allowed while the count is below the cap; with 4 pool children,
                    // the fifth counted call returns false. With needAddCount false, it only
                    // checks and reserves no place.
                    if (currentFlowerCount < maxFlowerCount)
                    {
                        if (needAddCount)
                        {
                            currentFlowerCount++;
                        }
                        return true;
                    }
                    break;
                case PlantSeedTypeEnum.VeggieSeed:
                    if (currentVeggieCount < maxVeggieCount)
                    {
                        if (needAddCount)
                        {
                            currentVeggieCount++;
                        }
                        
                        return true;
                    }

                    break;
                // Any other seed type is never allowed.
                default:
                    return false;
            }

            return false;
        }

        public ItemFlower GetFlowerItem(ItemFlower mItemFlower, PlantTypeEnum mSeedType)
        {
            // The plant type is cast straight to the flower enum, so their numeric values must
            // line up; the passed item is changed and returned, not copied.
            mItemFlower.SetFlowerType((FlowerTypeEnum) mSeedType);
            return mItemFlower;
        }

        public ItemConsumable GetVeggie(ItemConsumable mItemVeggie, PlantTypeEnum mSeedType)
        {
            // Only Plant01 to Plant04 map to foods; any other type leaves the item's current food
            // type and still runs OnValidate.
            switch (mSeedType)
            {
                case PlantTypeEnum.Plant01:
                    mItemVeggie.SetFoodType(FoodItemTypes.Lettuce);
                    break;
                case PlantTypeEnum.Plant02:
                    mItemVeggie.SetFoodType(FoodItemTypes.Cauliflower);
                    break;
                case PlantTypeEnum.Plant03:
                    mItemVeggie.SetFoodType(FoodItemTypes.Tomato);
                    break;
                case PlantTypeEnum.Plant04:
                    mItemVeggie.SetFoodType(FoodItemTypes.Potato);
                    break;
            }

            mItemVeggie.OnValidate();
            return mItemVeggie;
        }

        public override void ApplySaveData(SaveData data)
        {
            PlantSaveData mPlantSaveData = (PlantSaveData) data;

            // haveSeeds is read by slot index, so it must have at least as many entries as
            // plantSlotArray.
            for (int i = 0; i < plantSlotArray.Length; i++)
            {
                var plantData = mPlantSaveData.haveSeeds[i];
                if (plantData.hasSeed)
                {
                    var mPlantSeedType = PlantSeedTypeEnum.FlowerSeed;
                    var mSeedType = PlantTypeEnum.Plant01;
                    GetPlantType(mPlantSaveData.haveSeeds[i].plantId, ref mPlantSeedType, ref mSeedType);
                    // A restored plant takes its place in the seed limit again.
                    CanSeed(mPlantSeedType);
                    plantSlotArray[i].SetSlotState((PlantSlotStateEnum) plantData.plantState, mPlantSeedType,
                        mSeedType);
                }
                else
                {
                    plantSlotArray[i].SetSlotState(PlantSlotStateEnum.Empty);
                }
            }

            // The base class gets the data only after every slot is set.
            base.ApplySaveData(data);
        }

        public override SaveData GetSaveData()
        {
            PlantSaveData mPlantSaveData = new PlantSaveData(base.GetSaveData());
            for (int i = 0; i < plantSlotArray.Length; i++)
            {
                if (plantSlotArray[i].HasSeed())
                {
                    mPlantSaveData.haveSeeds[i].hasSeed = true;
                    mPlantSaveData.haveSeeds[i].plantId =
                        GetPlantId(plantSlotArray[i].CurrentSeedType, plantSlotArray[i].CurrentPlantType);
                    mPlantSaveData.haveSeeds[i].plantState = (int) plantSlotArray[i].CurrentPlantState;
                }
                else
                {
                    mPlantSaveData.haveSeeds[i].hasSeed = false;
                    // Empty slots store id -1 and state 0; ApplySaveData never decodes that id
                    // because hasSeed is false.
                    mPlantSaveData.haveSeeds[i].plantId = -1;
                    mPlantSaveData.haveSeeds[i].plantState = 0;
                }
            }

            return mPlantSaveData;
        }

        public PlantSeed PickUpSeed(PlantSeedTypeEnum seedType, Transform seedAttchTrans)
        {
            // A pooled seed is reused when one exists, otherwise a new one is made; it stays out
            // of the pool until ReleaseSeed.
            var mPlantSeed = PopSeedPool();

            mPlantSeed.SetSeedInfo(seedType);

            mPlantSeed.transform.SetParent(seedAttchTrans);
            mPlantSeed.transform.localPosition = Vector3.zero;
            return mPlantSeed;
        }

        public void ReleaseSeed(PlantSeed mPlantSeed)
        {
            // A null seed is logged and ignored rather than added to the pool.
            if (mPlantSeed == null)
            {
                Debug.LogError(" the seed is null ");
                return;
            }

            PushSeedPool(mPlantSeed);
        }

        private void PushSeedPool(PlantSeed mPlantSeed)
        {
            mPlantSeed.transform.SetParent(plantSeedParentTrans);
            mPlantSeed.transform.localPosition = Vector3.zero;
            PlantSeedPool.Add(mPlantSeed);
        }

        private PlantSeed PopSeedPool()
        {
            PlantSeed mPlantSeed;
            if (PlantSeedPool.Count > 0)
            {
                // Seeds are taken from the front of the list and pushed at the back.
                mPlantSeed = PlantSeedPool[0];
                PlantSeedPool.RemoveAt(0);
            }
            else
            {
                mPlantSeed = Instantiate(plantSeed, plantSeedParentTrans);
            }

            return mPlantSeed;
        }

        public PlantGrowLogic GetPlantItem(PlantSeedTypeEnum mPlantSeedType, PlantTypeEnum mSeedType)
        {
            var mPlantId = GetPlantId(mPlantSeedType, mSeedType);
            PlantGrowLogic mPlant = null;
            List<PlantGrowLogic> mPlantList;
            // An id with no pool list yields null after logging. An empty list is refilled by
            // instantiating the prefab whose id matches, and that instance is handed out, not kept
            // in the list.
            if (!PlantPool.TryGetValue(mPlantId, out mPlantList))
            {
                Debug.LogError("don't have the Id ");
            }
            else
            {
                if (mPlantList.Count > 0)
                {
                    mPlant = mPlantList[0];
                    mPlantList.RemoveAt(0);
                }
                else
                {
                    for (int i = 0; i < plantPrefabArray.Length; i++)
                    {
                        if (GetPlantId(plantPrefabArray[i].PlantSeedType, plantPrefabArray[i].SeedType) == mPlantId)
                        {
                            mPlant = CreatePlant(plantPrefabArray[i]);
                        }
                    }
                }
            }

            return mPlant;
        }

        public void GiveBackPlantItem(PlantGrowLogic plant)
        {
            // With worldPositionStays false, the plant keeps its local transform values under
            // poolTrans; an id seen for the first time gets a new list.
            plant.transform.SetParent(poolTrans, false);

            int mPlantId = GetPlantId(plant.PlantSeedType, plant.SeedType);
            List<PlantGrowLogic> mPlantList;
            if (!PlantPool.TryGetValue(mPlantId, out mPlantList))
            {
                List<PlantGrowLogic> mNewList = new List<PlantGrowLogic>();
                mNewList.Add(plant);
                mPlantList = mNewList;
                PlantPool.Add(mPlantId, mPlantList);
            }
            else
            {
                mPlantList.Add(plant);
            }
        }

        private void InitPool(int poolCount = 3)
        {
            PlantGrowLogic mTempPlant = null;
            for (int i = 0; i < plantPrefabArray.Length; i++)
            {
                // Each prefab gets poolCount instances; the list is keyed by the id of the last
                // one created, and Dictionary.Add throws if two prefabs produce the same id.
                List<PlantGrowLogic> mTempPlantList = new List<PlantGrowLogic>(poolCount);
                for (int k = 0; k < poolCount; k++)
                {
                    mTempPlant = CreatePlant(plantPrefabArray[i]);
                    mTempPlantList.Add(mTempPlant);
                }

                if (mTempPlant != null)
                {
                    PlantPool.Add(GetPlantId(mTempPlant.PlantSeedType, mTempPlant.SeedType), mTempPlantList);
                }
                else
                {
                    Debug.LogError(" tempPlant == null ");
                }
            }
        }

        private PlantGrowLogic CreatePlant(PlantGrowLogic plant)
        {
            PlantGrowLogic mPlantGrowLogic = Instantiate(plant, poolTrans);
            return mPlantGrowLogic;
        }

        private int GetPlantId(PlantSeedTypeEnum mPlantSeedType, PlantTypeEnum mSeedType)
        {
            // Packs both enums into one int: seed type 1 with plant type 2 gives 1*10 + 2 + 1 =
            // 13, and seed type 0 with plant type 0 gives 1; plant type values must stay below 10
            // for GetPlantType to decode them.
            return (int) mPlantSeedType * 10 + (int) mSeedType + 1;
        }

        private void GetPlantType(int plantId, ref PlantSeedTypeEnum mPlantSeedType, ref PlantTypeEnum mSeedType)
        {
            // Reverses GetPlantId: id 13 gives (13 - 1) / 10 = 1 and (13 - 1) % 10 = 2.
            mPlantSeedType = (PlantSeedTypeEnum) ((plantId - 1) / 10);
            mSeedType = (PlantTypeEnum) ((plantId - 1) % 10);
        }
    }
}
