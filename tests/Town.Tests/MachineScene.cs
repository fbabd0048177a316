/*
 * Builds House1 test scenes with machines added from code, and gives the tests helpers to drive
 * them. Load registers a scene builder and then loads the scene through TownLoader. Inside the
 * builder, a static Machines object is made first and then the test's build delegate adds its
 * parts. Add files each new action area into Machines' owned areas and each other initializeable
 * GameObject into helpers, which is handed to Machines last. The other methods build common parts
 * (items, doors, animators, a checkout belt and till) and turn world positions into screen
 * touches.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using DRATEREX.Town.Street;
using SVGImporter;
using TownHost;
using UnityEngine;
using UnityEngine.StandIn;
using Xunit;
using ZenvoRix;

namespace Town.Tests
{
    /// <summary>
    /// House1 started through TownLoader with machines built onto its floor: the loose areas belong
    /// to a static "Machines" object and the other initializeables are its additional ones, so the
    /// scene tree wakes them as the game does.
    /// </summary>
    public abstract class MachineScene : TestScene
    {
        protected LocalSceneManager manager;
        protected GameObject floor;
        /// <summary>
        /// Null until the builder creates it. While it is null, Add does not register action areas
        /// anywhere.
        /// </summary>
        protected SaveableObjectStatic machines;
        /// <summary>
        /// GameObjects carrying initializeables, collected by Add during the build, each listed
        /// once. After build returns, the list becomes Machines' additional initializeables.
        /// </summary>
        protected List<GameObject> helpers;
        /// <summary>
        /// These three are set only by Checkout.
        /// </summary>
        protected ActionAreaConveyorBelt belt;
        protected CashRegisterArea till;
        protected WeighingNumber display;

        /// <summary>
        /// Resets the save data and the item pool, then registers House1's builder under its name
        /// with 40 and loads scene id 10100. The test fails if loading is not finished within 5
        /// seconds, and 5 more frames run before the test goes on.
        /// </summary>
        protected void Load(Action build)
        {
            SaveDataManager.LoadData(true);
            ItemDraggablePoolManager.Instance.DestroyInstance();
            House1Scene.RegisterAssets();
            // The delegate runs as the scene is built, so every field it sets refers to the
            // freshly loaded objects. A second Load replaces them.
            Engine.RegisterScene(House1Scene.Name, 40, scene =>
            {
                House1Scene.Build();
                manager = GameObject.Find("LocalSceneManager").GetComponent<LocalSceneManager>();
                floor = manager.transform.Find("Floor").gameObject;
                SoundPlayer sounds = manager.gameObject.AddComponent<SoundPlayer>();
                // Each name gets one clip of length 1, so the tests can play these sounds and
                // check them by name.
                foreach (string name in new[] { "Toilet", "WaterSplash", "Trashcan", "Lamp", "WashingMachine" })
                {
                    sounds.AddSound(new SoundInfo { name = name, audioClips = new[] { new AudioClip { length = 1f } } });
                }
                Engine.Set(manager, "soundPlayer", sounds);
                helpers = new List<GameObject>();
                // Cleared before the new Machines object is made, so a Machines left from an
                // earlier Load is not used while this one is being added.
                machines = null;
                machines = Add<SaveableObjectStatic>(Child("Machines", Vector3.zero));
                // Runs after Machines exists, so the areas the build makes are filed into its
                // owned areas.
                build();
                // Handed over only after build, so the list holds every helper the build added.
                Engine.Set(machines, "ownedAdditionalInitializeables", helpers);
            });
            TownLoader.LoadSceneWithId(10100);
            Assert.True(Engine.RunUntil(() => !TownLoader.IsLoading(), 5f));
            Engine.Run(5);
        }

        /// <summary>
        /// Adds a component with its serialized fields as Unity's loader leaves them (empty strings,
        /// lists, arrays and events), under the Machines object.
        /// </summary>
        protected T Add<T>(GameObject go) where T : Component
        {
            T component = go.AddComponent<T>();
            // Walks from T up through its base classes to MonoBehaviour, reading only the fields
            // each class declares itself, so every field is visited once.
            for (Type t = typeof(T); t != typeof(MonoBehaviour); t = t.BaseType)
            {
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    Type type = f.FieldType;
                    // Fills only serialized fields (public or marked SerializeField) that are
                    // still null. Delegates stay null, and value types never match because their
                    // boxed value is not null.
                    if ((f.IsPublic || f.IsDefined(typeof(SerializeField))) && f.GetValue(component) == null && !typeof(Delegate).IsAssignableFrom(type))
                    {
                        if (type == typeof(string))
                        {
                            f.SetValue(component, "");
                        }
                        else if (type.IsArray)
                        {
                            f.SetValue(component, Array.CreateInstance(type.GetElementType(), 0));
                        }
                        else if (!typeof(UnityEngine.Object).IsAssignableFrom(type) && type.GetConstructor(Type.EmptyTypes) != null)
                        {
                            // Lists, events and other plain classes with a parameterless
                            // constructor get a fresh instance. Unity object references stay null,
                            // like an empty inspector slot.
                            f.SetValue(component, Activator.CreateInstance(type));
                        }
                    }
                }
            }
            // Action areas go into Machines' owned areas once Machines exists. Before that they
            // are not registered anywhere.
            if (component is ActionArea && machines != null)
            {
                ((List<ActionArea>)Engine.Get(machines, "ownedAreas")).Add((ActionArea)(object)component);
            }
            else if (component is IInitializeable && !(component is SaveableObject) && !(component is SortedRendererController) && !helpers.Contains(go))
            {
                // Saveable objects and sorted renderer controllers are kept out of helpers. A
                // GameObject carrying several initializeables is listed only once.
                helpers.Add(go);
            }
            return component;
        }

        /// <summary>
        /// Moves the given areas from Machines to owner. They are removed from Machines' list, and
        /// the owner's list is replaced by exactly these areas.
        /// </summary>
        protected void Own(SaveableObject owner, params ActionArea[] areas)
        {
            ((List<ActionArea>)Engine.Get(machines, "ownedAreas")).RemoveAll(a => Array.IndexOf(areas, a) >= 0);
            Engine.Set(owner, "ownedAreas", new List<ActionArea>(areas));
        }

        protected GameObject Child(string name, Vector3 position)
        {
            // The position is set after creation through transform.position, so it is in world
            // space whatever the floor's own placement.
            GameObject go = Engine.CreateChild(floor, name, Vector3.zero);
            go.transform.position = position;
            return go;
        }

        /// <summary>
        /// A floor child with a square BoxCollider2D of side size, centred on position.
        /// </summary>
        protected GameObject Area(string name, Vector3 position, float size)
        {
            GameObject go = Child(name, position);
            go.AddComponent<BoxCollider2D>().size = new Vector2(size, size);
            return go;
        }

        /// <summary>
        /// A belt from x 0 to 5 carrying items left to x 0, a till that scans them and a drawer on
        /// the left, opened and closed with a tap.
        /// </summary>
        protected void Checkout()
        {
            // The drawer sits at (-2.5, 1) and holds the till, the till's open point 0.8 above the
            // drawer, its sound helper and both particle players.
            GameObject drawer = new GameObject("Drawer");
            drawer.transform.position = new Vector3(-2.5f, 1f, 0f);
            till = Add<CashRegisterArea>(Area("Till", Vector3.zero, 2f));
            // Reparenting with false keeps the till's local coordinates, so it is placed relative
            // to the drawer.
            till.transform.SetParent(drawer.transform, false);
            Engine.Set(till, "cashOpenPoint", Engine.CreateChild(drawer, "Open", new Vector3(0f, 0.8f, 0f)).transform);
            display = Add<WeighingNumber>(new GameObject("Display"));
            // The three digits are read left to right. Index i of digitGraphics is the graphic for
            // digit i, which Price relies on.
            Engine.Set(display, "digitRenderers", new[] { Svg(display.gameObject, "D0"), Svg(display.gameObject, "D1"), Svg(display.gameObject, "D2") });
            Engine.Set(display, "digitGraphics", Graphics(10));
            Engine.Set(till, "weighingNumber", display);
            Engine.Set(till, "soundPlayerHelper", Add<SoundPlayerHelper>(drawer));
            Engine.Set(till, "scanParticlePlayer", Particles<SimpleParticlePlayer>(drawer, "Scan"));
            Engine.Set(till, "cloudParticlePlayer", Particles<SimpleParticlePlayer>(drawer, "Cloud"));
            // A tap on the till calls its Toggle method.
            TapTo(till, "Toggle");
            TownCashRegister register = Add<TownCashRegister>(new GameObject("Register"));
            Engine.Set(register, "cashRegisterArea", till);

            // Centred at x 2.5 and widened to 5, the belt covers x 0 to 5 at y -1.5.
            belt = Add<ActionAreaConveyorBelt>(Area("Belt", new Vector3(2.5f, -1.5f, 0f), 1f));
            belt.GetComponent<BoxCollider2D>().size = new Vector2(5f, 1f);
            // End is 2.5 left of the belt's centre, so it lies at world x 0.
            Engine.Set(belt, "moveTarget", Engine.CreateChild(belt.gameObject, "End", new Vector3(-2.5f, 0f, 0f)).transform);
            Engine.Set(belt, "closeIgnore", 0.1f);
            Engine.Set(belt, "svgLegacyAnimator", Animator(belt.gameObject, "Rollers"));
            Engine.Set(belt, "cashRegister", register);
        }

        /// <summary>
        /// Reads the display as an integer, most significant digit first. For example, graphics at
        /// indices 0, 7 and 5 give 0*100 + 7*10 + 5 = 75. A digit whose graphic is not among
        /// digitGraphics counts as 0, and three digits cap the result at 999.
        /// </summary>
        protected int Price()
        {
            int cents = 0;
            foreach (SVGRenderer digit in (SVGRenderer[])Engine.Get(display, "digitRenderers"))
            {
                cents = cents * 10 + Math.Max(0, Array.IndexOf((SVGAsset[])Engine.Get(display, "digitGraphics"), digit.vectorGraphics));
            }
            return cents;
        }

        /// <summary>
        /// Puts the pool area far above the scene at y 30 and moves item into it, keeping the
        /// item's local coordinates.
        /// </summary>
        protected ActionAreaAttach Pool(ItemDraggable item)
        {
            ActionAreaAttach pool = Add<ActionAreaAttach>(Area("Pool", new Vector3(0f, 30f, 0f), 1f));
            item.transform.SetParent(pool.transform, false);
            return pool;
        }

        /// <summary>
        /// Makes the object tappable as the scenes do: a receiver and an ObjectTapHelper whose
        /// tap-and-release event calls the method.
        /// </summary>
        protected ObjectTapHelper TapTo(Component target, string method)
        {
            // The receiver is added only when it is missing, so a target that already has one
            // keeps it.
            if (target.GetComponent<DPRaycastReceiver>() == null)
            {
                target.gameObject.AddComponent<DPRaycastReceiver>();
            }
            ObjectTapHelper helper = Add<ObjectTapHelper>(target.gameObject);
            // When the helper's tap-and-release event fires, the persistent listener calls method
            // on target by name.
            Engine.AddPersistentListener(helper.TouchAndReleasePlay, target, method);
            return helper;
        }

        /// <summary>
        /// Builds a draggable item on a size-1 area with a receiver, a drag handler and a sorted
        /// renderer controller drawing its Visual SVG, plus visual effects under an Effects child.
        /// </summary>
        protected T Item<T>(string name, Vector3 position) where T : ItemDraggable
        {
            GameObject go = Area(name, position, 1f);
            go.AddComponent<DPRaycastReceiver>();
            go.AddComponent<DPDrag2D>();
            T item = Add<T>(go);
            SortedRendererController renderers = Add<SortedRendererController>(go);
            SVGRenderer visual = Svg(go, "Visual");
            Engine.Set(renderers, "renderers", new List<Renderer> { visual.GetComponent<MeshRenderer>() });
            Engine.Set(item, "sortedRendererController", renderers);
            GameObject effects = Engine.CreateChild(go, "Effects", Vector3.zero);
            // Consumables get food effects and other items get plain draggable effects.
            ItemDraggableVisualEffects fx = item is ItemConsumable ? Add<ItemFoodVisualEffects>(effects) : Add<ItemDraggableVisualEffects>(effects);
            foreach (string effect in new[] { "steamEffect", "drippingEffect", "sparkleEffect", "combineEffect" })
            {
                // combineEffect is set only on food effects, and its particle child is named
                // Combine. The other effect children are named after their field.
                if (effect != "combineEffect" || fx is ItemFoodVisualEffects)
                {
                    Engine.Set(fx, effect, Particles<EffectController>(effects, effect == "combineEffect" ? "Combine" : effect));
                }
            }
            Engine.Set(item, "effectManager", fx);
            // Only consumables get the visual field. Tests on food read it back through Visual.
            if (item is ItemConsumable)
            {
                Engine.Set(item, "visual", visual);
            }
            return item;
        }

        protected T Door<T>(GameObject parent, bool open) where T : DoorMechanism
        {
            // isOpen sets the door's starting state, and its animator child is named
            // DoorAnimation.
            T door = Add<T>(Engine.CreateChild(parent, "Door", Vector3.zero));
            Engine.Set(door, "isOpen", open);
            Engine.Set(door, "animation", Animator(door.gameObject, "DoorAnimation"));
            return door;
        }

        protected StreetSVGAnimator Animator(GameObject parent, string name)
        {
            StreetSVGAnimator animator = Add<StreetSVGAnimator>(Svg(parent, name).gameObject);
            // Nine distinct frames, so frames[0] and frames[8] are the first and last. With
            // playOnAwake off, nothing plays until the animator is started.
            animator.frames = Graphics(9);
            animator.playOnAwake = false;
            return animator;
        }

        protected SVGRenderer Svg(GameObject parent, string name)
        {
            SVGRenderer svg = Add<SVGRenderer>(Engine.CreateChild(parent, name, Vector3.zero));
            // Each renderer gets its own new asset, so identity checks on vectorGraphics can tell
            // renderers apart.
            svg.vectorGraphics = ScriptableObject.CreateInstance<SVGAsset>();
            return svg;
        }

        /// <summary>
        /// Each call makes count new, distinct assets. Price and the tests compare them by
        /// reference.
        /// </summary>
        protected static SVGAsset[] Graphics(int count)
        {
            SVGAsset[] graphics = new SVGAsset[count];
            for (int i = 0; i < count; i++)
            {
                graphics[i] = ScriptableObject.CreateInstance<SVGAsset>();
            }
            return graphics;
        }

        /// <summary>
        /// A particle system played by an EffectController or a SimpleParticlePlayer.
        /// </summary>
        protected T Particles<T>(GameObject parent, string name) where T : Component
        {
            GameObject go = Engine.CreateChild(parent, name, Vector3.zero);
            // The particle system is added before the player, on the same child object.
            go.AddComponent<ParticleSystem>();
            return Add<T>(go);
        }

        protected static SVGRenderer Visual(ItemDraggable item)
        {
            // Relies on the child named Visual that Item creates.
            return item.transform.Find("Visual").GetComponent<SVGRenderer>();
        }

        protected static Vector2 ScreenOf(Vector3 world)
        {
            // Converts through Camera.main. The depth of the screen point is dropped when it
            // becomes a Vector2.
            return Camera.main.WorldToScreenPoint(world);
        }

        protected static void Tap(Vector3 world)
        {
            Vector2 at = ScreenOf(world);
            Engine.Tap(at.x, at.y);
        }

        /// <summary>
        /// Drags from the item's current screen position to world, then runs settleFrames frames
        /// (60 unless another count is given).
        /// </summary>
        protected static void DragTo(ItemDraggable item, Vector3 world, int settleFrames = 60)
        {
            Vector2 from = ScreenOf(item.transform.position), to = ScreenOf(world);
            Engine.Drag(from.x, from.y, to.x, to.y);
            Engine.Run(settleFrames);
        }
    }
}
