/*
 * Drives the camera and the animal dock in House1 with simulated touches in screen pixels. It
 * checks panning, the stop at the floor's edges, drag blockers, floor changes by swipe, by holding
 * an animal at the edge and by the navigation arrow, and the dock tray's opening, idle closing,
 * ordering, pull-out and momentum scrolling, with saving across runs and scenes. Each test loads
 * location 10100 through LoadScene, which waits for TownLoader and then runs 60 more frames. Tests
 * that need a second floor call RegisterHouseWithTwoFloors before loading. Pixel converts world
 * points to pixels, so touches follow objects wherever the camera is.
 */
using System.Collections.Generic;
using System.Linq;
using DRATEREX.Town.Street;
using TownHost;
using UnityEngine;
using UnityEngine.StandIn;
using Xunit;
using ZenvoRix;

namespace Town.Tests
{
    /// <summary>
    /// The camera and the animal dock in House1, driven by touches in screen pixels
    /// (pixel = 960 + 108 x, 540 + 108 y while the camera is at 0,0).
    /// </summary>
    public class CameraDockTests : TestScene
    {
        /// <summary>
        /// By the mapping in the summary this is world (8.45, 4.45) with the camera at 0,0: (1872.6
        /// - 960) / 108 = 8.45 and (1020.6 - 540) / 108 = 4.45.
        /// </summary>
        private const float DockButtonX = 1872.6f, DockButtonY = 1020.6f;

        [Fact]
        public void SwipeOnTheFloorPansTheCamera()
        {
            LoadScene(10100);

            // A 360 px drag to the left is 3.33 world units, so the camera moving with the swipe
            // must end past x 3 and stay at y 0.
            Engine.Drag(960, 540, 600, 540);
            Engine.Run(60);

            Assert.True(CameraX > 3f, "camera at " + CameraX);
            Assert.Equal(0f, Camera.main.transform.position.y, 3);
            Assert.Equal(0, Engine.ExceptionCount);
        }

        [Fact]
        public void AnimalDroppedOnTheOpenTrayIsDockedAndStaysDockedAfterARestartAndInAnotherScene()
        {
            LoadScene(10100);
            Engine.Tap(DockButtonX, DockButtonY);
            Engine.Run(60);

            DragAnimalTo(Cow(), 0f);
            Assert.Same(DockArea(), AreaOf(Cow()));

            // After quitting, the saved cow count is 0 and the saved dock items include an
            // AnimalSaveData, which shows that the dock holds the cow.
            Application.Quit();
            Assert.Equal(0, SaveDataManager.LoadData(true).AnimalData[AnimalType.Cow]);
            Assert.Contains(SaveDataManager.LoadData().GetDockItemData().Values, data => data is AnimalSaveData);

            // A fresh run that reloads the save must rebuild the cow in the dock, and so must a
            // load of another location, 10700.
            NewRun();
            LoadScene(10100);
            Assert.Same(DockArea(), AreaOf(Cow()));

            TownLoader.LoadSceneWithId(10700);
            Assert.True(Engine.RunUntil(() => !TownLoader.IsLoading(), 5f));
            Engine.Run(60);
            Assert.Same(DockArea(), AreaOf(Cow()));

            // A downward drag on the docked animal leaves it docked there too.
            Engine.Tap(DockButtonX, DockButtonY);
            Engine.Run(60);
            // The touch is 0.3 above the cow's feet, and the drag goes down to pixel y 300, far
            // below the tray near the top.
            Vector2 cow = Pixel(Cow().transform.position + new Vector3(0f, 0.3f, 0f));
            Engine.Drag(cow.x, cow.y, cow.x, 300);
            Engine.Run(60);
            Assert.Same(DockArea(), AreaOf(Cow()));
            Assert.Equal(0, Engine.ExceptionCount);
        }

        [Fact]
        public void TheCameraStopsAtTheEdgesOfTheFloor()
        {
            LoadScene(10100);
            // The floor is 35.6 wide, so its edge is at 17.8, less half the view width. If the
            // screen is 1080 px high, as the mapping's centre y of 540 suggests, orthographicSize
            // is 540 / 108 = 5, the half-width is 5 x 1.78 = 8.89 and maxX is about 8.9.
            float maxX = 17.8f - Camera.main.orthographicSize * Camera.main.aspect;

            Engine.Drag(1900, 540, 20, 540);
            Engine.Run(120);
            Assert.Equal(maxX, CameraX, 2);

            // One 1880 px drag moves 17.4 units, short of the 17.8 from one edge to the other, so
            // two drags are needed to reach -maxX.
            Engine.Drag(20, 540, 1900, 540);
            Engine.Drag(20, 540, 1900, 540);
            Engine.Run(120);
            Assert.Equal(-maxX, CameraX, 2);
        }

