/*
 * A couch that folds and unfolds, with its state restored from save data. ToggleSofa refuses while
 * the animation plays or while any blocking area holds objects. Otherwise it moves items from the
 * listed source areas into the left or right target area, flips isOpen and plays the animation in
 * that direction. It then swaps which areas are active and reshapes the collider. ApplySaveData
 * reuses ToggleSofa to reach the saved state and then applies the area states anyway.
 */
using DRATEREX.Town.Core;
using UnityEngine;
using Random = UnityEngine.Random;
using SVGImporter;

namespace DRATEREX.Town.Street
{
    public class StreetHouse1Sofa : SaveableObjectStatic
    {
        [SerializeField] private StreetSVGAnimator animation;
        [SerializeField] private ActionAreaAttach moveItemsToWhenUnfoldCouchLeft;
        [SerializeField] private ActionAreaAttach moveItemsToWhenUnfoldCouchRight;
        [SerializeField] private ActionAreaAttach[] moveItemsFromWhenUnfoldCouchLeft;
        [SerializeField] private ActionAreaAttach[] moveItemsFromWhenUnfoldCouchRight;
        [SerializeField] private ActionArea[] enabledAreasWhenFolded;
        [SerializeField] private ActionArea[] enabledAreasWhenUnfolded;
        [SerializeField] private ActionAreaAttach[] blockToggleWhenItemsAttachedTo;
        [SerializeField] private BoxCollider2D sofaAnimationCollider;

        private bool isOpen;
        
        public override void ApplySaveData(SaveData data)
        {
            // valueChanged holds the saved open flag, and a toggle happens only when it differs
            // from the current state. ToggleAreas runs afterwards so the areas match isOpen even
            // when no toggle happened or ToggleSofa refused.
            bool valueChanged = (data as StreetHouse1SofaSaveData).isOpen;
            if (isOpen != valueChanged)
            {
                ToggleSofa();
            }

            ToggleAreas();
        }

        public override SaveData GetSaveData()
        {
            // The base save data is wrapped so the open flag is stored alongside it.
            var saveData = new StreetHouse1SofaSaveData(base.GetSaveData());
            saveData.isOpen = isOpen;
            return saveData;
        }

        public void ToggleSofa()
        {
            if (CanTriggerSofa())
            {
                // Items are moved before isOpen flips, so this happens on both folding and
                // unfolding.
                MoveItemsToUnfoldArea();

                isOpen = !isOpen;
                animation.direction = isOpen;
                animation.Play();

                ToggleAreas();
                UpdateSofaAnimationCollider();
                
                LocalSceneManager.Instance.SoundPlayer.Play("Couch", transform);
            }
        }

        private bool CanTriggerSofa()
        {
            foreach (ActionAreaAttach area in blockToggleWhenItemsAttachedTo)
            {
                if (area.PossessedObjects.Count > 0)
                {
                    return false;
                }
            }

            if (animation.isPlaying)
            {
                return false;
            }

            return true;
        }

        private void ToggleAreas()
        {
            // Folded areas are Active only while the couch is closed, and unfolded areas only
            // while it is open; the other set is made InActive.
            ObjectState state = isOpen ? ObjectState.InActive : ObjectState.Active;
            foreach (ActionArea area in enabledAreasWhenFolded)
            {
                area.ToggleArea(state);
            }

            state =  isOpen ? ObjectState.Active : ObjectState.InActive;
            foreach (ActionArea area in enabledAreasWhenUnfolded)
            {
                area.ToggleArea(state);
            }
        }
        
        private void UpdateSofaAnimationCollider()
        {
            // Open sets a collider height of 7 with a vertical offset of -2 and keeps the current
            // width and x offset. Closed sets a height of 5, keeps the width and resets the whole
            // offset to zero.
            if (isOpen)
            {
                sofaAnimationCollider.size = new Vector2(sofaAnimationCollider.size.x, 7f);
                sofaAnimationCollider.offset = new Vector2(sofaAnimationCollider.offset.x, -2f);
            }
            else
            {
                sofaAnimationCollider.size = new Vector2(sofaAnimationCollider.size.x, 5f);
                sofaAnimationCollider.offset = Vector2.zero;
            }
        }

        private void MoveItemsToUnfoldArea()
        {
            // Each moved item gets its own random point inside the target area's collider bounds.
            // For example, bounds from (0,0) to (2,1) give x in [0,2] and y in [0,1].
            Vector2 min = moveItemsToWhenUnfoldCouchLeft.AreaCollider.bounds.min;
            Vector2 max = moveItemsToWhenUnfoldCouchLeft.AreaCollider.bounds.max;
            Vector2 location = new Vector2(Random.Range(min.x, max.x), Random.Range(min.y, max.y));
            foreach (var area in moveItemsFromWhenUnfoldCouchLeft)
            {
                foreach (var possessedObject in area.PossessedObjects)
                {
                    // Objects without an ItemDraggable component stay where they are; the rest are
                    // sent to the left target with a tween.
                    var item = possessedObject.GetComponent<ItemDraggable>();
                    if(item != null)
                    {
                        //stop despemsible action(if any)
                        area.InterruptAction(item);
                                
                        location = new Vector2(Random.Range(min.x, max.x), Random.Range(min.y, max.y));
                        moveItemsToWhenUnfoldCouchLeft.TriggerAction(item, true, location);
                    }
                }
            }

            // The right side repeats the same steps with its own target area and source list.
            min = moveItemsToWhenUnfoldCouchRight.AreaCollider.bounds.min;
            max = moveItemsToWhenUnfoldCouchRight.AreaCollider.bounds.max;
            location = new Vector2(Random.Range(min.x, max.x), Random.Range(min.y, max.y));
            foreach (var area in moveItemsFromWhenUnfoldCouchRight)
            {
                foreach (var possessedObject in area.PossessedObjects)
                {
                    var item = possessedObject.GetComponent<ItemDraggable>();
                    if(item != null)
                    {
                        //stop despemsible action(if any)
                        area.InterruptAction(item);
                                
                        location = new Vector2(Random.Range(min.x, max.x), Random.Range(min.y, max.y));
                        moveItemsToWhenUnfoldCouchRight.TriggerAction(item, true, location);
                    }
                }
            }
        }
    }
}
