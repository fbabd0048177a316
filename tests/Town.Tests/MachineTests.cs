using System;
using System.Collections.Generic;
using System.Reflection;
using DRATEREX.Town.Street;
using SVGImporter;
using TownHost;
using TypeReferences;
using UnityEngine;
using UnityEngine.StandIn;
using Xunit;
using ZenvoRix;

namespace Town.Tests
{
    /// <summary>
    /// Cooking and machines (J8), dispensers and checkout (J9), disposal (J10) and tap props (J11),
    /// played with touches on machines built onto the floor of House1.
    /// </summary>
    public class MachineTests : TestScene
    {
        [Fact]
        public void J8_OvenClosesOnFoodThenBakesItBrownWithSteam()
        {
            StreetHouse1Oven oven = null;
            DoorMechanism door = null;
            ItemConsumable bun = null;
            Load(() =>
            {
                oven = Add<StreetHouse1Oven>(Area("Oven", new Vector3(4f, 0f, 0f), 3f));
                Engine.Set(oven, "door", door = Door<DoorMechanism>(oven.gameObject, true));
                StreetHouse1OvenButton knob = Add<StreetHouse1OvenButton>(Engine.CreateChild(oven.gameObject, "Knob", Vector3.zero));
                Engine.Set(knob, "buttonView", knob.transform);
                Engine.Set(oven, "button", knob);
                GameObject lit = Engine.CreateChild(oven.gameObject, "OvenOn", Vector3.zero);
                lit.SetActive(false);
                Engine.Set(oven, "ovenOnSVG", lit);
                bun = Item<ItemConsumable>("Bun", new Vector3(-3f, 0f, 0f));
            });

            DragTo(bun, oven.transform.position);
            Assert.Contains(bun, oven.PossessedObjects);
            Assert.False(door.IsOpen);
            Assert.True(Engine.RunUntil(() => bun.EffectManager.IsCooking, 3f));
            Assert.True(oven.transform.Find("OvenOn").gameObject.activeSelf);
            Assert.True(bun.EffectManager.IsSteaming);
            Engine.Run(5 * 60);
            Assert.InRange(Visual(bun).color.b, 0.4f, 0.9f);
            Engine.Run(6 * 60);
            Assert.Equal(0.25f, Visual(bun).color.b, 2);
            Assert.Equal(0, Engine.ExceptionCount);
        }

        [Fact]
        public void J9_TappedGeneratorGivesAnItemThatTheBeltCarriesToTheTill()
        {
            ItemTapGenerator basket = null;
            Load(() =>
            {
                basket = Add<ItemTapGenerator>(Area("Basket", new Vector3(-0.5f, 2f, 0f), 1.5f));
                basket.gameObject.AddComponent<DPRaycastReceiver>();
                Engine.Set(basket, "itemPool", Pool(Item<ItemDraggable>("Milk", Vector3.zero)));
                Checkout();
            });

            Vector2 from = ScreenOf(basket.transform.position), to = ScreenOf(new Vector3(4f, -1.5f, 0f));
            Engine.TouchDown(0, from);
            Engine.Step();
            ItemDraggable milk = GameObject.Find("Milk").GetComponent<ItemDraggable>();
            Assert.True((bool)Engine.Get(milk.Drag, "isDragging"));
            for (int i = 1; i <= 10; i++)
            {
                Engine.TouchMove(0, Vector2.Lerp(from, to, i / 10f));
                Engine.Step();
            }
            Engine.TouchUp(0, to);
            Engine.Step();
            Assert.Contains(milk, belt.PossessedObjects);
            Assert.True(Engine.RunUntil(() => Price() > 0, 3f));
            Assert.Equal(0f, milk.transform.position.x, 2);
            Assert.InRange(Price(), 50, 99);
            Assert.Equal(0, Engine.ExceptionCount);
        }