        [Fact]
        public void ASwipeThatStartsOnACameraBlockerDoesNotPan()
        {
            RegisterHouseWithTwoFloors();
            LoadScene(10100);

            // The drag starts at x (636 - 960) / 108 = -3, inside the 2 by 2 blocker at (-3, 0),
            // so the camera must not move.
            Engine.Drag(636, 540, 100, 540);
            Engine.Run(60);

            Assert.Equal(0f, CameraX, 3);
        }

        /// <summary>
        /// A vertical swipe of a fifth of the floor height or more moves to the next floor; a
        /// shorter one springs back.
        /// </summary>
        [Theory]
        [InlineData(0.15f, 0f)]
        [InlineData(0.25f, 10f)]
        public void AVerticalSwipeChangesFloorFromAFifthOfTheFloorHeight(float floorFraction, float floorY)
        {
            RegisterHouseWithTwoFloors();
            LoadScene(10100);

            // The upper floor is 10 units higher, so the swipe is floorFraction x 1080 px: 0.15
            // gives 162 px, or 1.5 units, and springs back, while 0.25 gives 270 px, or 2.5 units,
            // past the fifth (2 units), and reaches y 10.
            Engine.Drag(960, 700, 960, 700 - floorFraction * 10f * 108f);
            Engine.Run(120);

            Assert.Equal(floorY, Camera.main.transform.position.y, 1);
        }

        [Fact]
        public void AnItemHeldAtTheLeftEdgePansLeft()
        {
            LoadScene(10100);
            // The potato is picked by food type, and the touch lands 0.5 above its position.
            ItemConsumable item = Object.FindObjectsOfType<ItemConsumable>().First(food => food.FoodType == FoodItemTypes.Potato);
            Vector2 potato = Pixel(item.transform.position + new Vector3(0f, 0.5f, 0f));

            Engine.TouchDown(0, potato);
            Engine.Step();
            // Pixel (60, 300) is about 8.3 units left of the centre, at the left edge, where the
            // held item pans the camera.
            Engine.TouchMove(0, new Vector2(60, 300));
            Engine.Run(30);
            Engine.TouchUp(0, new Vector2(60, 300));
            Engine.Run(30);

            Assert.True(CameraX < -2f, "camera at " + CameraX);
        }

        /// <summary>
        /// An animal held at the top edge changes floor after a second there, not before.
        /// </summary>
        [Theory]
        [InlineData(0.5f, 0f)]
        [InlineData(1.3f, 10f)]
        public void AnAnimalHeldAtTheTopEdgeChangesFloorAfterASecond(float seconds, float floorY)
        {
            RegisterHouseWithTwoFloors();
            LoadScene(10100);

            Engine.TouchDown(0, Pixel(Cow().transform.position + new Vector3(0f, 0.2f, 0f)));
            Engine.Step();
            // Pixel y 980 is (980 - 540) / 108 = 4.07 units up, at the top edge. The hold lasts
            // seconds x 60 frames: 30 frames for 0.5 s, which is too short, and 78 frames for 1.3
            // s, which changes the floor.
            Engine.TouchMove(0, new Vector2(960, 980));
            Engine.Run(Mathf.RoundToInt(seconds * 60f));
            Engine.TouchUp(0, new Vector2(960, 980));
            Engine.Run(120);

            Assert.Equal(floorY, Camera.main.transform.position.y, 1);
        }

