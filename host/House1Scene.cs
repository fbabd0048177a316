/*
 * Registers the House1 street scene at a given build index and creates, under resource paths, the
 * prefabs and assets the game loads later: two food items, one animal, a visual-effects prefab,
 * and food and animal-part managers. Build creates the camera over one floor and the scene-manager
 * root, which owns the floor area. The floor holds a fridge with two shelves and the door to the
 * street, and the shared parts (animal dock and button, builder, front plan, drag plane) are added
 * last. BuildCamera must run first because its out floorLevel receives the floor area.
 * BuildSceneParts finds the LocalSceneManager on root, so that component must already be there.
 * SecondScene reuses the public helpers.
 */
using System.Collections.Generic;
using SVGImporter;
using UnityEngine;
using UnityEngine.StandIn;
using ZenvoRix;

namespace TownHost
{
    /// <summary>
    /// Unity's part of the street scene House1 (location 10100): the scene's objects made from the
    /// game's classes with their serialized fields, and the prefabs and assets that the game loads
    /// by path (the items that the pool makes by id, the animal and food parts). The camera shows
    /// x -8.9..8.9 and y -5..5 (1920 x 1080 pixels: pixel = 960 + 108 x, 540 + 108 y).
    /// </summary>
    public static class House1Scene
    {
        public const string Name = "House1";

        // Static ids, as the scene file keeps them; the default data refers to them.
        public const string SceneManagerId = "10100-0";
        /// <summary>
        /// The camera id is not set here but passed into BuildCamera, so SecondScene can give its
        /// own camera "10700-1" through the same helper.
        /// </summary>
        public const string CameraId = "10100-1";
        public const string FridgeId = "10100-2";
        /// <summary>
        /// Passed to BuildSceneParts as a parameter, for the same reason; Street1 uses "10700-3".
        /// </summary>
        public const string DockId = "10100-3";

        /// <summary>
        /// An item id is the sum of the game, scene and item enum values. PrefabPath splits the id
        /// back into these parts with ItemTypeHelper, so one number gives both the item's id and
        /// its resource path.
        /// </summary>
        public const int TomatoItemId = (int)Games.Street + (int)StreetScenes.HOUSE_1 + (int)House1Items.Tomato;
        public const int PotatoItemId = (int)Games.Street + (int)StreetScenes.HOUSE_1 + (int)House1Items.Potato;
        /// <summary>
        /// The animal id adds only the common-scene game and the shared Animal type, with no House1
        /// scene or item part.
        /// </summary>
        public const int AnimalItemId = (int)Games.CommonScene + (int)SharedType.Animal;

        /// <summary>
        /// Registers the scene and the assets that it loads by path.
        /// </summary>
        public static void Register(int buildIndex)
        {
            // The lambda ignores its scene argument and rebuilds every object on each call to
            // Build. The assets below are created once, at registration.
            Engine.RegisterScene(Name, buildIndex, scene => Build());
            RegisterAssets();
        }

        public static void RegisterAssets()
        {
            // Each item prefab is registered under the path that PrefabPath computes from its id,
            // so a later load by that id resolves to this prefab.
            Engine.RegisterResource(PrefabPath(TomatoItemId), FoodPrefab("Tomato", TomatoItemId, FoodItemTypes.Tomato));
            Engine.RegisterResource(PrefabPath(PotatoItemId), FoodPrefab("Potato", PotatoItemId, FoodItemTypes.Potato));
            Engine.RegisterResource(PrefabPath(AnimalItemId), AnimalPrefab());
            Engine.RegisterResource("VisualEffectsManager", VisualEffectsPrefab());
            // FoodManager and AnimalPartsManager are ScriptableObjects, not GameObjects, yet they
            // are registered as resources by name in the same way.
            Engine.RegisterResource("FoodManager", FoodParts());
            Engine.RegisterResource("AnimalPartManager", AnimalParts());
        }

        /// <summary>
        /// The path under which the item factory loads an item's prefab.
        /// </summary>
        public static string PrefabPath(int itemId)
        {
            // The game and scene names become folders, for example GameItems/<game name>/<scene
            // name>.
            string path = "GameItems/" + ItemTypeHelper.GetGameName(itemId) + "/" + ItemTypeHelper.GetSceneName(itemId);
            string itemName = ItemTypeHelper.GetItemName(itemId);
            // If GetItemName returns null or an empty string, the path ends at the scene folder
            // with no trailing slash. Otherwise the item name becomes the last segment.
            return string.IsNullOrEmpty(itemName) ? path : path + "/" + itemName;
        }