        [Fact]
        public void J10_TrashBinSwallowsADroppedItemWithAJumpAndAShrink()
        {
            StreetHouse1TrashBinArea bin = null;
            StreetSVGAnimator lid = null;
            ItemDraggable paper = null;
            Load(() =>
            {
                bin = Add<StreetHouse1TrashBinArea>(Area("Bin", new Vector3(4f, 0f, 0f), 2f));
                Engine.Set(bin, "animation", lid = Animator(bin.gameObject, "Lid"));
                paper = Item<ItemDraggable>("Paper", new Vector3(-3f, 0f, 0f));
            });

            int wobbles = 0;
            lid.OnComplete.AddListener(a => wobbles++);
            DragTo(paper, new Vector3(4f, 0.5f, 0f));
            Assert.True(Engine.RunUntil(() => !paper.gameObject.activeSelf, 3f));
            Assert.True(manager.SoundPlayer.IsSoundPlaying("Trashcan"));
            Assert.Equal(0.3f, paper.transform.localScale.x, 2);
            Assert.Empty(bin.PossessedObjects);
            Assert.Contains(paper, (List<ItemDraggable>)Engine.Get(manager, "orphanItems"));
            Engine.Run(60);
            Assert.Equal(1, wobbles);
            Assert.Equal(0, Engine.ExceptionCount);
        }

        [Fact]
        public void J11_TappedLampPullsItsCordAndFadesTheRoomDarkThenLight()
        {
            StreetHouse1LivingRoomLamp lamp = null;
            SVGRenderer darkness = null;
            Load(() =>
            {
                lamp = Add<StreetHouse1LivingRoomLamp>(Area("Lamp", new Vector3(2f, 2f, 0f), 2f));
                Engine.Set(lamp, "isOpen", true);
                Engine.Set(lamp, "lampRope", Engine.CreateChild(lamp.gameObject, "Rope", Vector3.zero).transform);
                Engine.Set(lamp, "topLight", Engine.CreateChild(lamp.gameObject, "Glow", Vector3.zero));
                Engine.Set(lamp, "ropeOpenPosition", lamp.transform);
                Engine.Set(lamp, "ropeClosePosition", Engine.CreateChild(lamp.gameObject, "RopeDown", new Vector3(0f, -0.5f, 0f)).transform);
                Engine.Set(lamp, "simpleParticlePlayer", Particles(lamp.gameObject, "Sparkles"));
                LightController night = Add<LightController>(new GameObject("Night"));
                Engine.Set(night, "svgRenderer", darkness = Svg(night.gameObject, "Overlay"));
                darkness.color = Color.clear;
                Engine.Set(lamp, "lightController", night);
                TapTo(lamp, "Toggle");
            });

            Tap(lamp.transform.position);
            Engine.Run(40);
            Assert.False(lamp.transform.Find("Glow").gameObject.activeSelf);
            Assert.Equal(-0.5f, lamp.transform.Find("Rope").localPosition.y, 2);
            Assert.Equal(0.1f, darkness.color.a, 3);
            Assert.True(manager.SoundPlayer.IsSoundPlaying("Lamp"));
            Tap(lamp.transform.position);
            Engine.Run(40);
            Assert.True(lamp.transform.Find("Glow").gameObject.activeSelf);
            Assert.Equal(0f, darkness.color.a, 3);
            Assert.False(darkness.enabled);
            Assert.Equal(0, Engine.ExceptionCount);
        }

