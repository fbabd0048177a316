/*
 * Builds the start scene in code. It creates a main camera and a root object that carries
 * StreetStartSceneGlobalAnimator, then adds under the root the camera markers, buildings, doors,
 * car, animals, logo, play button and SceneSwitcher. Helper methods create each piece as a child
 * object with its marker points and return the component. Build then hands every part to the
 * global animator in its last block of Engine.Set calls. Animal makes a free-standing animal that
 * Actor reparents under its actor object. SortedPart gives each drawn part its order inside its
 * group.
 */
using System.Collections.Generic;
using DRATEREX.Town.Street;
using SVGImporter;
using UnityEngine;
using UnityEngine.StandIn;
using ZenvoRix;

namespace TownHost
{
    /// <summary>
    /// The start scene ("Start"): the street intro of StreetStartSceneGlobalAnimator with its car,
    /// animals, shops, camera, shutter, logo and play button, built from the real classes. The
    /// play button goes to House1 through its SceneSwitcher. The animals read the AnimalPartManager
    /// asset that the host registers with House1's assets.
    /// </summary>
    public static class StartScene
    {
        /// <summary>
        /// Taken from LocationTypeHelper, so this scene name and the one that class holds are the
        /// same value.
        /// </summary>
        public const string Name = LocationTypeHelper.StartSceneName;