        /// <summary>
        /// The camera floor is 35.6 units wide, twice the visible 17.8 (x -8.9..8.9). The floor's
        /// action area below is 34 wide, x -17..17, so it stays inside the camera floor's
        /// -17.8..17.8.
        /// </summary>
        public static void Build()
        {
            // Camera, on a single floor two views wide, so that a swipe pans.
            CameraController cameraController = BuildCamera(CameraId, 35.6f, out CameraFloorLevel floorLevel);

            // The scene root with the floor, which holds the fridge and the door.
            GameObject root = new GameObject("LocalSceneManager");
            // BuildSceneParts at the end fetches this component from root with GetComponent, so it
            // has to be added here first.
            LocalSceneManager sceneManager = root.AddComponent<LocalSceneManager>();
            Engine.Set(sceneManager, "staticDataID", SceneManagerId);

            // The root sits at the origin, so the floor is at world y -3.5, and its 2-high box
            // spans y -4.5..-2.5 near the bottom edge at -5.
            GameObject floor = Engine.CreateChild(root, "Floor", new Vector3(0f, -3.5f, 0f));
            ActionAreaAttach floorArea = floor.AddComponent<ActionAreaAttach>();
            Engine.Set(floorArea, "areaCollider", Box(floor, 34f, 2f, 0f, 0f));
            // floorActionAreaAttach is a public field on the level that BuildCamera returned
            // through out, so it is assigned directly rather than by name.
            floorLevel.floorActionAreaAttach = floorArea;
            // The scene manager owns only the floor area. The shelves belong to the fridge, which
            // is a separate saveable object.
            Engine.Set(sceneManager, "ownedAreas", new List<ActionArea> { floorArea });

            // The fridge is a child of the floor, so it sits at world (-5, -3.5).
            GameObject fridge = Engine.CreateChild(floor, "Fridge", new Vector3(-5f, 0f, 0f));
            SaveableObjectStatic fridgeObject = fridge.AddComponent<SaveableObjectStatic>();
            Engine.Set(fridgeObject, "staticDataID", FridgeId);
            // The shelves sit 4 and 2.5 above the fridge, at world y 0.5 and -1; each is 1.2 high,
            // so they do not overlap.
            ActionAreaAttachSlot topShelf = Shelf(fridge, "ShelfTop", 4f);
            ActionAreaAttachSlot bottomShelf = Shelf(fridge, "ShelfBottom", 2.5f);
            Engine.Set(fridgeObject, "ownedAreas", new List<ActionArea> { topShelf, bottomShelf });

            BuildDoor(floor);

            // Runs last because it needs the LocalSceneManager on root and the finished camera
            // controller.
            BuildSceneParts(root, cameraController, DockId);
        }

        /// <summary>
        /// The main camera with its controller, over one floor of the given width.
        /// </summary>
        public static CameraController BuildCamera(string cameraId, float floorWidth, out CameraFloorLevel floorLevel)
        {
            // Used by both street scenes. Nothing here depends on House1 except the width and id
            // passed in.
            GameObject cameraObject = new GameObject("Main Camera");
            cameraObject.tag = "MainCamera";
            // Placed at z -10, so objects at z 0 are in front of the camera.
            cameraObject.transform.position = new Vector3(0f, 0f, -10f);
            Camera camera = cameraObject.AddComponent<Camera>();
            camera.orthographic = true;
            // A size of 5 gives a half height of 5, so y runs -5..5; at 16:9 the half width is
            // about 8.9, as in the class summary.
            camera.orthographicSize = 5f;
            cameraObject.AddComponent<DPRaycastCamera>();
            CameraController cameraController = cameraObject.AddComponent<CameraController>();
            Engine.Set(cameraController, "staticDataID", cameraId);

            // The level object is not parented, so it stays at the world origin, centred on the
            // view.
            GameObject floorLevelObject = new GameObject("FloorLevel");
            floorLevel = floorLevelObject.AddComponent<CameraFloorLevel>();
            // The box is 10 high to match the view height, and its width is the floor width. As a
            // trigger it reports overlaps without blocking physics.
            BoxCollider2D floorCollider = Box(floorLevelObject, floorWidth, 10f, 0f, 0f);
            floorCollider.isTrigger = true;
            Engine.Set(floorLevel, "floorCollider", floorCollider);
            Engine.Set(floorLevel, "floorRelativeRenderer", floorLevelObject.AddComponent<SpriteRenderer>());
            // Called only after floorCollider and floorRelativeRenderer are set, so anything it
            // derives from them sees real values.
            floorLevel.OnValidate();
            CameraFloorLevelContainer floorLevels = floorLevelObject.AddComponent<CameraFloorLevelContainer>();
            // The container lists this single level, and the controller starts on the same level.
            Engine.Set(floorLevels, "floorLevels", new List<CameraFloorLevel> { floorLevel });
            Engine.Set(cameraController, "floorLevelContainer", floorLevels);
            Engine.Set(cameraController, "currentFloorLevel", floorLevel);
            return cameraController;
        }