        [Fact]
        public void FoodDroppedOnFoodThatItGoesWithBecomesTheCombinedDish()
        {
            ItemConsumable potato = null, tomato = null;
            SVGAsset dish = ScriptableObject.CreateInstance<SVGAsset>();
            Load(() =>
            {
                FoodManager foods = ScriptableObject.CreateInstance<FoodManager>();
                FoodManager.BaseFoodSVGData dishGraphic = new FoodManager.BaseFoodSVGData { foodSVG = dish };
                Engine.Set(foods, "foodItemData", new List<FoodManager.FoodItemData> { new FoodManager.FoodItemData { foodType = FoodItemTypes.Lettuce, foodSVGs = new List<FoodManager.BaseFoodSVGData> { dishGraphic } } });
                Engine.Set(foods, "foodCombinationData", new List<FoodManager.FoodCombinationData> { new FoodManager.FoodCombinationData { foodType1 = FoodItemTypes.Potato, foodType2 = FoodItemTypes.Tomato, resultType = FoodItemTypes.Lettuce } });
                Engine.RegisterResource("FoodManager", foods);
                potato = Item<ItemConsumable>("Potato", new Vector3(2f, 0f, 0f));
                Engine.Set(potato, "foodType", FoodItemTypes.Potato);
                ActionAreaCombineFood top = Add<ActionAreaCombineFood>(Area("Top", new Vector3(2f, 0.5f, 0f), 1f));
                top.transform.SetParent(potato.transform, true);
                Own(potato, top);
                tomato = Item<ItemConsumable>("Tomato", new Vector3(-2f, 0f, 0f));
                Engine.Set(tomato, "foodType", FoodItemTypes.Tomato);
            });

            DragTo(tomato, new Vector3(2f, 0.5f, 0f));
            Assert.False(tomato.gameObject.activeSelf);
            Assert.Same(dish, Visual(potato).vectorGraphics);
            Assert.True(potato.GetComponentInChildren<ItemFoodVisualEffects>().transform.Find("Combine").GetComponent<ParticleSystem>().isPlaying);
            Assert.Equal(0, Engine.ExceptionCount);
        }

        [Fact]
        public void WashingMachineClosesOnTheThirdItemWashesAndGivesThemBackDripping()
        {
            StreetHouse1WashingMachine washer = null;
            ActionAreaAttach drum = null;
            ItemDraggable[] socks = new ItemDraggable[3];
            Load(() =>
            {
                washer = Add<StreetHouse1WashingMachine>(Area("Washer", new Vector3(3f, 0f, 0f), 3f));
                Own(washer, drum = Add<ActionAreaAttach>(Area("Drum", new Vector3(3f, 0f, 0f), 2f)));
                DoorMechanism door = Door<DoorMechanism>(washer.gameObject, false);
                Engine.Set(door, "disabledAreasWhenClosed", new ActionArea[] { drum });
                Engine.Set(washer, "doorMechanism", door);
                Engine.Set(washer, "washArea", drum);
                Engine.Set(washer, "washingMachineTransform", washer.transform);
                Engine.Set(washer, "switchOn", Engine.CreateChild(washer.gameObject, "SwitchOn", Vector3.zero));
                Engine.Set(washer, "doorCollider", Engine.CreateChild(washer.gameObject, "DoorCollider", Vector3.zero));
                foreach (string part in new[] { "svgBack", "svgFront", "svgDoor" })
                {
                    Engine.Set(washer, part, Svg(washer.gameObject, part));
                }
                ObjectTapHelper tap = TapTo(washer, "OnClick");
                tap.dragDistance = 10f;
                Engine.AddPersistentListener(tap.TouchDragPlay, washer, "OnWashingMachineDrag");
                for (int i = 0; i < 3; i++)
                {
                    socks[i] = Item<ItemDraggable>("Sock" + i, new Vector3(-3f + i, 2f, 0f));
                }
            });

            Tap(new Vector3(3f, 1f, 0f));
            Engine.Run(30);
            foreach (ItemDraggable sock in socks)
            {
                DragTo(sock, washer.transform.position);
                Assert.False(sock.gameObject.activeSelf);
            }
            Assert.False(drum.IsAreaEnabled());
            Assert.True(Engine.RunUntil(() => washer.transform.localEulerAngles.z != 0f, 2f));
            Assert.True(manager.SoundPlayer.IsSoundPlaying("WashingMachine"));
            Assert.True(Engine.RunUntil(() => !washer.transform.Find("SwitchOn").gameObject.activeSelf, 4f));

            Tap(new Vector3(3f, 1f, 0f));
            Engine.Run(30);
            Vector2 from = ScreenOf(new Vector3(3f, 1f, 0f)), to = ScreenOf(new Vector3(-2f, 1f, 0f));
            Engine.Drag(from.x, from.y, to.x, to.y);
            Assert.Equal(2, drum.PossessedObjects.Count);
            Assert.True(socks[2].gameObject.activeSelf);
            Assert.Equal(to.x, ScreenOf(socks[2].transform.position).x, 0);
            Assert.True(socks[2].EffectManager.IsDripping);
            Assert.Equal(0, Engine.ExceptionCount);
        }