        public static void Build()
        {
            GameObject cameraObject = new GameObject("Main Camera");
            // Tagged MainCamera so that Camera.main returns this camera.
            cameraObject.tag = "MainCamera";
            Camera camera = cameraObject.AddComponent<Camera>();
            camera.orthographic = true;
            cameraObject.AddComponent<DPRaycastCamera>();

            GameObject root = new GameObject("StartScene");
            StreetStartSceneGlobalAnimator animator = root.AddComponent<StreetStartSceneGlobalAnimator>();
            root.AddComponent<StartSceneSoundHelper>();

            // The animator camera gets the real camera plus three disabled marker cameras. Their
            // positions step left to right (x = -8, -4, 0) while their orthographic sizes grow 4,
            // 5, 6, which are views 8, 10 and 12 units tall.
            StartSceneAnimatorCamera animatorCamera = Engine.CreateChild(root, "AnimatorCamera", Vector3.zero).AddComponent<StartSceneAnimatorCamera>();
            Engine.Set(animatorCamera, "animatorCamera", camera);
            Engine.Set(animatorCamera, "cameraPosition01", CameraPosition(root, "CameraPosition01", new Vector3(-8f, 0f, -10f), 4f));
            Engine.Set(animatorCamera, "cameraPosition02", CameraPosition(root, "CameraPosition02", new Vector3(-4f, 0f, -10f), 5f));
            Engine.Set(animatorCamera, "cameraPosition03", CameraPosition(root, "CameraPosition03", new Vector3(0f, 1f, -10f), 6f));

            // Parented to the main camera, one unit along its forward axis, so the shutter's SVG
            // stays just in front of the lens wherever the camera moves.
            StartSceneAnimatorCameraShutter shutter = Engine.CreateChild(cameraObject, "Shutter", new Vector3(0f, 0f, 1f)).AddComponent<StartSceneAnimatorCameraShutter>();
            Engine.Set(shutter, "svgShutter", shutter.gameObject.AddComponent<SVGRenderer>());

            // The two buildings sit 16 units apart on the line y = 0. Their renderers are what the
            // actors below receive as houseRenderer.
            Renderer house = Building(root, "House", new Vector3(-8f, 0f, 0f));
            Renderer supermarket = Building(root, "Supermarket", new Vector3(8f, 0f, 0f));

            // Each door starts half a unit from the doorway centre, and its open point is one unit
            // further out. Opening spans -0.5 to -1.5 for the left door and 0.5 to 1.5 for the
            // right.
            StartSceneAnimatorSupermarketDoor supermarketDoor = Engine.CreateChild(supermarket.gameObject, "Doors", new Vector3(0f, -2f, 0f)).AddComponent<StartSceneAnimatorSupermarketDoor>();
            Engine.Set(supermarketDoor, "doorLeft", Engine.CreateChild(supermarketDoor.gameObject, "DoorLeft", new Vector3(-0.5f, 0f, 0f)).transform);
            Engine.Set(supermarketDoor, "doorRight", Engine.CreateChild(supermarketDoor.gameObject, "DoorRight", new Vector3(0.5f, 0f, 0f)).transform);
            Engine.Set(supermarketDoor, "doorLeftOpenPoint", Engine.CreateChild(supermarketDoor.gameObject, "DoorLeftOpenPoint", new Vector3(-1.5f, 0f, 0f)).transform);
            Engine.Set(supermarketDoor, "doorRightOpenPoint", Engine.CreateChild(supermarketDoor.gameObject, "DoorRightOpenPoint", new Vector3(1.5f, 0f, 0f)).transform);

            // The doorway is 2 units below the building's origin, the same offset WalkOutOf uses
            // for an actor's door point.
            GameObject houseDoor = Engine.CreateChild(house.gameObject, "HouseDoor", new Vector3(0f, -2f, 0f));
            StreetSVGAnimator houseDoorAnimator = houseDoor.AddComponent<StreetSVGAnimator>();
            // playOnAwake is off, so the two frames, created empty, are not played on Awake.
            houseDoorAnimator.playOnAwake = false;
            houseDoorAnimator.frames = new[] { ScriptableObject.CreateInstance<SVGAsset>(), ScriptableObject.CreateInstance<SVGAsset>() };

            // The car actor is given no animal, so Actor skips the reparenting. It runs from x =
            // -22 to x = -4, where ZenleTix starts. Its StartSceneCar is built next as a child of
            // the actor object.
            StartSceneAnimatorCar animatorCar = Actor<StartSceneAnimatorCar>(root, "Car", null, new Vector3(-22f, -3f, 0f), new Vector3(-4f, -3f, 0f));
            Engine.Set(animatorCar, "car", Car(animatorCar.gameObject));

            StartSceneAnimatorZenleTix zenleTix = Actor<StartSceneAnimatorZenleTix>(root, "ZenleTix", Animal("ZenleTixAnimal", AnimalType.Panda, false), new Vector3(-4f, -3f, 0f), new Vector3(0f, -3f, 0f));
            // Hoopa's start and final points are both (3, -3), so it has no distance to cover. It
            // is the only actor animal built with the basketball parts.
            StartSceneAnimatorHoopa hoopa = Actor<StartSceneAnimatorHoopa>(root, "Hoopa", Animal("HoopaAnimal", AnimalType.Rabbit, true), new Vector3(3f, -3f, 0f), new Vector3(3f, -3f, 0f));

            // The cow's points are: start at the house origin (-8, 0, 0), door point (-8, -2, 0)
            // from WalkOutOf, sidewalk (-7, -4, 0) and final point (-6, -3, 0). The pig mirrors
            // this around the supermarket at x = 8.
            StartSceneAnimatorCow cow = Actor<StartSceneAnimatorCow>(root, "Cow", Animal("CowAnimal", AnimalType.Cow, false), house.transform.position, new Vector3(-6f, -3f, 0f));
            WalkOutOf(cow, house, new Vector3(-7f, -4f, 0f));
            StartSceneAnimatorPig pig = Actor<StartSceneAnimatorPig>(root, "Pig", Animal("PigAnimal", AnimalType.Pig, false), supermarket.transform.position, new Vector3(6f, -3f, 0f));
            WalkOutOf(pig, supermarket, new Vector3(7f, -4f, 0f));
            // The monkey also starts at the supermarket and gets it as houseRenderer. WalkOutOf is
            // not called for it, so it has no door or sidewalk point.
            StartSceneAnimatorMonkey monkey = Actor<StartSceneAnimatorMonkey>(root, "Monkey", Animal("MonkeyAnimal", AnimalType.Monkey, false), supermarket.transform.position, new Vector3(9f, -3f, 0f));
            Engine.Set(monkey, "houseRenderer", supermarket);

            GameObject logo = Engine.CreateChild(root, "Logo", Vector3.zero);
            StartSceneAnimatorLogo animatorLogo = logo.AddComponent<StartSceneAnimatorLogo>();
            Engine.Set(animatorLogo, "logo", Engine.CreateChild(logo, "LogoArt", Vector3.zero).transform);
            // The start point is 15 units up and the final point 4 units up, both relative to the
            // logo object at the root's origin.
            Engine.Set(animatorLogo, "logoStarPoint", Engine.CreateChild(logo, "LogoStartPoint", new Vector3(0f, 15f, 0f)).transform);
            Engine.Set(animatorLogo, "logoFinalPoint", Engine.CreateChild(logo, "LogoFinalPoint", new Vector3(0f, 4f, 0f)).transform);

            GameObject playButton = Engine.CreateChild(root, "PlayButton", new Vector3(0f, 0f, 0f));
            StartSceneAnimatorPlayButton animatorPlayButton = playButton.AddComponent<StartSceneAnimatorPlayButton>();
            GameObject playButtonArt = Engine.CreateChild(playButton, "PlayButtonArt", Vector3.zero);
            // The 3 by 3 collider goes on the art object, the same object that receives the
            // DPRaycastReceiver handed to the global animator below.
            playButtonArt.AddComponent<BoxCollider2D>().size = new Vector2(3f, 3f);
            Engine.Set(animatorPlayButton, "playButton", playButtonArt.transform);

            SceneSwitcher sceneSwitcher = root.AddComponent<SceneSwitcher>();
            Engine.Set(sceneSwitcher, "targetScene", StreetScenes.HOUSE_1);

            // Every part built above is passed to the global animator by field name here, so this
            // block has to come after all of them exist.
            Engine.Set(animator, "animatorLogo", animatorLogo);
            Engine.Set(animator, "animatorPlayButton", animatorPlayButton);
            Engine.Set(animator, "sceneSwitcher", sceneSwitcher);
            Engine.Set(animator, "playButtonReceiver", playButtonArt.AddComponent<DPRaycastReceiver>());
            Engine.Set(animator, "animatorZenleTix", zenleTix);
            Engine.Set(animator, "animatorCow", cow);
            Engine.Set(animator, "animatorHoopa", hoopa);
            Engine.Set(animator, "animatorMonkey", monkey);
            Engine.Set(animator, "animatorPig", pig);
            Engine.Set(animator, "animatorCar", animatorCar);
            Engine.Set(animator, "animatorHouseDoor", houseDoorAnimator);
            Engine.Set(animator, "animatorSupermarketDoor", supermarketDoor);
            Engine.Set(animator, "animatorCamera", animatorCamera);
            Engine.Set(animator, "animatorCameraShutter", shutter);
        }