        /// <summary>
        /// The parts every street scene has: the animal dock with its button, the scene builder,
        /// the front plan and the drag plane, handed to the scene manager.
        /// </summary>
        public static void BuildSceneParts(GameObject root, CameraController cameraController, string dockId)
        {
            // GetComponent returns null if root has no LocalSceneManager, and every sceneManager
            // setting below would then fail.
            LocalSceneManager sceneManager = root.GetComponent<LocalSceneManager>();
            GameObject cameraObject = cameraController.gameObject;
            Camera camera = cameraObject.GetComponent<Camera>();
            // The dock for the animals of other scenes, across the top of the view (it moves with
            // the camera); its holder scrolls.
            GameObject dockObject = Engine.CreateChild(cameraObject, "AnimalDock", new Vector3(0f, 4f, 10f));
            AnimalDock dock = dockObject.AddComponent<AnimalDock>();
            Engine.Set(dock, "staticDataID", dockId);
            DPRaycastReceiver dockReceiver = dockObject.AddComponent<DPRaycastReceiver>();
            // This 16 x 1.8 box on the dock, x -8..8 and y 3.1..4.9 in camera space, is for the
            // raycast receiver. The area's own collider is on the child below.
            Box(dockObject, 16f, 1.8f, 0f, 0f);
            GameObject dockAreaObject = Engine.CreateChild(dockObject, "DockArea", Vector3.zero);
            AnimalDockArea dockArea = dockAreaObject.AddComponent<AnimalDockArea>();
            Engine.Set(dockArea, "areaCollider", Box(dockAreaObject, 16f, 1.8f, 0f, 0f));
            // Same filter value as Shelf and AnimalArea use. The size limits the dock to
            // Animal-sized items.
            Engine.Set(dockArea, "acceptedItemFilterType", 0x01);
            Engine.Set(dockArea, "acceptedItemSizes", ItemDraggableSize.Animal);
            Engine.Set(dockArea, "animalDock", dock);
            GameObject container = Engine.CreateChild(dockAreaObject, "AnimalContainer", new Vector3(0f, -0.8f, 0f));
            Engine.Set(dockArea, "animalContainer", container.transform);
            // The dock and its area refer to each other: the dock holds the area, and the area
            // holds the dock.
            Engine.Set(dock, "animalHolder", dockArea);
            Engine.Set(dock, "ownedAreas", new List<ActionArea> { dockArea });
            DPScrollView scrollView = dockObject.AddComponent<DPScrollView>();
            Engine.Set(scrollView, "targetCamera", camera);
            Engine.Set(scrollView, "dpRaycastReceiver", dockReceiver);
            Engine.Set(scrollView, "scrollTargetTransform", dockAreaObject.transform);
            // Both content borders start at the container's origin. The bounds at x -8 and 8 match
            // the ends of the 16-wide dock box.
            scrollView.contentBorder1 = Engine.CreateChild(container, "ContentBorder1", Vector3.zero).transform;
            scrollView.contentBorder2 = Engine.CreateChild(container, "ContentBorder2", Vector3.zero).transform;
            scrollView.bound1 = Engine.CreateChild(dockObject, "Bound1", new Vector3(-8f, 0f, 0f)).transform;
            scrollView.bound2 = Engine.CreateChild(dockObject, "Bound2", new Vector3(8f, 0f, 0f)).transform;
            // Set directly as a public field, before the call below, because BuildDockButton reads
            // it back from dock.dpScrollView.
            dock.dpScrollView = scrollView;
            BuildDockButton(cameraObject, dock, dockArea, container);

            SceneBuilder builder = root.AddComponent<SceneBuilder>();
            Engine.Set(builder, "animalDock", dock);
            ItemDraggableFrontPlan frontPlan = root.AddComponent<ItemDraggableFrontPlan>();
            Engine.Set(frontPlan, "frontPlanTransform", Engine.CreateChild(root, "FrontPlan", Vector3.zero).transform);
            GameObject planeObject = Engine.CreateChild(root, "DragPlane", Vector3.zero);
            // The drag plane is a child of root at the origin, handed to the scene manager with
            // the builder, front plan and camera controller.
            Engine.Set(sceneManager, "dragPlane", planeObject.AddComponent<DPPlane>());
            Engine.Set(sceneManager, "animalDock", dock);
            Engine.Set(sceneManager, "frontPlan", frontPlan);
            Engine.Set(sceneManager, "sceneBuilder", builder);
            Engine.Set(sceneManager, "cameraController", cameraController);
        }