        [Fact]
        public void TillAddsEachScannedPriceTakesItBackWhenTheItemLeavesAndClearsWhenPaid()
        {
            ItemDraggable jam = null, tea = null, coin = null;
            Load(() =>
            {
                Checkout();
                jam = Item<ItemDraggable>("Jam", new Vector3(1f, 1.5f, 0f));
                tea = Item<ItemDraggable>("Tea", new Vector3(3f, 1.5f, 0f));
                coin = Item<ItemDraggable>("Coin", new Vector3(4.5f, 1.5f, 0f));
            });

            DragTo(jam, new Vector3(4.5f, -1.5f, 0f), 120);
            int jamPrice = Price();
            DragTo(tea, new Vector3(3f, -1.5f, 0f), 120);
            int both = Price();
            Assert.InRange(jamPrice, 50, 99);
            Assert.InRange(both - jamPrice, 50, 99);
            DragTo(jam, new Vector3(2f, 1f, 0f));
            Assert.InRange(Price(), both - jamPrice - 1, both - jamPrice + 1);
            DragTo(jam, new Vector3(4.5f, -1.5f, 0f), 120);
            Assert.InRange(Price(), both - 1, both + 1);

            Tap(till.transform.position);
            Engine.Run(40);
            DragTo(coin, till.transform.position);
            Assert.Equal(0, Price());
            Assert.False(coin.gameObject.activeSelf);
            Assert.Equal(0, Engine.ExceptionCount);
        }

        [Fact]
        public void ToyMachineTakesToyBallsOnlyAndARockFallsToTheFloor()
        {
            ToyMachineArea toy = null;
            ItemDraggable rock = null, ball = null;
            Load(() =>
            {
                toy = Add<ToyMachineArea>(Area("ToyMachine", new Vector3(3f, 0f, 0f), 2f));
                Engine.Set(toy, "acceptedItemFilterType", 0x02);
                Engine.Set(toy, "acceptedItemTypes", new List<ClassTypeReference> { new ClassTypeReference(typeof(ItemToyBall)) });
                Engine.Set(toy, "posionPoints", new[] { toy.transform });
                rock = Item<ItemDraggable>("Rock", new Vector3(-2f, 0f, 0f));
                ball = Item<ItemToyBall>("Ball", new Vector3(-3f, 0f, 0f));
                Engine.Set(ball, "ballAnimator", Add<SVGFrameAnimator>(ball.gameObject));
            });

            DragTo(rock, toy.transform.position, 120);
            Assert.Same(floor.transform, rock.transform.parent);
            DragTo(ball, toy.transform.position);
            Assert.Contains(ball, toy.PossessedObjects);
            Assert.Equal(0, Engine.ExceptionCount);
        }