        /// <summary>
        /// Creates a marker camera at the given position with the given orthographic size. It is
        /// disabled, so it does not render; the animator camera receives it as a position paired
        /// with a size.
        /// </summary>
        private static Camera CameraPosition(GameObject root, string name, Vector3 position, float size)
        {
            GameObject marker = Engine.CreateChild(root, name, position);
            Camera camera = marker.AddComponent<Camera>();
            camera.orthographic = true;
            camera.orthographicSize = size;
            camera.enabled = false;
            return camera;
        }

        /// <summary>
        /// A building is a SpriteRenderer on a child of root. Callers use both the renderer and its
        /// transform's position.
        /// </summary>
        private static Renderer Building(GameObject root, string name, Vector3 position)
        {
            return Engine.CreateChild(root, name, position).AddComponent<SpriteRenderer>();
        }

        /// <summary>
        /// Creates the actor object under root at zero and adds its start and final points as
        /// children. When an animal is given, it is reparented under the actor with SetParent(...,
        /// false), which keeps its local position, rotation and scale, and is then set on the
        /// actor.
        /// </summary>
        private static T Actor<T>(GameObject root, string name, StartSceneAnimal animal, Vector3 start, Vector3 final) where T : StartSceneAnimator
        {
            GameObject actorObject = Engine.CreateChild(root, name, Vector3.zero);
            T actor = actorObject.AddComponent<T>();
            Engine.Set(actor, "startPoint", Engine.CreateChild(actorObject, "StartPoint", start).transform);
            Engine.Set(actor, "finalPoint", Engine.CreateChild(actorObject, "FinalPoint", final).transform);
            if (animal != null)
            {
                animal.transform.SetParent(actorObject.transform, false);
                Engine.Set(actor, "animal", animal);
            }
            return actor;
        }

