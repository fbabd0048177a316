/*
 * Keeps one item waiting at its spot. Once the scene finishes initializing it generates an item,
 * and as soon as the player starts dragging that item it generates the next one.
 */
using UnityEngine;
using DRATEREX.Town.Core;

namespace DRATEREX.Town.Street
{
    public class ItemAutoGenerator : ItemGenerator
    {
        [SerializeField]
        private ActionAreaAttach targetArea;
        protected ItemDraggable currentItem;
        [SerializeField]
        private bool generateOnInitialize = true;

        protected override void DoInitialize()
        {
            // Subscribes only in play mode and when generating on initialize is enabled.
            if (Application.isPlaying && generateOnInitialize)
            {
                LocalSceneManager.Instance.OnSceneInitialized += TryGenerateItem;
            }
        }

        private void OnDestroy()
        {
            LocalSceneManager.Instance.OnSceneInitialized -= TryGenerateItem;
        }

        public void TryGenerateItem()
        {
            // At most one waiting item; nothing new is made while one is still present.
            if (currentItem == null && DoGenerate(out currentItem))
            {
                // Lets the target area act on the new item at once when the area accepts it.
                if (targetArea != null && targetArea.CanItemTriggerArea(currentItem, false))
                {
                    targetArea.TriggerAction(currentItem, true);
                }
                currentItem.OnItemDragStart += HandleOnItemDragStart;
            }
        }

        private void HandleOnItemDragStart(ItemDraggable item)
        {
            // Unsubscribes before clearing, so the taken item no longer calls back here.
            currentItem.OnItemDragStart -= HandleOnItemDragStart;
            currentItem = null;
            TryGenerateItem();
        }
    }
}