        [Fact]
        public void ToiletOpensForAHoveringItemFlushesItAndClosesInFrontOfTheBowl()
        {
            StreetHouse1ToiletDoor door = null;
            SVGRenderer front = null, doorGraphic = null;
            ItemDraggable duck = null;
            Load(() =>
            {
                StreetHouse1Toilet toilet = Add<StreetHouse1Toilet>(Area("Toilet", new Vector3(3f, 0f, 0f), 3f));
                ActionAreaToilet bowl = Add<ActionAreaToilet>(Area("Bowl", new Vector3(3f, 0f, 0f), 1f));
                object order = Engine.Get(bowl, "ownAbsoluteSortingSettings");
                order.GetType().GetField("sortingOrder").SetValue(order, 10);
                Engine.Set(bowl, "ownAbsoluteSortingSettings", order);
                Own(toilet, Add<ActionAreaAttach>(Area("Near", new Vector3(3f, 0f, 0f), 3f)), Add<ActionAreaAttachSlot>(Area("Seat", new Vector3(3f, 2f, 0f), 0.5f)), bowl);
                Engine.Set(toilet, "doorMechanism", door = Door<StreetHouse1ToiletDoor>(toilet.gameObject, false));
                Engine.Set(door, "toiletBack", Svg(toilet.gameObject, "Back"));
                Engine.Set(door, "toiletFront", front = Svg(toilet.gameObject, "Front"));
                Engine.Set(door, "toiletDoor", doorGraphic = Svg(toilet.gameObject, "DoorGraphic"));
                front.sortingOrder = 5;
                Engine.Set(toilet, "particle", Particles(toilet.gameObject, "Splash"));
                Engine.Set(toilet, "toiletTapCollider", toilet.GetComponent<BoxCollider2D>());
                duck = Item<ItemDraggable>("Duck", new Vector3(-2f, 0f, 0f));
            });

            Vector2 from = ScreenOf(duck.transform.position), to = ScreenOf(new Vector3(3f, 0f, 0f));
            Engine.TouchDown(0, from);
            for (int i = 1; i <= 30; i++)
            {
                Engine.TouchMove(0, Vector2.Lerp(from, to, Mathf.Min(1f, i / 10f)) + new Vector2(i % 2, 0f));
                Engine.Step();
            }
            Assert.True(door.IsOpen);
            Engine.TouchUp(0, to);
            Assert.True(Engine.RunUntil(() => !duck.gameObject.activeSelf, 2f));
            Assert.True(manager.SoundPlayer.IsSoundPlaying("WaterSplash"));
            Assert.True(Engine.RunUntil(() => manager.SoundPlayer.IsSoundPlaying("Toilet"), 1f));
            Assert.True(Engine.RunUntil(() => !door.IsOpen, 2f));
            Assert.Equal(front.sortingOrder + 1, doorGraphic.sortingOrder);
            Assert.Equal(0, Engine.ExceptionCount);
        }

        [Fact]
        public void RadioPlaysOnATapAndIsStillOnWhenTheSceneComesBack()
        {
            Radio radio = null;
            Action build = () =>
            {
                radio = Add<Radio>(Area("Radio", new Vector3(2f, 1f, 0f), 1.5f));
                Engine.Set(radio, "staticDataID", "10100-40");
                Engine.Set(radio, "saveCustomData", true);
                Engine.Set(radio, "receiver", radio.gameObject.AddComponent<DPRaycastReceiver>());
                Effect(radio.gameObject, "Notes");
            };
            Load(build);
            Tap(radio.transform.position);
            Assert.Equal("Music_House1Radio", Engine.Get(StreetMusicPlayer.Instance, "currentTrack"));
            Assert.True(radio.GetComponentInChildren<ParticleSystem>().isPlaying);
            Engine.Pause(true);

            Load(build);
            Assert.True(radio.GetComponentInChildren<ParticleSystem>().isPlaying);
            Assert.Equal(0, Engine.ExceptionCount);
        }

        // ---- House1 started through TownLoader, with the machines on its floor ----

        private LocalSceneManager manager;
        private GameObject floor;
        private SaveableObjectStatic machines;
        private List<GameObject> helpers;
        private ActionAreaConveyorBelt belt;
        private CashRegisterArea till;
        private WeighingNumber display;

        /// <summary>
        /// The loose areas belong to a static "Machines" object and the other initializeables are
        /// its additional ones, so the scene tree wakes them as the game does.
        /// </summary>
        private void Load(Action build)
        {
            SaveDataManager.LoadData(true);
            ItemDraggablePoolManager.Instance.DestroyInstance();
            House1Scene.RegisterAssets();
            Engine.RegisterScene(House1Scene.Name, 40, scene =>
            {
                House1Scene.Build();
                manager = GameObject.Find("LocalSceneManager").GetComponent<LocalSceneManager>();
                floor = manager.transform.Find("Floor").gameObject;
                SoundPlayer sounds = manager.gameObject.AddComponent<SoundPlayer>();
                foreach (string name in new[] { "Toilet", "WaterSplash", "Trashcan", "Lamp", "WashingMachine" })
                {
                    sounds.AddSound(new SoundInfo { name = name, audioClips = new[] { new AudioClip { length = 1f } } });
                }
                Engine.Set(manager, "soundPlayer", sounds);
                helpers = new List<GameObject>();
                machines = null;
                machines = Add<SaveableObjectStatic>(Child("Machines", Vector3.zero));
                build();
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
        private T Add<T>(GameObject go) where T : Component
        {
            T component = go.AddComponent<T>();
            for (Type t = typeof(T); t != typeof(MonoBehaviour); t = t.BaseType)
            {
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    Type type = f.FieldType;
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
                            f.SetValue(component, Activator.CreateInstance(type));
                        }
                    }
                }
            }
            if (component is ActionArea && machines != null)
            {
                ((List<ActionArea>)Engine.Get(machines, "ownedAreas")).Add((ActionArea)(object)component);
            }
            else if (component is IInitializeable && !(component is SaveableObject) && !(component is SortedRendererController) && !helpers.Contains(go))
            {
                helpers.Add(go);
            }
            return component;
        }