        private static void WalkOutOf(StartSceneAnimator actor, Renderer building, Vector3 sidewalk)
        {
            // The door point is derived from the building's position, 2 units below it. For
            // example, the supermarket at (8, 0, 0) gives (8, -2, 0), matching the doorway offset
            // used in Build.
            Engine.Set(actor, "houseDoorPoint", Engine.CreateChild(actor.gameObject, "DoorPoint", building.transform.position + new Vector3(0f, -2f, 0f)).transform);
            Engine.Set(actor, "sidewalkPoint", Engine.CreateChild(actor.gameObject, "SidewalkPoint", sidewalk).transform);
            Engine.Set(actor, "houseRenderer", building);
        }

        /// <summary>
        /// An intro animal: its limbs with their graphics, drawn as one group, and for a player the
        /// ball and its points.
        /// </summary>
        private static StartSceneAnimal Animal(string name, AnimalType animalType, bool playsBasketball)
        {
            GameObject animalObject = new GameObject(name);
            StartSceneAnimal animal = animalObject.AddComponent<StartSceneAnimal>();
            StartSceneAnimalVisual visual = animalObject.AddComponent<StartSceneAnimalVisual>();
            StartSceneAnimalLimpManager limpManager = animalObject.AddComponent<StartSceneAnimalLimpManager>();
            SortedRendererController sorted = animalObject.AddComponent<SortedRendererController>();

            // Renderers are collected in creation order, and the list's count at each step becomes
            // that part's sorting order. The six limbs get 0 to 5 and the eight other parts get 6
            // to 13.
            List<Renderer> renderers = new List<Renderer>();
            string[] limbs = { "head", "body", "handLeft", "handRight", "legLeft", "legRight" };
            foreach (string limb in limbs)
            {
                GameObject limbObject = Engine.CreateChild(animalObject, limb, Vector3.zero);
                // The same string names the child object and the fields set on both limpManager
                // and visual.
                Engine.Set(limpManager, limb, limbObject.transform);
                Engine.Set(visual, limb, limbObject.AddComponent<SVGRenderer>());
                renderers.Add(SortedPart(limbObject, renderers.Count));
            }
            // These parts get an SVGRenderer on the visual only; the limpManager is not given
            // them.
            string[] parts = { "hair", "hairBack", "face", "clothBody", "clothHandLeft", "clothHandRight", "clothLegLeft", "clothLegRight" };
            foreach (string part in parts)
            {
                GameObject partObject = Engine.CreateChild(animalObject, part, Vector3.zero);
                Engine.Set(visual, part, partObject.AddComponent<SVGRenderer>());
                renderers.Add(SortedPart(partObject, renderers.Count));
            }

            Engine.Set(visual, "animalType", animalType);
            Engine.Set(visual, "limpManager", limpManager);
            Engine.Set(sorted, "renderers", renderers);
            Engine.Set(animal, "visual", visual);
            Engine.Set(animal, "limpManager", limpManager);
            Engine.Set(animal, "sortedRendererController", sorted);

            if (playsBasketball)
            {
                // The ball and hand attach point start together at (1, 1). The playing points run
                // from (1, 1) down to (1, -1), and the throwing points from (1, 2) up to (1, 5),
                // all relative to the animal.
                StartSceneAnimalBasketballAnimator basketball = animalObject.AddComponent<StartSceneAnimalBasketballAnimator>();
                Engine.Set(basketball, "ball", Engine.CreateChild(animalObject, "Ball", new Vector3(1f, 1f, 0f)).transform);
                Engine.Set(basketball, "handAttachPoint", Engine.CreateChild(animalObject, "HandAttachPoint", new Vector3(1f, 1f, 0f)).transform);
                Engine.Set(basketball, "playingStartPoint", Engine.CreateChild(animalObject, "PlayingStartPoint", new Vector3(1f, 1f, 0f)).transform);
                Engine.Set(basketball, "playingEndPoint", Engine.CreateChild(animalObject, "PlayingEndPoint", new Vector3(1f, -1f, 0f)).transform);
                Engine.Set(basketball, "throwingStartPoint", Engine.CreateChild(animalObject, "ThrowingStartPoint", new Vector3(1f, 2f, 0f)).transform);
                Engine.Set(basketball, "throwingEndPoint", Engine.CreateChild(animalObject, "ThrowingEndPoint", new Vector3(1f, 5f, 0f)).transform);
                Engine.Set(animal, "basketballAnimator", basketball);
            }
            return animal;
        }