        /// <summary>
        /// The button at the top right that opens and closes the tray: closed, the tray and its
        /// animals slide up out of view.
        /// </summary>
        private static void BuildDockButton(GameObject cameraObject, AnimalDock dock, AnimalDockArea dockArea, GameObject container)
        {
            // In camera space the 0.8 box spans x 8.05..8.85 and y 4.05..4.85, inside the view
            // corner (8.9, 5). At the centred camera this is about pixel (1873, 1021).
            GameObject buttonObject = Engine.CreateChild(cameraObject, "AnimalDockButton", new Vector3(8.45f, 4.45f, 10f));
            AnimalDockButton button = buttonObject.AddComponent<AnimalDockButton>();
            Engine.Set(button, "animalDockArea", dockArea);
            Engine.Set(button, "dpScrollView", dock.dpScrollView);
            Engine.Set(button, "svgRender", buttonObject.AddComponent<SVGRenderer>());
            Engine.Set(button, "svgOpen", Graphic("DockOpen", 0.8f, 0.8f));
            Engine.Set(button, "svgClose", Graphic("DockClose", 0.8f, 0.8f));
            Engine.Set(button, "animalDock", dock.transform);
            Engine.Set(button, "animalContainer", container.transform);
            // dockPosY 4 matches the dock's local y. At 6.2 the 1.8-high dock spans 5.3..7.1,
            // fully above the top edge at 5.
            Engine.Set(button, "dockPosY", 4f);
            Engine.Set(button, "dockHidePosY", 6.2f);
            Engine.Set(button, "animalHidePosY", 2.2f);
            Engine.Set(button, "soundPlayer", buttonObject.AddComponent<SoundPlayer>());
            Box(buttonObject, 0.8f, 0.8f, 0f, 0f);
            ObjectTapHelper tapHelper = buttonObject.AddComponent<ObjectTapHelper>();
            tapHelper.overrideReceivers = new[] { buttonObject.AddComponent<DPRaycastReceiver>() };
            // All four events are created so that none is null, but only TouchAndReleasePlay gets
            // a listener.
            tapHelper.TouchPlay = new DPRaycastHitEvent();
            tapHelper.TouchDragPlay = new DPRaycastHitEvent();
            tapHelper.TouchAndReleasePlay = new DPRaycastHitEvent();
            tapHelper.TouchUpPlay = new DPTouchEvent();
            // A touch that ends with a release calls Toggle on the button.
            Engine.AddPersistentListener(tapHelper.TouchAndReleasePlay, button, "Toggle");
            Engine.Set(dock, "ownedAdditionalInitializeables", new List<GameObject> { buttonObject });
        }

        /// <summary>
        /// Public so that Street1's cupboard can reuse it with height 0. The height is the local y
        /// above the owner, and the box is 2 x 1.2 for small items.
        /// </summary>
        public static ActionAreaAttachSlot Shelf(GameObject owner, string name, float height)
        {
            GameObject shelf = Engine.CreateChild(owner, name, new Vector3(0f, height, 0f));
            ActionAreaAttachSlot slot = shelf.AddComponent<ActionAreaAttachSlot>();
            Engine.Set(slot, "areaCollider", Box(shelf, 2f, 1.2f, 0f, 0f));
            Engine.Set(slot, "acceptedItemFilterType", 0x01);
            Engine.Set(slot, "acceptedItemSizes", ItemDraggableSize.ItemSmall);
            return slot;
        }