        /// <summary>
        /// Hands the areas from the Machines object to their own owner.
        /// </summary>
        private void Own(SaveableObject owner, params ActionArea[] areas)
        {
            ((List<ActionArea>)Engine.Get(machines, "ownedAreas")).RemoveAll(a => Array.IndexOf(areas, a) >= 0);
            Engine.Set(owner, "ownedAreas", new List<ActionArea>(areas));
        }

        private GameObject Child(string name, Vector3 position)
        {
            GameObject go = Engine.CreateChild(floor, name, Vector3.zero);
            go.transform.position = position;
            return go;
        }

        private GameObject Area(string name, Vector3 position, float size)
        {
            GameObject go = Child(name, position);
            go.AddComponent<BoxCollider2D>().size = new Vector2(size, size);
            return go;
        }

        /// <summary>
        /// A belt from x 0 to 5 carrying items left to x 0, a till that scans them and a drawer on
        /// the left, opened and closed with a tap.
        /// </summary>
        private void Checkout()
        {
            GameObject drawer = new GameObject("Drawer");
            drawer.transform.position = new Vector3(-2.5f, 1f, 0f);
            till = Add<CashRegisterArea>(Area("Till", Vector3.zero, 2f));
            till.transform.SetParent(drawer.transform, false);
            Engine.Set(till, "cashOpenPoint", Engine.CreateChild(drawer, "Open", new Vector3(0f, 0.8f, 0f)).transform);
            display = Add<WeighingNumber>(new GameObject("Display"));
            Engine.Set(display, "digitRenderers", new[] { Svg(display.gameObject, "D0"), Svg(display.gameObject, "D1"), Svg(display.gameObject, "D2") });
            Engine.Set(display, "digitGraphics", Graphics(10));
            Engine.Set(till, "weighingNumber", display);
            Engine.Set(till, "soundPlayerHelper", Add<SoundPlayerHelper>(drawer));
            Engine.Set(till, "scanParticlePlayer", Particles(drawer, "Scan"));
            Engine.Set(till, "cloudParticlePlayer", Particles(drawer, "Cloud"));
            TapTo(till, "Toggle");
            TownCashRegister register = Add<TownCashRegister>(new GameObject("Register"));
            Engine.Set(register, "cashRegisterArea", till);

            belt = Add<ActionAreaConveyorBelt>(Area("Belt", new Vector3(2.5f, -1.5f, 0f), 1f));
            belt.GetComponent<BoxCollider2D>().size = new Vector2(5f, 1f);
            Engine.Set(belt, "moveTarget", Engine.CreateChild(belt.gameObject, "End", new Vector3(-2.5f, 0f, 0f)).transform);
            Engine.Set(belt, "closeIgnore", 0.1f);
            Engine.Set(belt, "svgLegacyAnimator", Animator(belt.gameObject, "Rollers"));
            Engine.Set(belt, "cashRegister", register);
        }

        /// <summary>
        /// The till's readout, in cents.
        /// </summary>
        private int Price()
        {
            int cents = 0;
            foreach (SVGRenderer digit in (SVGRenderer[])Engine.Get(display, "digitRenderers"))
            {
                cents = cents * 10 + Math.Max(0, Array.IndexOf((SVGAsset[])Engine.Get(display, "digitGraphics"), digit.vectorGraphics));
            }
            return cents;
        }

