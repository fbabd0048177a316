/*
 * Tests dragging items in House1 by simulated touch and checking which action area ends up holding
 * them. PlayScene registers House1 with an optional callback that adds objects to its floor, loads
 * it by id and waits for loading to end. Its helpers build draggable items, action areas and the
 * furniture that owns them, setting private fields by name through Engine.Set. DragTo turns world
 * points into screen points and sends the touches. Each test checks the item's parent, position,
 * scale, sorting or the areas' PossessedObjects, and most also check that Engine.ExceptionCount
 * stayed zero.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using TownHost;
using UnityEngine;
using UnityEngine.StandIn;
using Xunit;

namespace Town.Tests
{
    /// <summary>
    /// House1 (fridge shelves at (-5, 0.5) and (-5, -1), the potato on the floor at (0, -3.5), the
    /// animal at (3, -3.5)) with the objects of a test added to its floor, played with touches.
    /// </summary>
    public abstract class PlayScene : TestScene
    {
        /// <summary>
        /// The builder runs only when the scene is built, so objects added through it exist before
        /// loading finishes. After loading ends the engine runs five more steps before any test
        /// input arrives.
        /// </summary>
        protected void LoadHouse(Action<GameObject> build = null)
        {
            Engine.RegisterScene(House1Scene.Name, 2, scene =>
            {
                House1Scene.Build();
                // build is optional. When given, it receives the object named "Floor" found right
                // after House1Scene.Build, so added objects become children of the house's floor.
                if (build != null)
                {
                    build(GameObject.Find("Floor"));
                }
            });
            TownLoader.LoadSceneWithId(10100);
            // RunUntil is false if loading has not ended within the 5f limit, so the test fails
            // here rather than working on a half-loaded scene.
            Assert.True(Engine.RunUntil(() => !TownLoader.IsLoading(), 5f));
            Engine.Run(5);
        }

        /// <summary>
        /// Gets the component of type T on the first object with this name, so the name must exist
        /// in the loaded scene.
        /// </summary>
        protected static T Find<T>(string name) where T : Component
        {
            return GameObject.Find(name).GetComponent<T>();
        }

        /// <summary>
        /// Uses the main camera. The Vector3 result is converted to a Vector2, which drops z.
        /// </summary>
        protected static Vector2 ScreenOf(Vector3 world)
        {
            return Camera.main.WorldToScreenPoint(world);
        }

        /// <summary>
        /// Grabs the item in the middle of its collider and drops it so that its pivot lands on the
        /// point; with hold, the finger stays down over the point.
        /// </summary>
        protected static void DragTo(ItemDraggable item, Vector3 point, bool hold = false)
        {
            // The finger grabs the collider's centre, not the pivot. The target adds the
            // pivot-to-centre offset, so the pivot lands on point: with the pivot at (0, -3.5),
            // the centre at (0, -3.2) and point (-5, -1), the finger ends at world (-5, -0.7).
            Vector3 grab = item.GetComponent<Collider2D>().bounds.center;
            Vector2 from = ScreenOf(grab), to = ScreenOf(point + grab - item.transform.position);
            Engine.TouchDown(0, from);
            Engine.Step();
            // Twenty moves, with factor i/10 clamped to 1. The finger reaches the target on move
            // 10 (i = 5 is halfway), then stays still there for ten more steps.
            for (int i = 1; i <= 20; i++)
            {
                Engine.TouchMove(0, Vector2.Lerp(from, to, Mathf.Min(1f, i / 10f)));
                Engine.Step();
            }
            // With hold, the touch stays down, so a caller can check the state during the drag and
            // release the touch itself.
            if (!hold)
            {
                Engine.TouchUp(0, to);
                // Ninety steps after release give the drop and any tween time to finish before the
                // asserts.
                Engine.Run(90);
            }
        }

        protected static void AssertAt(Vector3 expected, Component item)
        {
            // Allows 0.01 world units of error. The message reports the actual position.
            Assert.True(Vector3.Distance(expected, item.transform.position) < 0.01f, item.name + " is at " + item.transform.position);
        }

        /// <summary>
        /// The object is created at zero and then given the world position, so the parent's
        /// placement does not shift it. Every such item shares the potato's item id and has the
        /// given size.
        /// </summary>
        protected static T Item<T>(GameObject parent, string name, Vector3 position, ItemDraggableSize size = ItemDraggableSize.ItemSmall) where T : ItemDraggable
        {
            GameObject go = Engine.CreateChild(parent, name, Vector3.zero);
            go.transform.position = position;
            T item = go.AddComponent<T>();
            House1Scene.SetUpDraggable(item, House1Scene.PotatoItemId, size, 1f, 1f);
            return item;
        }

        /// <summary>
        /// The area gets a width x height box collider and accepts the given size flags; ItemSmall
        /// is the default.
        /// </summary>
        protected static T Area<T>(GameObject parent, string name, Vector3 position, float width, float height, ItemDraggableSize sizes = ItemDraggableSize.ItemSmall) where T : ActionArea
        {
            GameObject go = Engine.CreateChild(parent, name, Vector3.zero);
            go.transform.position = position;
            T area = go.AddComponent<T>();
            Engine.Set(area, "areaCollider", House1Scene.Box(go, width, height, 0f, 0f));
            Engine.Set(area, "acceptedItemFilterType", 0x01);
            Engine.Set(area, "acceptedItemSizes", sizes);
            return area;
        }

        /// <summary>
        /// A piece of furniture on the floor that owns the areas, so that the scene sets them up.
        /// </summary>
        protected static void Furniture(GameObject floor, params ActionArea[] areas)
        {
            // The areas are handed over as a new list, so changing the params array afterwards has
            // no effect on the furniture.
            SaveableObjectStatic furniture = Engine.CreateChild(floor, "Furniture", Vector3.zero).AddComponent<SaveableObjectStatic>();
            Engine.Set(furniture, "staticDataID", "10100-40");
            Engine.Set(furniture, "ownedAreas", new List<ActionArea>(areas));
        }
    }

    /// <summary>
    /// Drag and drop: DPInput -> DPRaycastCamera -> DPDrag2D -> ItemDraggable -> SortedRaycaster
    /// -> ActionArea.TriggerAction.
    /// </summary>
    public class DragDropTests : PlayScene
    {
        [Fact]
        public void DraggedItemGrowsOnTheFrontPlanAndTweensIntoTheShelf()
        {
            LoadHouse();
            ItemDraggable potato = Find<ItemDraggable>("Potato(Clone)");
            ActionAreaAttachSlot shelf = Find<ActionAreaAttachSlot>("ShelfBottom");

            // Held over the shelf: while dragged, the potato is reparented to FrontPlan, sorted in
            // that layer, scaled to 1.16 (to two decimals) and kept on the shelf's x (to one
            // decimal).
            DragTo(potato, shelf.transform.position, true);
            Assert.Equal("FrontPlan", potato.transform.parent.name);
            Assert.Equal(SortingLayer.GetLayerValueFromName("FrontPlan"), potato.GetSortingLayerValue());
            Assert.Equal(1.16f, potato.transform.localScale.x, 2);
            Assert.Equal(shelf.transform.position.x, potato.transform.position.x, 1);

            // Released half a unit above the shelf's centre; the shelf still takes it and snaps it
            // onto its own position.
            Engine.TouchUp(0, ScreenOf(shelf.transform.position + new Vector3(0f, 0.5f, 0f)));
            Engine.Run(90);
            Assert.Contains(potato, shelf.PossessedObjects);
            // Once the shelf holds the potato, the floor's list must no longer hold it.
            Assert.DoesNotContain(potato, Find<ActionAreaAttach>("Floor").PossessedObjects);
            Assert.Same(shelf.transform, potato.transform.parent);
            AssertAt(shelf.transform.position, potato);
            // Scale and rotation return to one and zero after the drop, undoing the front-plan
            // growth.
            Assert.Equal(Vector3.one, potato.transform.localScale);
            Assert.Equal(0f, potato.transform.eulerAngles.z);
            Assert.Equal(0, Engine.ExceptionCount);
        }

        [Fact]
        public void RefusedItemFallsToTheAreaBelow()
        {
            // The top shelf holds the tomato: the potato falls to the shelf below.
            float x = -5f, y = 0.5f;
            string below = "ShelfBottom";
            LoadHouse();
            ItemDraggable potato = Find<ItemDraggable>("Potato(Clone)");

            // Released at the top shelf's position; the asserts expect it to land lower, in the
            // bottom shelf.
            DragTo(potato, new Vector3(x, y, 0f));

            Assert.Contains(potato, Find<ActionAreaAttach>(below).PossessedObjects);
            Assert.Equal(below, potato.transform.parent.name);
            Assert.True(potato.transform.position.y < y);
            Assert.Equal(0, Engine.ExceptionCount);
        }

        [Fact]
        public void HoverAreaHearsTheItemButNeverTakesIt()
        {
            ActionAreaAttachHover hover = null;
            ItemDraggable cup = null;
            LoadHouse(floor =>
            {
                // A 2 x 2 hover area centred at (0, 1), owned by furniture so the scene sets it
                // up.
                hover = Area<ActionAreaAttachHover>(floor, "Hover", new Vector3(0f, 1f, 0f), 2f, 2f);
                Furniture(floor, hover);
                // Cast from two points: the hover and fall passes use its own transform.
                cup = Item<ItemDraggable>(floor, "Cup", new Vector3(-2f, -3.5f, 0f));
                Engine.Set(cup, "raycastMultipleTransforms", true);
                // The list holds the cup's own transform and a child "Top" created at Vector3.up
                // under the cup.
                Engine.Set(cup, "raycastTransforms", new List<Transform> { cup.transform, Engine.CreateChild(cup.gameObject, "Top", Vector3.up).transform });
            });
            // Counts hover events. More than five shows the event fires over many steps of the
            // drag, not once.
            int heard = 0;
            hover.OnItemHoveringInArea += item => heard++;

            DragTo(cup, hover.transform.position);

            Assert.True(heard > 5);
            // After release the hover area still holds nothing, and the cup is back in the Floor
            // area.
            Assert.Empty(hover.PossessedObjects);
            Assert.Contains(cup, Find<ActionAreaAttach>("Floor").PossessedObjects);
            Assert.Equal(0, Engine.ExceptionCount);
        }

        [Fact]
        public void LinkHandsTheItemToItsLinkedArea()
        {
            ActionAreaLink link = null;
            LoadHouse(floor =>
            {
                link = Area<ActionAreaLink>(floor, "Link", new Vector3(-2f, 1f, 0f), 1.5f, 1.5f);
                // The link points at the bottom shelf, so a drop on the link at (-2, 1) ends on
                // the shelf at (-5, -1).
                Engine.Set(link, "linkedArea", GameObject.Find("ShelfBottom").GetComponent<ActionArea>());
                Furniture(floor, link);
            });
            ItemDraggable potato = Find<ItemDraggable>("Potato(Clone)");

            DragTo(potato, link.transform.position);

            Assert.Contains(potato, Find<ActionAreaAttachSlot>("ShelfBottom").PossessedObjects);
            AssertAt(new Vector3(-5f, -1f, 0f), potato);
        }

        [Fact]
        public void MultiPointSlotPlacesEachSizeOnItsPoint()
        {
            ActionAreaAttachSlotMultiPoint slot = null;
            LoadHouse(floor =>
            {
                slot = Area<ActionAreaAttachSlotMultiPoint>(floor, "Table", new Vector3(-1f, 1f, 0f), 2f, 1f);
                // The settings type is a private nested type, created by reflection. It gives
                // ItemSmall items their own attach point.
                Type settingsType = typeof(ActionAreaAttachSlotMultiPoint).GetNestedType("ActionAreaAttachSlotMultiPointSettings", BindingFlags.NonPublic);
                object settings = Activator.CreateInstance(settingsType);
                Engine.Set(settings, "acceptedItemSizes", ItemDraggableSize.ItemSmall);
                // The point is a child at (0.6, 0.2) of the slot at (-1, 1), which the later
                // assert reads as world (-0.4, 1.2).
                Engine.Set(settings, "slotAttachPoint", Engine.CreateChild(slot.gameObject, "SmallPoint", new Vector3(0.6f, 0.2f, 0f)).transform);
                // The new settings are added to the list already held in attachPointSettings, so
                // that field must already hold a list.
                IList points = (IList)Engine.Get(slot, "attachPointSettings");
                points.Add(settings);
                Furniture(floor, slot);
            });
            ItemDraggable potato = Find<ItemDraggable>("Potato(Clone)");

            DragTo(potato, slot.transform.position);

            Assert.Contains(potato, slot.PossessedObjects);
            AssertAt(new Vector3(-0.4f, 1.2f, 0f), potato);
        }

        [Fact]
        public void RandomFillerFillsItsTargetAndKeepsTheItemsItRefuses()
        {
            ActionAreaRandomFiller filler = null;
            ActionAreaAttach shelf = null;
            LoadHouse(floor =>
            {
                // The filler sits at (0, 20) and accepts small and animal-sized items. The rack
                // uses Area's default and accepts only ItemSmall.
                filler = Area<ActionAreaRandomFiller>(floor, "Filler", new Vector3(0f, 20f, 0f), 1f, 1f, ItemDraggableSize.ItemSmall | ItemDraggableSize.Animal);
                shelf = Area<ActionAreaAttach>(floor, "Rack", new Vector3(-1f, 1f, 0f), 3f, 1f);
                for (int i = 0; i < 3; i++)
                {
                    // Three small toys and one Animal-sized BigToy start as children of the
                    // filler, at its position.
                    Item<ItemDraggable>(filler.gameObject, "Toy" + i, filler.transform.position);
                }
                Item<ItemDraggable>(filler.gameObject, "BigToy", filler.transform.position, ItemDraggableSize.Animal);
                ActionAreaRandomFiller.FillAreaData fill = new ActionAreaRandomFiller.FillAreaData { area = shelf, amount = 3 };
                // Three target spots at local x -2, -1 and 0 on the rack, matching amount = 3.
                fill.targetPositions = new[] { -2f, -1f, 0f }.Select(x => Engine.CreateChild(shelf.gameObject, "Spot", new Vector3(x, 0f, 0f)).transform).ToArray();
                Engine.Set(filler, "areasToFill", new[] { fill });
                Furniture(floor, filler, shelf);
            });

            // No drag takes place: the filling happens while the scene loads. All three small toys
            // move to the rack, and BigToy, which the rack refuses, stays with the filler.
            Assert.Equal(3, shelf.PossessedObjects.Count);
            Assert.Equal(new[] { "BigToy" }, filler.PossessedObjects.Select(o => o.name));
            Assert.Equal(0, Engine.ExceptionCount);
        }

        [Fact]
        public void SortInPlaneDrawsTheLowerItemInFront()
        {
            SortInPlaneArea plane = null;
            ItemDraggable back = null, front = null, middle = null;
            LoadHouse(floor =>
            {
                plane = Area<SortInPlaneArea>(floor, "Counter", new Vector3(-1f, 1f, 0f), 4f, 2f);
                // The sorting mode value is set from the number 0x0a cast to the nested private
                // enum.
                Engine.Set(plane, "itemsSortingMode", Enum.ToObject(typeof(ActionArea).GetNestedType("ActionAreaSortingMode", BindingFlags.NonPublic), 0x0a));
                object settings = Engine.Get(plane, "itemsSortingRendererSettings");
                // The settings are read, have their sortingRenderer field set to a new
                // SpriteRenderer on the counter, and are written back with Set.
                settings.GetType().GetField("sortingRenderer").SetValue(settings, plane.gameObject.AddComponent<SpriteRenderer>());
                Engine.Set(plane, "itemsSortingRendererSettings", settings);
                Furniture(floor, plane);
                back = Item<ItemDraggable>(floor, "Back", new Vector3(-4f, -3.5f, 0f));
                front = Item<ItemDraggable>(floor, "Front", new Vector3(-2.5f, -3.5f, 0f));
                middle = Item<ItemDraggable>(floor, "Middle", new Vector3(-1f, -3.5f, 0f));
            });

            // Drop heights: back at y 1.6, middle at 0.9, front at 0.2. The asserts expect a lower
            // item to get a higher order in the same layer: front above middle, middle above back.
            DragTo(back, new Vector3(-2f, 1.6f, 0f));
            DragTo(front, new Vector3(-1.6f, 0.2f, 0f));
            DragTo(middle, new Vector3(-1.8f, 0.9f, 0f));

            Assert.True(middle.GetOrderInLayer() > back.MaxSortingOrder);
            Assert.True(front.GetOrderInLayer() > middle.MaxSortingOrder);
            Assert.Equal(back.GetSortingLayerValue(), front.GetSortingLayerValue());
            Assert.Equal(0, Engine.ExceptionCount);
        }
    }
}
