using System.Collections.Generic;
using DRATEREX.Town.Street;
using SVGImporter;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.StandIn;
using ZenvoRix;

namespace TownHost
{
    /// <summary>
    /// A second street scene, Street1 (location 10700), for changing scene: its SceneDoor leads
    /// back to House1, and it has the in-scene doors: a cupboard (DoorMechanism), a sliding door
    /// (DoorHelper) and a shop entrance (EntranceDoor). The camera shows x -8.9..8.9 and y -5..5
    /// (pixel = 960 + 108 x, 540 + 108 y).
    /// </summary>
    public static class SecondScene
    {
        public const string Name = "Street1";

        public static void Build()
        {
            CameraController cameraController = House1Scene.BuildCamera("10700-1", 17.8f, out CameraFloorLevel floorLevel);

            GameObject root = new GameObject("LocalSceneManager");
            LocalSceneManager sceneManager = root.AddComponent<LocalSceneManager>();
            Engine.Set(sceneManager, "staticDataID", "10700-0");
            GameObject floor = Engine.CreateChild(root, "Sidewalk", new Vector3(0f, -3.5f, 0f));
            ActionAreaAttach floorArea = floor.AddComponent<ActionAreaAttach>();
            Engine.Set(floorArea, "areaCollider", Box(floor, 16f, 2f));
            floorLevel.floorActionAreaAttach = floorArea;
            Engine.Set(sceneManager, "ownedAreas", new List<ActionArea> { floorArea });

            BuildSceneDoor(floor, "HouseDoor", new Vector3(-6f, 0f, 0f), StreetScenes.HOUSE_1);
            GameObject cupboard = BuildCupboard(floor, new Vector3(-2f, 2.5f, 0f));
            GameObject slidingDoor = BuildSlidingDoor(root, new Vector3(2f, -1f, 0f));
            GameObject[] shopEntranceTaps = BuildShopEntrance(root, new Vector3(6f, -1f, 0f));
            Engine.Set(sceneManager, "ownedAdditionalInitializeables", new List<GameObject> { cupboard, slidingDoor, shopEntranceTaps[0], shopEntranceTaps[1] });

            House1Scene.BuildSceneParts(root, cameraController, "10700-3");
            Engine.Set(sceneManager, "soundPlayer", root.AddComponent<SoundPlayer>());
        }

        /// <summary>
        /// A door to another scene, on an area of a street scene (which initializes it): a tap on
        /// the closed door opens it (its animation pauses on the open frame), a tap on the open
        /// entrance goes to the target scene.
        /// </summary>
        public static SceneDoor BuildSceneDoor(GameObject area, string name, Vector3 localPosition, StreetScenes target)
        {
            GameObject door = Engine.CreateChild(area, name, localPosition);
            SceneDoor sceneDoor = door.AddComponent<SceneDoor>();
            Engine.Set(door.AddComponent<SceneSwitcher>(), "targetScene", target);
            Engine.Set(sceneDoor, "receiverDoorClosed", Receiver(door, "DoorClosed", new Vector3(0f, 1.5f, 0f), 1.5f, 3f));
            Engine.Set(sceneDoor, "receiverDoorOpen", Receiver(door, "DoorOpen", new Vector3(1f, 1.5f, 0f), 0.4f, 3f));
            Engine.Set(sceneDoor, "receiverEntrance", Receiver(door, "Entrance", new Vector3(0f, 1.4f, 0f), 1.2f, 2.8f));
            Engine.Set(sceneDoor, "animators", new List<StreetSVGAnimator> { Animator(door, "DoorAnimation", 4) });
            Engine.Set(sceneDoor, "animationDoorOpenFrameCount", 3);
            Engine.Set(sceneDoor, "soundOpening", "DoorOpen");
            Engine.Set(sceneDoor, "soundClosing", "DoorClose");
            return sceneDoor;
        }

        /// <summary>
        /// A cupboard on the sidewalk whose shelf takes items only while its door (DoorMechanism) is
        /// open; a tap toggles the door. Like House1's fridge, it is a static saveable object that
        /// owns its shelf, so the sidewalk initializes it and the shelf's items are saved.
        /// </summary>
        private static GameObject BuildCupboard(GameObject floor, Vector3 localPosition)
        {
            GameObject cupboard = Engine.CreateChild(floor, "Cupboard", localPosition);
            SaveableObjectStatic cupboardObject = cupboard.AddComponent<SaveableObjectStatic>();
            Engine.Set(cupboardObject, "staticDataID", "10700-2");
            DoorMechanism door = cupboard.AddComponent<DoorMechanism>();
            ActionAreaAttachSlot shelfArea = House1Scene.Shelf(cupboard, "Shelf", 0f);
            Engine.Set(cupboardObject, "ownedAreas", new List<ActionArea> { shelfArea });
            Engine.Set(door, "disabledAreasWhenClosed", new ActionArea[] { shelfArea });
            Engine.Set(door, "animation", Animator(cupboard, "CupboardDoor", 4));
            Engine.Set(door, "openSound", "CupboardOpen");
            Engine.Set(door, "closeSound", "CupboardClose");
            Engine.Set(door, "OnDoorOpen", new UnityEvent());
            Engine.Set(door, "OnDoorClose", new UnityEvent());
            TapHelper(cupboard, new Vector3(0f, 0f, 0f), 2f, 2f, door, "ToggleDoor");
            return cupboard;
        }