        [Fact]
        public void TheNavigationArrowShowsWhileAnAnimalIsDraggedAndATapMovesUpAFloor()
        {
            RegisterHouseWithTwoFloors();
            LoadScene(10100);
            // The true also finds the arrow while it is inactive, which it is until an animal is
            // dragged.
            GameObject arrow = Object.FindObjectOfType<GeneralNavigationArrow>(true).gameObject;
            Assert.False(arrow.activeSelf);

            Engine.TouchDown(0, Pixel(Cow().transform.position + new Vector3(0f, 0.2f, 0f)));
            Engine.Step();
            Engine.TouchMove(0, new Vector2(1200, 300));
            Engine.Run(5);
            Assert.True(arrow.activeSelf);
            // A second finger, id 1, taps the arrow at pixel y 540 + 2.5 x 108 = 810 while finger
            // 0 still holds the cow.
            Engine.Tap(960, 810, 1);
            Engine.Run(120);
            Engine.TouchUp(0, new Vector2(1200, 300));
            Engine.Run(5);

            Assert.Equal(10f, Camera.main.transform.position.y, 1);
            Assert.False(arrow.activeSelf);
        }

        /// <summary>
        /// The button opens the tray and closes it again; an open tray left alone closes itself
        /// after 10 s.
        /// </summary>
        [Fact]
        public void TheButtonOpensAndClosesTheTrayWhichClosesItselfWhenIdle()
        {
            LoadScene(10100);
            Transform tray = DockArea().GetComponentInParent<AnimalDock>().transform;
            Assert.False(DockArea().AreaCollider.enabled);

            Engine.Tap(DockButtonX, DockButtonY);
            Engine.Run(60);
            Assert.True(DockArea().AreaCollider.enabled);
            // Open, the tray rests at local y 4 with its collider on; closed, it rests at 6.2 with
            // the collider off.
            Assert.Equal(4f, tray.localPosition.y, 2);

            Engine.Tap(DockButtonX, DockButtonY);
            Engine.Run(60);
            Assert.False(DockArea().AreaCollider.enabled);
            Assert.Equal(6.2f, tray.localPosition.y, 2);

            // Still open after 9 s and closed after 11 s, which brackets the 10 s idle close.
            Engine.Tap(DockButtonX, DockButtonY);
            Engine.Run(9 * 60);
            Assert.True(DockArea().AreaCollider.enabled);
            Engine.Run(2 * 60);
            Assert.False(DockArea().AreaCollider.enabled);
        }

        /// <summary>
        /// Animals dropped on the tray line up by where they were dropped, and the row keeps that
        /// order after a restart.
        /// </summary>
        [Fact]
        public void AnimalsDroppedOnTheTrayAreDockedInOrder()
        {
            LoadScene(10100);
            Animal pig = AddAnimal(AnimalType.Pig, new Vector2(-3f, -3.5f));
            Engine.Tap(DockButtonX, DockButtonY);
            Engine.Run(60);

            // The cow is dropped at x 2 and then the pig at x -2, so the row must read Pig, Cow by
            // position, not by the order of the drops.
            DragAnimalTo(Cow(), 2f);
            DragAnimalTo(pig, -2f);
            Assert.Equal(new[] { AnimalType.Pig, AnimalType.Cow }, DockedRow());
            Assert.True(pig.transform.localPosition.x < Cow().transform.localPosition.x);

            Application.Quit();
            NewRun();
            LoadScene(10100);
            Assert.Equal(new[] { AnimalType.Pig, AnimalType.Cow }, DockedRow());
        }

        /// <summary>
        /// An animal pulled up from the tray by more than 1/17 of the screen height comes out and
        /// can be put in the scene; a shorter pull leaves it docked.
        /// </summary>
        [Theory]
        [InlineData(40f, true)]
        [InlineData(90f, false)]
        public void PullingAnAnimalUpOutOfTheTrayPutsItInTheScene(float pull, bool staysDocked)
        {
            LoadScene(10100);
            Engine.Tap(DockButtonX, DockButtonY);
            Engine.Run(60);
            DragAnimalTo(Cow(), 0f);

            // The pull is made in steps: first the tested distance, then 5 px more, then a move
            // far away to (960, 200). One seventeenth of a 1080 px screen is about 63.5 px, so the
            // smaller tested pull (40 px) stays under it and the larger (90 px) goes past it.
            Vector2 start = Pixel(Cow().transform.position + new Vector3(0f, 0.3f, 0f));
            Engine.TouchDown(0, start);
            Engine.Step();
            Engine.TouchMove(0, start + new Vector2(0f, pull));
            Engine.Step();
            Engine.TouchMove(0, start + new Vector2(0f, pull + 5f));
            Engine.Step();
            Engine.TouchMove(0, new Vector2(960, 200));
            Engine.Run(10);
            Engine.TouchUp(0, new Vector2(960, 200));
            Engine.Run(60);

            // A cow that comes out must be held by the scene's first saveable area and leave the
            // tray empty.
            Assert.Same(staysDocked ? DockArea() : LocalSceneManager.Instance.GetSaveableAreas()[0], AreaOf(Cow()));
            Assert.Equal(staysDocked ? 1 : 0, DockArea().PossessedObjects.Count);
            Assert.Equal(0, Engine.ExceptionCount);
        }

