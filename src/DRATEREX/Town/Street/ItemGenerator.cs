/*
 * Base for spots that hand out items from a pool area. DoGenerate takes the first object the pool
 * holds and stops the pool's action on it. It then places it at the generate position, activates
 * it and sorts it relative to a reference object. Last, it raises OnItemGenerated. Subclasses
 * choose when to generate by overriding DoInitialize, which runs after the sorting proxy and
 * position are set up.
 */
using System.Collections.Generic;
using DRATEREX.Town.Core;
using UnityEngine;

namespace DRATEREX.Town.Street
{
    public abstract class ItemGenerator : MonoBehaviour, IInitializeable, ZenvoRix.IDPRaycastReceiverSortingProxy
    {
        /// <summary>
        /// Raised with each item after it is placed, activated and sorted.
        /// </summary>
        public System.Action<ItemDraggable> OnItemGenerated;
		
        [SerializeField]
        private ActionAreaAttach itemPool;
        [SerializeField]
        private GameObject sortingReference;
        /// <summary>
        /// Added to the reference's order in layer: a reference order of 5 and a relative order of
        /// 2 give 7.
        /// </summary>
        [SerializeField]
        private int relativeOrder;
        [SerializeField]
        private Transform generatePosition;

        private ZenvoRix.IDPRaycastReceiverSortingProxy sortingProxy;
        private bool enableGenerate = true;

        void IInitializeable.Initialize()
        {
            if (sortingReference != null)
            {
                sortingProxy = sortingReference.GetComponent<ZenvoRix.IDPRaycastReceiverSortingProxy>();
            }

            // Without an assigned position, items appear at the generator itself.
            if(generatePosition == null)
            {
				generatePosition = transform;
			}
			
            DoInitialize();
        }

        int ZenvoRix.IDPRaycastReceiverSortingProxy.GetSortingLayerValue()
        {
            // Without a sorting reference, layer and order are both 0 and relativeOrder is not
            // applied.
            return sortingProxy == null ? 0 : sortingProxy.GetSortingLayerValue();
        }

        int ZenvoRix.IDPRaycastReceiverSortingProxy.GetOrderInLayer()
        {
            return sortingProxy == null ? 0 : sortingProxy.GetOrderInLayer() + relativeOrder;
        }

        protected virtual void DoInitialize()
        {

        }

        public void ToggleEnableGenerato(bool on)
        {
            enableGenerate = on;
        }

        protected bool DoGenerate(out ItemDraggable item)
        {
            item = null;
            // Disabled generation or an empty pool returns false with the item left null.
            if (enableGenerate && TryGetItem(out item))
            {
                // Reparenting and then zeroing local position and rotation snaps the item exactly
                // onto the generate point.
                item.transform.parent = generatePosition;
                item.transform.localPosition = Vector3.zero;
                item.transform.localRotation = Quaternion.identity;
                item.gameObject.SetActive(true);
                item.ToggleObject(ObjectState.Active, true);

                int sortingLayerValue = ((ZenvoRix.IDPRaycastReceiverSortingProxy)this).GetSortingLayerValue();
                int orderInLayer = ((ZenvoRix.IDPRaycastReceiverSortingProxy)this).GetOrderInLayer();
                item.SetSortingLayerValueAndOrder(sortingLayerValue, orderInLayer);

                if (OnItemGenerated != null)
                {
                    OnItemGenerated(item);
                }

            }
            return item != null;
        }

        private bool TryGetItem(out ItemDraggable item)
        {
            item = null;
            if (itemPool != null)
            {
                List<SaveableObject> objects = itemPool.PossessedObjects;
                if (objects.Count > 0)
                {
                    item = objects[0] as ItemDraggable;
                    // Stops the pool area's action on the item before it is handed out.
                    itemPool.InterruptAction(item);
                }
            }
            return item != null;
        }
    }
}