        /// <summary>
        /// The door to the street (Street1): a tap on the door opens or closes it, a tap on the open
        /// entrance leaves.
        /// </summary>
        private static void BuildDoor(GameObject floor)
        {
            // The door is a child of the floor, so it sits at world (6.5, -3.5).
            GameObject door = Engine.CreateChild(floor, "Door", new Vector3(6.5f, 0f, 0f));
            SceneDoor sceneDoor = door.AddComponent<SceneDoor>();
            // SceneSwitcher sits on the same object as SceneDoor and targets STREET.
            Engine.Set(door.AddComponent<SceneSwitcher>(), "targetScene", StreetScenes.STREET);
            // The closed-door box is 1.5 x 3 centred 1.5 up, so at world x 5.75..7.25 and y
            // -3.5..-0.5. The open-leaf box is a 0.4-wide strip offset 1 to the right. The
            // entrance box is 1.2 x 2.8 over the doorway.
            Engine.Set(sceneDoor, "receiverDoorClosed", Receiver(door, "DoorClosed", 0f, 1.5f, 1.5f, 3f));
            Engine.Set(sceneDoor, "receiverDoorOpen", Receiver(door, "DoorOpen", 1f, 1.5f, 0.4f, 3f));
            Engine.Set(sceneDoor, "receiverEntrance", Receiver(door, "Entrance", 0f, 1.4f, 1.2f, 2.8f));
        }

        private static DPRaycastReceiver Receiver(GameObject parent, string name, float x, float y, float width, float height)
        {
            // Each receiver gets its own child object with a box collider, so the three regions of
            // a door can overlap without sharing a collider.
            GameObject receiver = Engine.CreateChild(parent, name, new Vector3(x, y, 0f));
            Box(receiver, width, height, 0f, 0f);
            return receiver.AddComponent<DPRaycastReceiver>();
        }

        private static GameObject FoodPrefab(string name, int itemId, FoodItemTypes foodType)
        {
            GameObject prefab = Engine.CreatePrefab(name);
            ItemConsumable item = prefab.AddComponent<ItemConsumable>();
            // The 1 x 1 box is raised by half its height by SetUpDraggable, so it spans y 0..1
            // above the prefab's pivot.
            SetUpDraggable(item, itemId, ItemDraggableSize.ItemSmall, 1f, 1f);
            SVGRenderer visual = Engine.CreateChild(prefab, "Visual", Vector3.zero).AddComponent<SVGRenderer>();
            Engine.Set(item, "foodType", foodType);
            Engine.Set(item, "visual", visual);
            return prefab;
        }

        private static GameObject VisualEffectsPrefab()
        {
            GameObject prefab = Engine.CreatePrefab("VisualEffectsManager");
            ItemDraggableVisualEffects effects = prefab.AddComponent<ItemDraggableVisualEffects>();
            // Steam and dripping each get their own child and EffectController.
            Engine.Set(effects, "steamEffect", Engine.CreateChild(prefab, "Steam", Vector3.zero).AddComponent<EffectController>());
            Engine.Set(effects, "drippingEffect", Engine.CreateChild(prefab, "Dripping", Vector3.zero).AddComponent<EffectController>());
            return prefab;
        }