        /// <summary>
        /// A store far off screen of the items that a generator hands out.
        /// </summary>
        private ActionAreaAttach Pool(ItemDraggable item)
        {
            ActionAreaAttach pool = Add<ActionAreaAttach>(Area("Pool", new Vector3(0f, 30f, 0f), 1f));
            item.transform.SetParent(pool.transform, false);
            return pool;
        }

        /// <summary>
        /// Makes the object tappable as the scenes do: a receiver and an ObjectTapHelper whose
        /// tap-and-release event calls the method.
        /// </summary>
        private ObjectTapHelper TapTo(Component target, string method)
        {
            if (target.GetComponent<DPRaycastReceiver>() == null)
            {
                target.gameObject.AddComponent<DPRaycastReceiver>();
            }
            ObjectTapHelper helper = Add<ObjectTapHelper>(target.gameObject);
            Engine.AddPersistentListener(helper.TouchAndReleasePlay, target, method);
            return helper;
        }

        private T Item<T>(string name, Vector3 position) where T : ItemDraggable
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
            ItemDraggableVisualEffects fx = item is ItemConsumable ? Add<ItemFoodVisualEffects>(effects) : Add<ItemDraggableVisualEffects>(effects);
            foreach (string effect in new[] { "steamEffect", "drippingEffect", "sparkleEffect", "combineEffect" })
            {
                if (effect != "combineEffect" || fx is ItemFoodVisualEffects)
                {
                    Engine.Set(fx, effect, Effect(effects, effect == "combineEffect" ? "Combine" : effect));
                }
            }
            Engine.Set(item, "effectManager", fx);
            if (item is ItemConsumable)
            {
                Engine.Set(item, "visual", visual);
            }
            return item;
        }

        private T Door<T>(GameObject parent, bool open) where T : DoorMechanism
        {
            T door = Add<T>(Engine.CreateChild(parent, "Door", Vector3.zero));
            Engine.Set(door, "isOpen", open);
            Engine.Set(door, "animation", Animator(door.gameObject, "DoorAnimation"));
            return door;
        }

        private StreetSVGAnimator Animator(GameObject parent, string name)
        {
            StreetSVGAnimator animator = Add<StreetSVGAnimator>(Svg(parent, name).gameObject);
            animator.frames = Graphics(9);
            animator.playOnAwake = false;
            return animator;
        }

        private SVGRenderer Svg(GameObject parent, string name)
        {
            SVGRenderer svg = Add<SVGRenderer>(Engine.CreateChild(parent, name, Vector3.zero));
            svg.vectorGraphics = ScriptableObject.CreateInstance<SVGAsset>();
            return svg;
        }

        private static SVGAsset[] Graphics(int count)
        {
            SVGAsset[] graphics = new SVGAsset[count];
            for (int i = 0; i < count; i++)
            {
                graphics[i] = ScriptableObject.CreateInstance<SVGAsset>();
            }
            return graphics;
        }

        private EffectController Effect(GameObject parent, string name)
        {
            GameObject go = Engine.CreateChild(parent, name, Vector3.zero);
            go.AddComponent<ParticleSystem>();
            return Add<EffectController>(go);
        }

        private SimpleParticlePlayer Particles(GameObject parent, string name)
        {
            GameObject go = Engine.CreateChild(parent, name, Vector3.zero);
            go.AddComponent<ParticleSystem>();
            return Add<SimpleParticlePlayer>(go);
        }

        private static SVGRenderer Visual(ItemDraggable item)
        {
            return item.transform.Find("Visual").GetComponent<SVGRenderer>();
        }

        private static Vector2 ScreenOf(Vector3 world)
        {
            return Camera.main.WorldToScreenPoint(world);
        }

        private static void Tap(Vector3 world)
        {
            Vector2 at = ScreenOf(world);
            Engine.Tap(at.x, at.y);
        }

        private static void DragTo(ItemDraggable item, Vector3 world, int settleFrames = 60)
        {
            Vector2 from = ScreenOf(item.transform.position), to = ScreenOf(world);
            Engine.Drag(from.x, from.y, to.x, to.y);
            Engine.Run(settleFrames);
        }
    }
}