        /// <summary>
        /// A two-leaf door (DoorHelper) whose leaves slide apart on a tap and back on the next.
        /// </summary>
        private static GameObject BuildSlidingDoor(GameObject root, Vector3 position)
        {
            GameObject slidingDoor = Engine.CreateChild(root, "SlidingDoor", position);
            DoorHelper door = slidingDoor.AddComponent<DoorHelper>();
            Engine.Set(door, "left", Engine.CreateChild(slidingDoor, "LeafLeft", new Vector3(-0.5f, 0f, 0f)).transform);
            Engine.Set(door, "right", Engine.CreateChild(slidingDoor, "LeafRight", new Vector3(0.5f, 0f, 0f)).transform);
            Engine.Set(door, "leftTarget", Engine.CreateChild(slidingDoor, "LeafLeftOpen", new Vector3(-1.5f, 0f, 0f)).transform);
            Engine.Set(door, "rightTarget", Engine.CreateChild(slidingDoor, "LeafRightOpen", new Vector3(1.5f, 0f, 0f)).transform);
            Engine.Set(door, "duration", 0.5f);
            Engine.Set(door, "onInit", new UnityEvent());
            Engine.Set(door, "onOpen", new UnityEvent());
            Engine.Set(door, "onClose", new UnityEvent());
            TapHelper(slidingDoor, Vector3.zero, 2f, 2f, door, "Toggle");
            return slidingDoor;
        }

        /// <summary>
        /// A shop entrance (EntranceDoor) drawn by two opposite animations, each driven by an
        /// SVGAnimatorHelper: a tap toggles both, and at the end of each CheckState offers only the
        /// tap that fits the door (open or close).
        /// </summary>
        private static GameObject[] BuildShopEntrance(GameObject root, Vector3 position)
        {
            GameObject entrance = Engine.CreateChild(root, "ShopEntrance", position);
            EntranceDoor door = entrance.AddComponent<EntranceDoor>();
            StreetSVGAnimator openAnimator = Animator(entrance, "OpenAnimation", 4);
            StreetSVGAnimator closeAnimator = Animator(entrance, "CloseAnimation", 4);
            openAnimator.direction = true;
            closeAnimator.direction = false;
            SVGAnimatorHelper openHelper = openAnimator.gameObject.AddComponent<SVGAnimatorHelper>();
            Engine.Set(openHelper, "svgLegacyAnimator", openAnimator);
            Engine.Set(openHelper, "played", true);
            SVGAnimatorHelper closeHelper = closeAnimator.gameObject.AddComponent<SVGAnimatorHelper>();
            Engine.Set(closeHelper, "svgLegacyAnimator", closeAnimator);

            GameObject openTap = Engine.CreateChild(entrance, "OpenDoorTap", Vector3.zero);
            GameObject closeTap = Engine.CreateChild(entrance, "CloseDoorTap", Vector3.zero);
            ObjectTapHelper openDoorTapHelper = TapHelper(openTap, Vector3.zero, 2f, 2f, openHelper, "Toggle");
            ObjectTapHelper closeDoorTapHelper = TapHelper(closeTap, Vector3.zero, 2f, 2f, openHelper, "Toggle");
            Engine.AddPersistentListener(openDoorTapHelper.TouchAndReleasePlay, closeHelper, "Toggle");
            Engine.AddPersistentListener(closeDoorTapHelper.TouchAndReleasePlay, closeHelper, "Toggle");
            Engine.AddPersistentListener(openAnimator.onComplete, door, "CheckState");
            Engine.AddPersistentListener(closeAnimator.onComplete, door, "CheckState");
            closeTap.SetActive(false);

            Engine.Set(door, "openDoorTapHelper", openDoorTapHelper);
            Engine.Set(door, "closeDoorTapHelper", closeDoorTapHelper);
            Engine.Set(door, "openDoorAnimator", openAnimator);
            Engine.Set(door, "closeDoorAnimator", closeAnimator);
            return new[] { openTap, closeTap };
        }

        private static ObjectTapHelper TapHelper(GameObject owner, Vector3 localPosition, float width, float height, Object target, string method)
        {
            ObjectTapHelper tapHelper = owner.AddComponent<ObjectTapHelper>();
            tapHelper.overrideReceivers = new[] { Receiver(owner, "TouchArea", localPosition, width, height) };
            tapHelper.TouchPlay = new DPRaycastHitEvent();
            tapHelper.TouchDragPlay = new DPRaycastHitEvent();
            tapHelper.TouchAndReleasePlay = new DPRaycastHitEvent();
            tapHelper.TouchUpPlay = new DPTouchEvent();
            Engine.AddPersistentListener(tapHelper.TouchAndReleasePlay, target, method);
            return tapHelper;
        }

        private static StreetSVGAnimator Animator(GameObject parent, string name, int frameCount)
        {
            StreetSVGAnimator animator = Engine.CreateChild(parent, name, Vector3.zero).AddComponent<StreetSVGAnimator>();
            animator.playOnAwake = false;
            animator.frames = new SVGAsset[frameCount];
            for (int i = 0; i < frameCount; i++)
            {
                animator.frames[i] = ScriptableObject.CreateInstance<SVGAsset>();
                animator.frames[i].name = name + i;
            }
            return animator;
        }

        private static DPRaycastReceiver Receiver(GameObject parent, string name, Vector3 localPosition, float width, float height)
        {
            GameObject receiver = Engine.CreateChild(parent, name, localPosition);
            Box(receiver, width, height);
            return receiver.AddComponent<DPRaycastReceiver>();
        }

        private static BoxCollider2D Box(GameObject target, float width, float height)
        {
            BoxCollider2D box = target.AddComponent<BoxCollider2D>();
            box.size = new Vector2(width, height);
            return box;
        }
    }
}