        private static GameObject AnimalPrefab()
        {
            GameObject prefab = Engine.CreatePrefab("Animal");
            Animal animal = prefab.AddComponent<Animal>();
            // The animal's 1.2 x 2.5 box spans y 0..2.5 above its pivot.
            SetUpDraggable(animal, AnimalItemId, ItemDraggableSize.Animal, 1.2f, 2.5f);

            AnimalLimpManager limpManager = prefab.AddComponent<AnimalLimpManager>();
            GameObject body = Engine.CreateChild(prefab, "Body", Vector3.zero);
            // The torso is 1 and the head 2.95 above the body's origin. Head parts, attach points
            // and the hat and glasses slots hang from the head; limbs, clothes, hands and costume
            // hang from the torso.
            GameObject torso = Engine.CreateChild(body, "Torso", new Vector3(0f, 1f, 0f));
            GameObject head = Engine.CreateChild(body, "Head", new Vector3(0f, 2.95f, 0f));
            Engine.Set(limpManager, "bodyTransform", body.transform);
            Engine.Set(limpManager, "torsoTransform", torso.transform);
            Engine.Set(limpManager, "headTransform", head.transform);
            Engine.Set(limpManager, "sleepParticleLeft", Engine.CreateChild(head, "SleepLeft", Vector3.zero).AddComponent<EffectController>());
            Engine.Set(limpManager, "sleepParticleRight", Engine.CreateChild(head, "SleepRight", Vector3.zero).AddComponent<EffectController>());

            AnimalVisual visual = prefab.AddComponent<AnimalVisual>();
            Engine.Set(visual, "limpManager", limpManager);
            // Each string is both the field name set on AnimalVisual and the name of the child
            // that holds the renderer.
            foreach (string part in new[] { "head", "hair", "face" })
            {
                Engine.Set(visual, part, Engine.CreateChild(head, part, Vector3.zero).AddComponent<SVGRenderer>());
            }
            foreach (string part in new[] { "leftHand", "rightHand", "leftLeg", "rightLeg", "body", "leftHandCloth", "rightHandCloth", "leftLegCloth", "rightLegCloth", "bodyCloth" })
            {
                Engine.Set(visual, part, Engine.CreateChild(torso, part, Vector3.zero).AddComponent<SVGRenderer>());
            }
            // These attach points are bare transforms. AnimalAreas reads them back with
            // Engine.Get, so they must be set before the call at 329.
            foreach (string point in new[] { "glassAttachPointTransform", "hatAttachPointTransform", "mouthAttachPointTransform" })
            {
                Engine.Set(visual, point, Engine.CreateChild(head, point, Vector3.zero).transform);
            }
            AnimalAreas(animal, visual, torso);
            return prefab;
        }

        /// <summary>
        /// The animal's own areas: a hand slot on each side, the mouth below the head, the hat and
        /// glasses slots on it and the costume area on the body.
        /// </summary>
        private static void AnimalAreas(Animal animal, AnimalVisual visual, GameObject torso)
        {
            // Hand slots sit at x -0.8 and 0.8, 0.2 above the torso, so 1.2 above the body's
            // origin. Each has its own side and item rotation.
            ActionAreaAnimalHandSlot left = HandSlot(torso, "LeftHandSlot", -0.8f, AnimalHandSide.Left, ItemRotationType.LeftHand);
            ActionAreaAnimalHandSlot right = HandSlot(torso, "RightHandSlot", 0.8f, AnimalHandSide.Right, ItemRotationType.RightHand);

            // The mouth is 0.4 below the mouth attach point. The cast to Transform only works
            // because AnimalPrefab stored a transform in that field.
            GameObject mouthObject = Engine.CreateChild(((Transform)Engine.Get(visual, "mouthAttachPointTransform")).gameObject, "Mouth", new Vector3(0f, -0.4f, 0f));
            ActionAreaAnimalMouth mouth = mouthObject.AddComponent<ActionAreaAnimalMouth>();
            AnimalArea(mouth, Box(mouthObject, 1f, 0.7f, 0f, 0f));
            Engine.Set(mouth, "parentAnimal", animal);
            // The mouth gets both hand slots as an array of the base type ActionAreaAttach.
            Engine.Set(mouth, "animalHandSlots", new ActionAreaAttach[] { left, right });
            foreach (string effect in new[] { "eatEffect", "drinkEffect", "toothBrushEffect" })
            {
                Engine.Set(mouth, effect, Engine.CreateChild(mouthObject, effect, Vector3.zero).AddComponent<EffectController>());
            }

            // The hat slot is 0.5 above the hat point and the glasses slot 0.1 above the glass
            // point. Both receive the two hand slots through the params argument.
            ActionAreaSwap hat = SwapSlot<DRATEREX.Town.Core.ActionAreaHat>(animal, visual, "hatAttachPointTransform", "HatSlot", 0.5f, left, right);
            ActionAreaSwap glasses = SwapSlot<DRATEREX.Town.Core.ActionAreaGlasses>(animal, visual, "glassAttachPointTransform", "GlassesSlot", 0.1f, left, right);

            GameObject wearObject = Engine.CreateChild(torso, "Costume", new Vector3(0f, 0.2f, 0f));
            ActionAreaWear wear = wearObject.AddComponent<ActionAreaWear>();
            AnimalArea(wear, Box(wearObject, 0.8f, 1.2f, 0f, 0f));
            Engine.Set(wear, "parentAnimal", animal);
            Engine.Set(wear, "changeClothEffect", Engine.CreateChild(wearObject, "ChangeCloth", Vector3.zero).AddComponent<EffectController>());

            // The animal owns six areas: two hands, mouth, hat, glasses and costume.
            Engine.Set(animal, "ownedAreas", new List<ActionArea> { left, right, mouth, hat, glasses, wear });
        }