        /// <summary>
        /// A flick keeps the row going after the finger lifts; past the tray's bound it springs
        /// back, so that the row's end rests on the bound.
        /// </summary>
        [Fact]
        public void TheTrayScrollsOnWithMomentum()
        {
            LoadScene(10100);
            Vector2[] spots = { new Vector2(-4.5f, -3.5f), new Vector2(-1.5f, -3.5f), new Vector2(1.5f, -3.5f) };
            AnimalType[] types = { AnimalType.Pig, AnimalType.Monkey, AnimalType.Panda };
            for (int i = 0; i < 3; i++)
            {
                // ForceTriggerAction docks the three new animals and the cow directly, at the
                // given points, without any drag.
                DockArea().ForceTriggerAction(AddAnimal(types[i], spots[i]), spots[i]);
            }
            DockArea().ForceTriggerAction(Cow(), new Vector2(4.5f, 3f));
            DPScrollView scrollView = Object.FindObjectOfType<DPScrollView>();
            // Narrow bounds at -3 and 3 make the row longer than the space between them, so a
            // flick can run past a bound.
            scrollView.bound1.localPosition = new Vector3(-3f, 0f, 0f);
            scrollView.bound2.localPosition = new Vector3(3f, 0f, 0f);
            Engine.Tap(DockButtonX, DockButtonY);
            Engine.Run(60);
            Transform holder = DockArea().transform;

            // A short, fast 120 px drag to the left. The holder's x is read at the release and
            // again one frame later, to show that the row keeps moving after the lift.
            Engine.Drag(1100, 972, 980, 972, 3);
            float released = holder.localPosition.x;
            Engine.Step();
            float next = holder.localPosition.x;
            Engine.Run(120);

            Assert.True(next < released, released + " -> " + next);
            // After 2 s the holder has sprung back to rest at x -2.
            Assert.Equal(-2f, holder.localPosition.x, 2);
        }

        private static float CameraX
        {
            get { return Camera.main.transform.position.x; }
        }

        /// <summary>
        /// Waits up to 5 s for TownLoader to finish, then 60 more frames so the scene can settle
        /// before the test touches it.
        /// </summary>
        private static void LoadScene(int locationId)
        {
            TownLoader.LoadSceneWithId(locationId);
            Assert.True(Engine.RunUntil(() => !TownLoader.IsLoading(), 5f));
            Engine.Run(60);
        }

        private static Vector2 Pixel(Vector3 world)
        {
            return Camera.main.WorldToScreenPoint(world);
        }

        private static Animal Cow()
        {
            // Includes inactive objects, so a docked or hidden cow is found too; First throws if
            // the scene has no cow.
            return Object.FindObjectsOfType<Animal>(true).First(a => a.GetComponent<AnimalVisual>().GetAnimalType() == AnimalType.Cow);
        }

        private static AnimalDockArea DockArea()
        {
            return Object.FindObjectOfType<AnimalDockArea>(true);
        }

        private static ActionAreaAttach AreaOf(ItemDraggable item)
        {
            // Gives null when no attach area holds the item.
            return Object.FindObjectsOfType<ActionAreaAttach>(true).FirstOrDefault(area => area.PossessedObjects.Contains(item));
        }

        private static AnimalType[] DockedRow()
        {
            // Sorts the docked animals by their local x, so the result follows their order on
            // screen and not the order of PossessedObjects.
            return DockArea().PossessedObjects.Select(o => (Animal)o).OrderBy(a => a.transform.localPosition.x)
                .Select(a => a.GetComponent<AnimalVisual>().GetAnimalType()).ToArray();
        }