        /// <summary>
        /// A renderer of a group drawn together, at its order inside the group.
        /// </summary>
        private static Renderer SortedPart(GameObject part, int order)
        {
            // Keeps a Renderer already on the object, as with the car body's SpriteRenderer, and
            // adds a SpriteRenderer only when there is none.
            Renderer renderer = part.GetComponent<Renderer>() ?? part.AddComponent<SpriteRenderer>();
            Engine.Set(part.AddComponent<SortedRendererData>(), "baseSortingOrder", order);
            return renderer;
        }

        /// <summary>
        /// The car with its body, tires, exhaust, doors and the driver.
        /// </summary>
        private static StartSceneCar Car(GameObject parent)
        {
            GameObject carObject = Engine.CreateChild(parent, "StartSceneCar", Vector3.zero);
            StartSceneCar car = carObject.AddComponent<StartSceneCar>();
            GameObject body = Engine.CreateChild(carObject, "Body", Vector3.zero);
            // The body gets its SpriteRenderer first, so the SortedPart call reuses it at order 0.
            body.AddComponent<SpriteRenderer>();
            Renderer bodyRenderer = SortedPart(body, 0);
            // Both door renderers share order 1, above the body. StartSceneCar receives them
            // separately as the closed and the open door.
            Renderer doorClosed = SortedPart(Engine.CreateChild(body, "DoorClosed", Vector3.zero), 1);
            Renderer doorOpen = SortedPart(Engine.CreateChild(body, "DoorOpen", Vector3.zero), 1);

            SortedRendererController sorted = carObject.AddComponent<SortedRendererController>();
            Engine.Set(sorted, "renderers", new List<Renderer> { bodyRenderer, doorClosed, doorOpen });

            StartSceneCarTireController tires = carObject.AddComponent<StartSceneCarTireController>();
            // The two tires are 3 units apart and 1 unit below the car's centre.
            Engine.Set(tires, "tires", new List<Transform>
            {
                Engine.CreateChild(carObject, "TireFront", new Vector3(1.5f, -1f, 0f)).transform,
                Engine.CreateChild(carObject, "TireBack", new Vector3(-1.5f, -1f, 0f)).transform,
            });

            // The exhaust prefab is given a ParticleSystem, which the car receives. Its parent
            // point sits at (-2, -0.5), at the rear, since the car travels toward positive x.
            GameObject exhaust = Engine.CreatePrefab("CarExhaust");
            exhaust.AddComponent<ParticleSystem>();
            exhaust.AddComponent<ParticleSystemRenderer>();

            Engine.Set(car, "sortedRendererController", sorted);
            Engine.Set(car, "carBody", body.transform);
            Engine.Set(car, "carParticlesPrefab", exhaust.GetComponent<ParticleSystem>());
            Engine.Set(car, "carParticlesParent", Engine.CreateChild(carObject, "ExhaustPoint", new Vector3(-2f, -0.5f, 0f)).transform);
            Engine.Set(car, "tireController", tires);
            // The driver is a separate panda built like the street animals but without basketball.
            // The car gets it together with a seat point half a unit up.
            Engine.Set(car, "animalDriver", Animal("DriverAnimal", AnimalType.Panda, false));
            Engine.Set(car, "animalDriverAttachPoint", Engine.CreateChild(carObject, "DriverSeat", new Vector3(0f, 0.5f, 0f)).transform);
            Engine.Set(car, "doorClosedRenderer", doorClosed);
            Engine.Set(car, "doorOpenRenderer", doorOpen);
            return car;
        }
    }
}