        private static ActionAreaAnimalHandSlot HandSlot(GameObject torso, string name, float x, AnimalHandSide side, ItemRotationType rotation)
        {
            GameObject slotObject = Engine.CreateChild(torso, name, new Vector3(x, 0.2f, 0f));
            ActionAreaAnimalHandSlot slot = slotObject.AddComponent<ActionAreaAnimalHandSlot>();
            AnimalArea(slot, Box(slotObject, 0.6f, 0.8f, 0f, 0f));
            Engine.Set(slot, "handSide", side);
            Engine.Set(slot, "itemRotationType", rotation);
            return slot;
        }

        /// <summary>
        /// T must derive from ActionAreaSwap, so one helper builds both the hat and the glasses
        /// slot. The params hands array is stored as handSlots.
        /// </summary>
        private static ActionAreaSwap SwapSlot<T>(Animal animal, AnimalVisual visual, string point, string name, float y, params ActionAreaAnimalHandSlot[] hands) where T : ActionAreaSwap
        {
            GameObject slotObject = Engine.CreateChild(((Transform)Engine.Get(visual, point)).gameObject, name, new Vector3(0f, y, 0f));
            T slot = slotObject.AddComponent<T>();
            // Every swap slot gets the same 1.2 x 0.4 box, and only the y offset from the attach
            // point differs.
            AnimalArea(slot, Box(slotObject, 1.2f, 0.4f, 0f, 0f));
            Engine.Set(slot, "animal", animal);
            Engine.Set(slot, "handSlots", hands);
            return slot;
        }

        /// <summary>
        /// An area of the animal takes small items.
        /// </summary>
        private static void AnimalArea(ActionArea area, BoxCollider2D areaCollider)
        {
            // Shared by the mouth, hands, hat, glasses and costume. They use the same filter value
            // and small-item size as the fridge shelves.
            Engine.Set(area, "areaCollider", areaCollider);
            Engine.Set(area, "acceptedItemFilterType", 0x01);
            Engine.Set(area, "acceptedItemSizes", ItemDraggableSize.ItemSmall);
        }

        /// <summary>
        /// The parts that every draggable item has: drag, touch collider and sorted renderer.
        /// </summary>
        public static void SetUpDraggable(ItemDraggable item, int itemId, ItemDraggableSize size, float width, float height)
        {
            GameObject prefab = item.gameObject;
            prefab.AddComponent<DPDrag2D>();
            // The height/2 offset makes the box start at the pivot. For the animal, 2.5 high gives
            // an offset of 1.25, so y runs 0..2.5.
            Box(prefab, width, height, 0f, height / 2f);
            prefab.AddComponent<DPRaycastReceiver>();
            SortedRendererController sorting = prefab.AddComponent<SortedRendererController>();
            // The sorting controller gets a list with one sprite renderer, on a child named
            // Sprite.
            Engine.Set(sorting, "renderers", new List<Renderer> { Engine.CreateChild(prefab, "Sprite", Vector3.zero).AddComponent<SpriteRenderer>() });
            Engine.Set(item, "sortedRendererController", sorting);
            // Sets the item id that PrefabPath also used to find this prefab's resource path.
            Engine.Set(item, "itemId", itemId);
            Engine.Set(item, "size", size);
        }

        public static BoxCollider2D Box(GameObject target, float width, float height, float offsetX, float offsetY)
        {
            BoxCollider2D box = target.AddComponent<BoxCollider2D>();
            // Offsets are given explicitly here. SecondScene's two-argument Box leaves the
            // collider's default offset.
            box.size = new Vector2(width, height);
            box.offset = new Vector2(offsetX, offsetY);
            return box;
        }