        /// <summary>
        /// Drags the animal by its feet onto the tray, dropping its feet at x on the tray's line.
        /// </summary>
        private static void DragAnimalTo(Animal animal, float x)
        {
            // Grabs the animal 0.2 above its position, at its feet, and drops them at y 4.2, the
            // tray's line.
            Vector2 from = Pixel(animal.transform.position + new Vector3(0f, 0.2f, 0f));
            Vector2 to = Pixel(new Vector3(x, 4.2f, 0f));
            Engine.Drag(from.x, from.y, to.x, to.y);
            Engine.Run(60);
        }

        /// <summary>
        /// Another animal on the floor, made as the scene builder makes a saved one.
        /// </summary>
        private static Animal AddAnimal(AnimalType type, Vector2 position)
        {
            Animal animal = (Animal)ItemDraggablePoolManager.Instance.GetItem(House1Scene.AnimalItemId);
            // The pooled object is activated, initialised and given its type before
            // ForceTriggerAction puts it on the floor at the given position.
            animal.gameObject.SetActive(true);
            animal.Initialize();
            animal.GetComponent<AnimalVisual>().SetAnimalType(type);
            LocalSceneManager.Instance.GetSaveableAreas()[0].ForceTriggerAction(animal, position);
            return animal;
        }

        /// <summary>
        /// House1 with what the camera's rules need besides: a floor above (y 10), a camera drag
        /// blocker at (-3, 0), and a navigation arrow at (0, 2.5) in view that shows while an animal
        /// is dragged and moves up a floor when tapped.
        /// </summary>
        private static void RegisterHouseWithTwoFloors()
        {
            // Builds House1 as usual and then adds the upper floor, the blocker and the arrow to
            // the same scene.
            Engine.RegisterScene(House1Scene.Name, 2, scene =>
            {
                House1Scene.Build();
                CameraController camera = Object.FindObjectOfType<CameraController>();

                GameObject upper = new GameObject("UpperFloorLevel");
                upper.transform.position = new Vector3(0f, 10f, 0f);
                CameraFloorLevel upperFloor = upper.AddComponent<CameraFloorLevel>();
                // A 35.6 by 10 collider gives the upper floor the height of 10 that the vertical
                // swipe test divides by five.
                Engine.Set(upperFloor, "floorCollider", Box(upper, 35.6f, 10f));
                Engine.Set(upperFloor, "floorRelativeRenderer", upper.AddComponent<SpriteRenderer>());
                upperFloor.OnValidate();
                ((List<CameraFloorLevel>)Engine.Get(camera.FloorLevelContainer, "floorLevels")).Add(upperFloor);

                GameObject blocker = new GameObject("Blocker");
                blocker.transform.position = new Vector3(-3f, 0f, 0f);
                Box(blocker, 2f, 2f);
                blocker.AddComponent<CameraDragBlocker>();

                // As a child of the camera the arrow moves with the view. Its y of 2.5 puts it at
                // pixel y 810, where the arrow test taps.
                GameObject arrow = Engine.CreateChild(camera.gameObject, "NavigationArrow", new Vector3(0f, 2.5f, 10f));
                Box(arrow, 1f, 1f);
                ObjectTapHelper tapHelper = arrow.AddComponent<ObjectTapHelper>();
                tapHelper.overrideReceivers = new[] { arrow.AddComponent<DPRaycastReceiver>() };
                tapHelper.TouchPlay = new DPRaycastHitEvent();
                tapHelper.TouchDragPlay = new DPRaycastHitEvent();
                tapHelper.TouchAndReleasePlay = new DPRaycastHitEvent();
                tapHelper.TouchUpPlay = new DPTouchEvent();
                // A tap that is pressed and released on the arrow calls MoveToNextFloorLevel on
                // the CameraControllerHelper added here.
                Engine.AddPersistentListener(tapHelper.TouchAndReleasePlay, arrow.AddComponent<CameraControllerHelper>(), "MoveToNextFloorLevel");
                arrow.AddComponent<GeneralNavigationArrow>();
                // The arrow starts hidden and is added to LocalSceneManager's
                // ownedAdditionalInitializeables list.
                arrow.SetActive(false);
                Engine.Set(Object.FindObjectOfType<LocalSceneManager>(), "ownedAdditionalInitializeables", new List<GameObject> { arrow });
            });
        }

        private static BoxCollider2D Box(GameObject target, float width, float height)
        {
            BoxCollider2D box = target.AddComponent<BoxCollider2D>();
            box.size = new Vector2(width, height);
            return box;
        }
    }
}