        private static SVGAsset Graphic(string name, float width, float height)
        {
            SVGAsset asset = ScriptableObject.CreateInstance<SVGAsset>();
            asset.name = name;
            // The bounds are centred at half the height, so the graphic sits on its pivot. For
            // example, 0.8 high spans y 0..0.8. Only the name and bounds are set.
            asset.bounds = new Bounds(new Vector3(0f, height / 2f, 0f), new Vector3(width, height, 0f));
            return asset;
        }

        private static FoodManager FoodParts()
        {
            FoodManager foodManager = ScriptableObject.CreateInstance<FoodManager>();
            List<FoodManager.FoodItemData> foods = new List<FoodManager.FoodItemData>();
            foreach (FoodItemTypes foodType in new[] { FoodItemTypes.Tomato, FoodItemTypes.Potato })
            {
                // Each food type gets one red graphic named after the enum value, with an empty
                // rotation list.
                FoodManager.BaseFoodSVGData graphic = new FoodManager.BaseFoodSVGData { foodSVG = Graphic(foodType.ToString(), 1f, 1f), rotationConfig = new List<ItemRotationConfig>(), foodColor = Color.red };
                foods.Add(new FoodManager.FoodItemData { foodType = foodType, foodSVGs = new List<FoodManager.BaseFoodSVGData> { graphic } });
            }
            Engine.Set(foodManager, "foodItemData", foods);
            return foodManager;
        }

        private static AnimalPartsManager AnimalParts()
        {
            List<AnimalSVGs> animals = new List<AnimalSVGs>();
            // Iterates every AnimalType value, so an added enum member gets its own parts without
            // changes here.
            foreach (AnimalType animalType in System.Enum.GetValues(typeof(AnimalType)))
            {
                AnimalSVGs animal = ScriptableObject.CreateInstance<AnimalSVGs>();
                List<AnimalSVGs.AnimalFace> faces = new List<AnimalSVGs.AnimalFace>();
                foreach (AnimalFaceType faceType in System.Enum.GetValues(typeof(AnimalFaceType)))
                {
                    // Face graphics are named by concatenating the animal type, "Face" and the
                    // face type, giving one per pair of enum values.
                    faces.Add(new AnimalSVGs.AnimalFace { type = faceType, SVG = Graphic(animalType + "Face" + faceType, 1f, 1f) });
                }
                Engine.Set(animal, "animalType", animalType);
                Engine.Set(animal, "face", faces);
                foreach (string part in new[] { "head", "hair", "arm", "leg", "body" })
                {
                    // Each string is both the field name and the suffix of the graphic's name,
                    // after the animal type.
                    Engine.Set(animal, part, Graphic(animalType + part, 1f, 1f));
                }
                animals.Add(animal);
            }

            List<AnimalCostume> costumes = new List<AnimalCostume>();
            foreach (AnimalCostumeType costumeType in System.Enum.GetValues(typeof(AnimalCostumeType)))
            {
                AnimalCostume costume = ScriptableObject.CreateInstance<AnimalCostume>();
                Engine.Set(costume, "costumeType", costumeType);
                // Each costume type gets one folded graphic, 1 x 0.6, named after the type.
                Engine.Set(costume, "folded", Graphic(costumeType + "Folded", 1f, 0.6f));
                costumes.Add(costume);
            }
            AnimalPartsManager parts = ScriptableObject.CreateInstance<AnimalPartsManager>();
            Engine.Set(parts, "animalSVGs", animals.ToArray());
            Engine.Set(parts, "costumes", costumes.ToArray());
            foreach (string kind in new[] { "Glasses", "Hat" })
            {
                AnimalDecorationList list = ScriptableObject.CreateInstance<AnimalDecorationList>();
                Engine.Set(list, "visuals", new List<SVGAsset> { Graphic(kind + "0", 1f, 0.4f), Graphic(kind + "1", 1f, 0.4f) });
                // The field name is built from the kind, giving "animalGlassesList" and
                // "animalHatList". Each list holds two 1 x 0.4 graphics.
                Engine.Set(parts, "animal" + kind + "List", list);
            }
            return parts;
        }
    }
}
