/*
 * Tests the House1 blackboard and garden, built by hand into its floor and played with taps and
 * drags. The board is 12 x 5 world units mapped onto a 96 x 40 texture, 8 texels to a unit. The
 * board tests read the texture bound as _MainTex and compare texels with the original or with the
 * colours of the painted stamps. The garden tests follow PlantSlot state, the graphic shown, the
 * flower or vegetable handed out, and slot states across a save and a fresh start. The builders
 * fill the fields original, drawer and kinds, and the asserts read them.
 */
using System;
using System.Collections.Generic;
using System.Linq;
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
    /// Blackboard painting, the auto-painted puzzle and plants, played with
    /// touches in House1 with a blackboard or a garden added to its floor.
    /// </summary>
    public class DrawingPlantTests : TestScene
    {
        private const int House1 = 10100;
        /// <summary>
        /// The stamp textures are filled with single colours, so any painted piece can be
        /// recognised by sampling one texel.
        /// </summary>
        private static readonly Color32 BoardColor = new Color32(25, 76, 51, 255), Red = Rgb(255, 0, 0), White = Rgb(255, 255, 255),
            Gray = Rgb(128, 128, 128), Yellow = Rgb(255, 255, 0), Blue = Rgb(0, 0, 255), Green = Rgb(0, 255, 0), Magenta = Rgb(255, 0, 255), Cyan = Rgb(0, 255, 255);

        /// <summary>
        /// The texture the board starts from. Erasing and SameAsOriginal compare against it.
        /// </summary>
        private Texture2D original;
        private TextureDrawer drawer;
        /// <summary>
        /// The three plant graphics of the current run. Stage n is expected to show kinds[n - 1],
        /// capped at the last.
        /// </summary>
        private readonly List<SVGAsset> kinds = new List<SVGAsset>();

        [Fact]
        public void ACrayonDrawsWhereTheFingerGoesAndTheEraserBringsTheOriginalBack()
        {
            LoadHouse(BuildBlackboard);
            // World (1, 2) to (3, 2) maps to texels x 56 to 72 on row 32: x = (1 + 6) * 8 and y =
            // (2 + 2) * 8, since the board spans -6..6 and -2..3.
            Drag(new Vector3(1f, 2f), new Vector3(3f, 2f));
            // With no tool chosen, the board must equal the original apart from the guide stamped
            // around texel (48, 20).
            Assert.True(SameAsOriginalBut(48, 20), "no tool is chosen: the blocker takes the touch");

            // (-7.5, -1) is where Painter placed the red crayon.
            Tap(new Vector3(-7.5f, -1f));
            Drag(new Vector3(1f, 2f), new Vector3(3f, 2f));
            Assert.All(new[] { 56, 64, 72 }, x => Assert.Equal(Red, Shown().GetPixel32(x, 32)));
            // Texel (64, 20) is world (2, 0.5), off the stroke's row, so it keeps the board
            // colour.
            Assert.Equal(BoardColor, Shown().GetPixel32(64, 20));

            // Another crayon lowers the first and draws in its own colour.
            Tap(new Vector3(-7.5f, -2.5f));
            Engine.Run(5);
            // -1 is the red crayon's starting y.
            Assert.Equal(-1f, GameObject.Find("RedCrayon").transform.position.y, 3);
            Drag(new Vector3(1f, 2f), new Vector3(3f, 2f));
            Assert.Equal(Blue, Shown().GetPixel32(64, 32));

            // (-7.5, 0.5) is the eraser. After erasing, the whole texture must equal the original
            // texture.
            Tap(new Vector3(-7.5f, 0.5f));
            Drag(new Vector3(-1f, 1f), new Vector3(0f, 1f));
            Assert.True(SameAsOriginal(), "the eraser brings the original back");
            Assert.Equal(0, Engine.ExceptionCount);
        }

        [Fact]
        public void ANumberCardOnTheBoardErasesItThenPaintsAndRevealsASum()
        {
            LoadHouse(BuildBlackboard);
            MathPictureItem card = Card("NumberMath");
            int finished = 0;
            // The listener is tied to the card through a weak reference and counts the
            // finish-paint events.
            EventManager.instance.AddListener(EventDefineEnum.BlackBoardFinishPaint, new WeakDelegate(new WeakReference(card), () => finished++));
            // The gray guide is stamped at texel (48, 20), the paint point at world (0, 0.5).
            Assert.Equal(Gray, Shown().GetPixel32(48, 20));

            // Dropping the card on the board centre starts the automatic painting. The card's
            // collider stays off while painting lasts.
            Drag(card.transform.position, new Vector3(0f, 0.5f));
            Assert.False(card.GetComponent<Collider2D>().enabled);
            // Waits up to 8 for one finish event. The material's _Progress is then expected to be
            // at or below zero.
            Assert.True(Engine.RunUntil(() => finished == 1, 8f));
            Assert.True(Board().sharedMaterial.GetFloat("_Progress") <= 0f);
            // The guide is erased; the sum is number, operator, number, result along the row.
            Assert.Equal(BoardColor, Shown().GetPixel32(48, 20));
            // The sum row starts at world (-4, 1), which is texel (16, 24), and its pieces sit 20
            // texels (2.5 units) apart: number white, operator yellow, number white, result blue.
            Assert.Equal(new[] { White, Yellow, White, Blue }, new[] { 16, 36, 56, 76 }.Select(x => Shown().GetPixel32(x, 24)));
            Engine.Run(60);
            Assert.True(card.GetComponent<Collider2D>().enabled);
            // Sixty more steps re-enable the card, and the count still at one shows the event
            // fired only once.
            Assert.Equal(1, finished);
            Assert.Equal(0, Engine.ExceptionCount);
        }

        [Theory]
        [InlineData("WordMath")]
        [InlineData("ShapeMath")]
        public void OtherCardsPaintAWordWithABlankLetterOrAShape(string cardName)
        {
            LoadHouse(BuildBlackboard);
            MathPictureItem card = Card(cardName);
            Drag(card.transform.position, new Vector3(0f, 0.5f));
            Engine.Run(150);

            Color32[] pixels = Shown().GetPixels32();
            // Each stamp is 8 x 8 = 64 texels, so dividing a colour's texel count by 64 gives the
            // number of whole stamps of that colour.
            int Count(Color32 c) => pixels.Count(p => p.Equals(c)) / 64;
            if (cardName == "WordMath")
            {
                // C-A-T: the first letter, then one of the others left blank.
                Assert.Equal(2, Count(Magenta));
                Assert.Equal(1, Count(Cyan));
            }
            else
            {
                Assert.Equal(1, Count(Green));
                // The shape card stamps its single green shape on the paint point, texel (48, 20).
                Assert.Equal(Green, Shown().GetPixel32(48, 20));
            }
        }

        [Fact]
        public void ACardDroppedOffTheBoardFliesHomeAndPaintsNothing()
        {
            LoadHouse(BuildBlackboard);
            MathPictureItem card = Card("NumberMath");
            Vector3 home = card.transform.position;
            // World (7.5, -4) lies below the board's y range of -2 to 3, so the drop misses the
            // blackboard area.
            Drag(home, new Vector3(7.5f, -4f));
            Engine.Run(60);
            Assert.Equal(home, card.transform.position);
            Assert.True(card.GetComponent<Collider2D>().enabled);
            // The card returns exactly to its start and enables its collider, and only the guide
            // differs from the original.
            Assert.True(SameAsOriginalBut(48, 20));
        }

        [Theory]
        [InlineData(DrawingType.Stamp)]
        [InlineData(DrawingType.CutOut)]
        [InlineData(DrawingType.Rainbow)]
        public void EachPaintModeChangesTheStrokeItsOwnWay(DrawingType mode)
        {
            LoadHouse(BuildBlackboard);
            Tap(new Vector3(-7.5f, -1f));
            // The red crayon is chosen first, then the drawer's mode is changed directly before
            // the stroke.
            drawer.DrawingType = mode;
            Drag(new Vector3(1f, 2f), new Vector3(3f, 2f));

            // Samples the stroke's start (texel 56) and end (texel 72) on row 32.
            Color32 start = Shown().GetPixel32(56, 32), end = Shown().GetPixel32(72, 32);
            byte[] rgb = { end.r, end.g, end.b };
            if (mode == DrawingType.Rainbow)
            {
                // Rainbow: the end texel's lowest channel must be 0 and its highest 255.
                Assert.Equal(new[] { 0, 255 }, new[] { rgb.Min(), rgb.Max() }.Select(b => (int)b));
            }
            else
            {
                // The cut colour is the board colour with zero alpha. Stamp: red at the start and
                // the board colour at the end. CutOut: the cut colour at both points.
                Color32 cut = new Color32(25, 76, 51, 0);
                Assert.Equal(mode == DrawingType.CutOut ? cut : Red, start);
                Assert.Equal(mode == DrawingType.Stamp ? BoardColor : cut, end);
            }
        }

        [Fact]
        public void ADroppedSeedGrowsUnderTheLightStageByStageAndGivesAFlower()
        {
            // One flower and one vegetable can be picked, and both slots accept only the seed bag.
            LoadHouse(floor => BuildGarden(floor, 1));
            PlantSlot slot = Slot(0);
            Transform seeds = GameObject.Find("FlowerSeeds").transform;

            // Dragging the bag onto slot 0 first shows a PlantSeed under the bag. Within 2 the
            // slot becomes Seeded with a flower seed and the seed object is gone.
            Drag(seeds.position, slot.transform.position);
            Assert.NotNull(seeds.GetComponentInChildren<PlantSeed>());
            Assert.True(Engine.RunUntil(() => slot.CurrentPlantState == PlantSlotStateEnum.Seeded && slot.CurrentSeedType == PlantSeedTypeEnum.FlowerSeed, 2f));
            Assert.Null(seeds.GetComponentInChildren<PlantSeed>());
            // Without the lamp, 120 more steps leave the plant Seeded.
            Engine.Run(120);
            Assert.Equal(PlantSlotStateEnum.Seeded, slot.CurrentPlantState);

            UnityEngine.Object.FindObjectOfType<PlantLight>().SwitchLightState();
            // With the light on and growInterval 1, each Run(61) is expected to advance one stage.
            // Stage01 + stage relies on the stages being consecutive enum values, and stage n
            // shows kinds[n].
            for (int stage = 0; stage < 3; stage++)
            {
                Engine.Run(61);
                Assert.Equal(PlantSlotStateEnum.Stage01 + stage, slot.CurrentPlantState);
                Assert.Same(kinds[stage], PlantShown(slot).vectorGraphics);
            }
            // Here growth stops at Stage03 even after 120 more steps.
            Engine.Run(120);
            Assert.Equal(PlantSlotStateEnum.Stage03, slot.CurrentPlantState);

            PlantTypeEnum grown = slot.CurrentPlantType;
            Tap(slot.transform.position);
            ItemFlower flower = UnityEngine.Object.FindObjectsOfType<ItemFlower>().Single();
            // Flower graphics are named after FlowerTypeEnum names, so the plant type cast to
            // FlowerTypeEnum must name the graphic shown.
            Assert.Equal(((FlowerTypeEnum)grown).ToString(), flower.GetComponent<SVGRenderer>().vectorGraphics.name);
            Assert.Equal(PlantSlotStateEnum.Empty, slot.CurrentPlantState);
            // Picking empties the slot and removes its PlantGrowLogic. Sixty steps later the
            // flower lies on the Floor.
            Assert.Empty(slot.GetComponentsInChildren<PlantGrowLogic>());
            Engine.Run(60);
            Assert.Equal("Floor", flower.transform.parent.name);

            // The only flower is given: the bag sows no more flower seeds.
            Drag(seeds.position, Slot(1).transform.position);
            Engine.Run(90);
            Assert.Equal(PlantSlotStateEnum.Empty, Slot(1).CurrentPlantState);
            Assert.Equal(0, Engine.ExceptionCount);
        }

        [Fact]
        public void AGrownVegetablePlantGivesTheVegetableOfItsKind()
        {
            LoadHouse(floor => BuildGarden(floor, 1));
            // A Stage02 plant gives nothing when tapped and stays at Stage02.
            Slot(0).SetSlotState(PlantSlotStateEnum.Stage02, PlantSeedTypeEnum.VeggieSeed, PlantTypeEnum.Plant04);
            Tap(Slot(0).transform.position);
            Assert.Equal(PlantSlotStateEnum.Stage02, Slot(0).CurrentPlantState);

            Slot(0).SetSlotState(PlantSlotStateEnum.Stage03, PlantSeedTypeEnum.VeggieSeed, PlantTypeEnum.Plant04);
            Tap(Slot(0).transform.position);
            // A Stage03 vegetable plant of kind Plant04 activates the pooled "Veggie" as a potato.
            Assert.Equal(FoodItemTypes.Potato, GameObject.Find("Veggie").GetComponent<ItemConsumable>().FoodType);
        }

        [Fact]
        public void SlotStatesAreSavedAndComeBackInTheNextRun()
        {
            LoadHouse(floor => BuildGarden(floor, 2));
            Slot(0).SetSlotState(PlantSlotStateEnum.Stage02, PlantSeedTypeEnum.VeggieSeed, PlantTypeEnum.Plant03);
            Slot(1).SetSlotState(PlantSlotStateEnum.Stage04, PlantSeedTypeEnum.FlowerSeed, PlantTypeEnum.Plant02);
            // The second half expects the states set above to come back after Quit, which must
            // therefore have written them under DataPath.
            Application.Quit();

            // Reset clears the engine. The data path is pointed at the same DataPath so the next
            // load reads the same save. The scenes are registered again, and kinds is emptied
            // because each BuildGarden call appends three new graphics, which would otherwise push
            // the new ones past index 2.
            Engine.Reset();
            Engine.PersistentDataPath = DataPath;
            HostScenes.Register();
            kinds.Clear();
            LoadHouse(floor => BuildGarden(floor, 2));

            Assert.Equal((PlantSlotStateEnum.Stage02, PlantSeedTypeEnum.VeggieSeed, PlantTypeEnum.Plant03), (Slot(0).CurrentPlantState, Slot(0).CurrentSeedType, Slot(0).CurrentPlantType));
            // Stage02 shows the second graphic. Stage04 is past the three graphics and keeps the
            // last one.
            Assert.Same(kinds[1], PlantShown(Slot(0)).vectorGraphics);
            // Past the last graphic the plant keeps it and can be picked.
            Assert.Same(kinds[2], PlantShown(Slot(1)).vectorGraphics);
            Tap(Slot(1).transform.position);
            Assert.Equal(PlantSlotStateEnum.Empty, Slot(1).CurrentPlantState);
            Assert.Equal(0, Engine.ExceptionCount);
        }

        /// <summary>
        /// Starts House1 as a new run does (the save read again, the pool empty), with objects added.
        /// </summary>
        private void LoadHouse(Action<GameObject> build)
        {
            // The save is read again and the item pool is destroyed, so the load starts like a
            // fresh run.
            SaveDataManager.LoadData(true);
            ItemDraggablePoolManager.Instance.DestroyInstance();
            House1Scene.RegisterAssets();
            // build gets the Floor under the single root object named LocalSceneManager. Single
            // throws if there is not exactly one such root.
            Engine.RegisterScene(House1Scene.Name, 40, scene =>
            {
                House1Scene.Build();
                build(scene.GetRootGameObjects().Single(r => r.name == "LocalSceneManager").transform.Find("Floor").gameObject);
            });
            TownLoader.LoadSceneWithId(House1);
            Assert.True(Engine.RunUntil(() => !TownLoader.IsLoading(), 5f));
            Engine.Run(5);
        }

        /// <summary>
        /// A 12 x 5 board (96 x 40 texels, 8 a unit, from -6, -2) with a red and a blue crayon and an
        /// eraser on its left, the puzzle painter, and the three cards on its right.
        /// </summary>
        private void BuildBlackboard(GameObject floor)
        {
            // The original is 96 x 40 in the board colour, matching the 12 x 5 scale at 8 texels a
            // unit.
            original = Tex(96, 40, BoardColor);
            GameObject board = new GameObject("Board");
            board.transform.position = new Vector3(0f, 0.5f, 0f);
            board.transform.localScale = new Vector3(12f, 5f, 1f);
            board.AddComponent<MeshCollider>();
            board.AddComponent<MeshRenderer>().sharedMaterial = new Material(Shader.Find("Blackboard"));
            drawer = board.AddComponent<TextureDrawer>();
            Engine.Set(drawer, "initTexture", original);
            Engine.Set(drawer, "stampTexture", Tex(8, 8, White));
            // A 2D collider covering the board, with a CameraDragBlocker, serves as the board's
            // raycast receiver.
            GameObject touch = Point("BoardTouch", 0f, 0.5f).gameObject;
            touch.AddComponent<BoxCollider2D>().size = new Vector2(12f, 5f);
            touch.AddComponent<CameraDragBlocker>();
            // A 3D box over the board, moved one unit along negative z, that the manager gets as
            // its drawerBlocker.
            GameObject blocker = Point("DrawerBlocker", 0f, 0.5f).gameObject;
            blocker.transform.position += Vector3.back;
            blocker.AddComponent<BoxCollider>().size = new Vector3(12f, 5f, 0.1f);

            BlackboardManager manager = Static<BlackboardManager>(floor, "Blackboard", "10100-20");
            Engine.Set(manager, "txtDrawer", drawer);
            Engine.Set(manager, "drawerBlocker", blocker.GetComponent<BoxCollider>());
            Engine.Set(manager, "mRaycastReceiver", touch.AddComponent<DPRaycastReceiver>());
            Engine.Set(manager, "effectTrans", new GameObject("ChalkEffect").transform);
            Engine.Set(manager, "crayonEffect", Point("CrayonEffect", 0f, 0f).gameObject.AddComponent<EffectController>());
            Engine.Set(manager, "eraserEffect", Point("EraserEffect", 0f, 0f).gameObject.AddComponent<EffectController>());
            Painter("RedCrayon", -1f, Color.red, BlackboardItemTypeEnum.Crayon01);
            Painter("BlueCrayon", -2.5f, Color.blue, BlackboardItemTypeEnum.Crayon02);
            Painter("Eraser", 0.5f, Color.clear, BlackboardItemTypeEnum.Eraser);

            AutoPaintPicture painter = Static<AutoPaintPicture>(floor, "AutoPaint", "10100-21");
            Engine.Set(painter, "textureDrawer", drawer);
            Engine.Set(painter, "paintPoint", Point("PaintPoint", 0f, 0.5f));
            Engine.Set(painter, "eraserStartTrans", Point("EraserPoint", -3f, 2.5f));
            // The eraser clip is 0.6 long and calls UseBigEraser at its end. EraserAnimationEvent
            // is given the painter so it can forward that call.
            Engine.Set(painter, "anima", Clip(painter.gameObject, "BlackboardEraser", "UseBigEraser"));
            Engine.Set(painter.gameObject.AddComponent<EraserAnimationEvent>(), "mAutoPaintPicture", painter);
            Engine.Set(painter, "mathPictureEffectAnimation", Clip(new GameObject("MathEffect"), "MathPictureEffect", null));
            Engine.Set(painter, "guideTex", Tex(8, 8, Gray));
            Engine.Set(painter, "smallEraser", Tex(8, 8, White));
            Engine.Set(painter, "color", (Color)BoardColor);
            // Every list holds one single-colour 8 x 8 stamp, so each painted piece can be told
            // apart by colour.
            Engine.Set(painter, "resultArray", new[] { Tex(8, 8, Blue) });
            Engine.Set(painter, "numberList", new List<Texture2D> { Tex(8, 8, White) });
            Engine.Set(painter, "operatorList", new List<Texture2D> { Tex(8, 8, Yellow) });
            Engine.Set(painter, "blankLetter", Tex(8, 8, Cyan));
            Engine.Set(painter, "otherShapeArray", new[] { Tex(8, 8, Green) });
            Engine.Set(painter, "numberMathPaintPoint", new[] { Point("SumRow", -4f, 1f) });
            Engine.Set(painter, "wordMathPaintPoint", new[] { Point("FirstLetter", -4f, -1f), Point("Word", 1f, -1f) });
            // The word CAT has three magenta letter stamps. The blank letter is cyan.
            painter.letterList = new[] { new AutoPaintPicture.LetterData { word = "CAT", letterList = Enumerable.Repeat(Tex(8, 8, Magenta), 3).ToList() } };

            // An attach area over the whole board that accepts no items, since its accepted list
            // is empty.
            Area<ActionAreaAttach>(Point("BlackboardArea", 0f, 0.5f).gameObject, new Vector2(12f, 5f));
            string[] cards = { "NumberMath", "WordMath", "ShapeMath" };
            for (int i = 0; i < cards.Length; i++)
            {
                // The cards sit at x 7.5 and y 2.5, 1.3 and 0.1. Each card's type is its index
                // cast to PictureItemTypeEnum.
                GameObject card = Point(cards[i], 7.5f, 2.5f - 1.2f * i).gameObject;
                card.AddComponent<BoxCollider2D>();
                card.AddComponent<DPRaycastReceiver>();
                MathPictureItem item = card.AddComponent<MathPictureItem>();
                Engine.Set(item, "pictureItemType", (PictureItemTypeEnum)i);
                Engine.Set(item, "mDPDrag2D", card.AddComponent<DPDrag2D>());
                Engine.Set(item, "dragParent", new GameObject("DragParent").transform);
                Engine.Set(item, "targetTransform", board.transform);
            }
        }

        private void Painter(string name, float y, Color color, BlackboardItemTypeEnum type)
        {
            // The tools stand in a column at x -7.5, so tapping that x at a tool's y picks it.
            GameObject tool = Point(name, -7.5f, y).gameObject;
            tool.AddComponent<BoxCollider2D>();
            PainterItem painter = tool.AddComponent<PainterItem>();
            Engine.Set(painter, "stamp", Tex(8, 8, White));
            Engine.Set(painter, "color", color);
            Engine.Set(painter, "itemType", type);
            Engine.Set(painter, "receiver", tool.AddComponent<DPRaycastReceiver>());
            Engine.Set(painter, "soundName", "Chalk");
        }

        /// <summary>
        /// A garden with two flower slots at (-2.5, 1) and (-1, 1), a bag of flower seeds, a lamp,
        /// a plant for each kind (three graphics each) and the given number of flowers and
        /// vegetables to pick.
        /// </summary>
        private void BuildGarden(GameObject floor, int items)
        {
            // The garden saves custom data, which the save test relies on. Its plant pool starts
            // inactive.
            PlantGrowManage garden = Static<PlantGrowManage>(floor, "Garden", "10100-22");
            Engine.Set(garden, "saveCustomData", true);
            GameObject plantPool = Engine.CreateChild(garden.gameObject, "PlantPool", Vector3.zero);
            plantPool.SetActive(false);
            Engine.Set(garden, "poolTrans", plantPool.transform);
            Engine.Set(garden, "plantSeedParentTrans", Engine.CreateChild(garden.gameObject, "SeedPool", new Vector3(0f, -20f, 0f)).transform);
            kinds.AddRange(new[] { Svg("Sprout"), Svg("Bud"), Svg("Bloom") });
            List<PlantGrowLogic> plants = new List<PlantGrowLogic>();
            // One prefab for every seed and plant kind pair, named by joining the two. All of them
            // share the same three graphics in kinds.
            foreach (PlantSeedTypeEnum seed in Enum.GetValues(typeof(PlantSeedTypeEnum)))
            {
                foreach (PlantTypeEnum kind in Enum.GetValues(typeof(PlantTypeEnum)))
                {
                    PlantGrowLogic plant = Engine.CreatePrefab(seed + "" + kind).AddComponent<PlantGrowLogic>();
                    Engine.Set(plant, "plantSVG", plant.gameObject.AddComponent<SVGRenderer>());
                    Engine.Set(plant, "plantKinds", kinds.ToArray());
                    Engine.Set(plant, "plantSeedType", seed);
                    Engine.Set(plant, "seedType", kind);
                    Engine.Set(plant, "growEffect", plant.gameObject.AddComponent<EffectController>());
                    plants.Add(plant);
                }
            }
            Engine.Set(garden, "plantPrefabArray", plants.ToArray());
            PlantSeed seedPrefab = Engine.CreatePrefab("Seed").AddComponent<PlantSeed>();
            Engine.Set(seedPrefab, "currentSVGRender", seedPrefab.gameObject.AddComponent<SVGRenderer>());
            Engine.Set(seedPrefab, "seedSVGAsset", new[] { Svg("FlowerSeed"), Svg("VeggieSeed") });
            Engine.Set(garden, "plantSeed", seedPrefab);

            GameObject flowers = Engine.CreateChild(garden.gameObject, "FlowerItemPool", Vector3.zero);
            GameObject veggies = Engine.CreateChild(garden.gameObject, "VeggieItemPool", Vector3.zero);
            // items sets how many flowers and vegetables exist. They start inactive and are only
            // shown when a plant is picked.
            for (int i = 0; i < items; i++)
            {
                ItemFlower flower = Item<ItemFlower>(flowers, "Flower", 0);
                Engine.Set(flower, "flowerSVG", flower.gameObject.AddComponent<SVGRenderer>());
                Engine.Set(flower, "flowerGraphics", Enum.GetNames(typeof(FlowerTypeEnum)).Select(Svg).ToArray());
                flower.gameObject.SetActive(false);
                ItemConsumable veggie = Item<ItemConsumable>(veggies, "Veggie", 0);
                Engine.Set(veggie, "visual", Engine.CreateChild(veggie.gameObject, "Visual", Vector3.zero).AddComponent<SVGRenderer>());
                veggie.gameObject.SetActive(false);
            }
            // The seed bag has item id 1 and sits at (-6.5, 2.5). It is an extra object the garden
            // initialises.
            ItemDraggable bag = Item<ItemDraggable>(garden.gameObject, "FlowerSeeds", 1);
            bag.transform.position = new Vector3(-6.5f, 2.5f, 0f);
            Engine.Set(garden, "ownedAdditionalInitializeables", new List<GameObject> { bag.gameObject });

            PlantSlot[] slots = new PlantSlot[2];
            for (int i = 0; i < slots.Length; i++)
            {
                // Slots at x -2.5 and -1, each with a 1.5 x 1.2 collider that accepts only the
                // bag, and a growInterval of 1.
                GameObject slotObject = Engine.CreateChild(garden.gameObject, "Slot" + i, new Vector3(-2.5f + 1.5f * i, 1f, 0f));
                slots[i] = Area<PlantSlot>(slotObject, new Vector2(1.5f, 1.2f), bag);
                Engine.Set(slots[i], "growManage", garden);
                Engine.Set(slots[i], "plantPoint", Engine.CreateChild(slotObject, "PlantPoint", Vector3.zero).transform);
                Engine.Set(slots[i], "receiver", slotObject.AddComponent<DPRaycastReceiver>());
                Engine.Set(slots[i], "growInterval", 1f);
            }
            Engine.Set(garden, "plantSlotArray", slots);
            Engine.Set(garden, "ownedAreas", new List<ActionArea>(slots));
            // The lamp is found later by type, with FindObjectOfType, and switched on.
            new GameObject("Lamp").AddComponent<PlantLight>();
        }

        /// <summary>
        /// An area that takes only the given items.
        /// </summary>
        private static T Area<T>(GameObject go, Vector2 size, params ItemDraggable[] accepted) where T : ActionArea
        {
            T area = go.AddComponent<T>();
            BoxCollider2D box = go.AddComponent<BoxCollider2D>();
            box.size = size;
            Engine.Set(area, "areaCollider", box);
            // The accepted items are a copy of the params array, and the exclude list is empty.
            Engine.Set(area, "acceptedItemFilterType", 0x04);
            Engine.Set(area, "acceptedItems", accepted.ToList());
            Engine.Set(area, "excludeItems", new List<ItemDraggable>());
            return area;
        }

        private static T Static<T>(GameObject floor, string name, string id) where T : SaveableObjectStatic
        {
            // The object is created under the floor, given the negative of the floor's
            // localPosition as its position, and carries the given static data id.
            T saveable = Engine.CreateChild(floor, name, -floor.transform.localPosition).AddComponent<T>();
            Engine.Set(saveable, "staticDataID", id);
            return saveable;
        }

        private static T Item<T>(GameObject parent, string name, int itemId) where T : ItemDraggable
        {
            GameObject go = Engine.CreateChild(parent, name, Vector3.zero);
            T item = go.AddComponent<T>();
            go.AddComponent<DPDrag2D>();
            go.AddComponent<BoxCollider2D>();
            go.AddComponent<DPRaycastReceiver>();
            SortedRendererController sorting = go.AddComponent<SortedRendererController>();
            // The sorting controller drives one SpriteRenderer, which the item is given as its
            // sortedRendererController.
            Engine.Set(sorting, "renderers", new List<Renderer> { go.AddComponent<SpriteRenderer>() });
            Engine.Set(item, "sortedRendererController", sorting);
            Engine.Set(item, "itemId", itemId);
            return item;
        }

        private static Animation Clip(GameObject target, string name, string eventName)
        {
            // The clip lasts 0.6 and, only when an event name is given, calls it at 0.6, the very
            // end of the clip.
            AnimationClip clip = new AnimationClip { length = 0.6f };
            if (eventName != null)
            {
                clip.AddEvent(new AnimationEvent { time = 0.6f, functionName = eventName });
            }
            Animation animation = target.AddComponent<Animation>();
            animation.AddClip(clip, name);
            return animation;
        }

        private static Transform Point(string name, float x, float y)
        {
            GameObject point = new GameObject(name);
            point.transform.position = new Vector3(x, y, 0f);
            return point.transform;
        }

        private static Color32 Rgb(byte r, byte g, byte b)
        {
            return new Color32(r, g, b, 255);
        }

        private static Texture2D Tex(int width, int height, Color32 color)
        {
            Texture2D texture = new Texture2D(width, height);
            // Fills every one of the width x height texels with the one colour.
            texture.SetPixels32(Enumerable.Repeat(color, width * height).ToArray());
            return texture;
        }

        private static SVGAsset Svg(string name)
        {
            SVGAsset asset = ScriptableObject.CreateInstance<SVGAsset>();
            asset.name = name;
            return asset;
        }

        private static MathPictureItem Card(string name)
        {
            return GameObject.Find(name).GetComponent<MathPictureItem>();
        }

        private static PlantSlot Slot(int index)
        {
            return GameObject.Find("Slot" + index).GetComponent<PlantSlot>();
        }

        private static SVGRenderer PlantShown(PlantSlot slot)
        {
            return slot.GetComponentInChildren<PlantGrowLogic>().GetComponent<SVGRenderer>();
        }

        private static Renderer Board()
        {
            return GameObject.Find("Board").GetComponent<Renderer>();
        }

        private static Texture2D Shown()
        {
            return (Texture2D)Board().sharedMaterial.GetTexture("_MainTex");
        }

        private bool SameAsOriginal()
        {
            return Shown().GetPixels32().SequenceEqual(original.GetPixels32());
        }

        /// <summary>
        /// The board as it started: the original with the guide picture stamped at texel (x, y).
        /// </summary>
        private bool SameAsOriginalBut(int x, int y)
        {
            Color32[] shown = Shown().GetPixels32();
            // Texel index i is (i % 96, i / 96) on the 96-wide board: i = 1968 is (48, 20). Texels
            // within 4 of (x, y) on both axes, a 9 x 9 window, are skipped; every other texel must
            // equal the original.
            return Enumerable.Range(0, shown.Length).All(i => Math.Abs(i % 96 - x) <= 4 && Math.Abs(i / 96 - y) <= 4 || shown[i].Equals(original.GetPixel32(i % 96, i / 96)));
        }

        private static Vector2 ScreenOf(Vector3 world)
        {
            return Camera.main.WorldToScreenPoint(world);
        }

        private static void Tap(Vector3 world)
        {
            // Converts the world point to a screen point, taps there and runs two steps so the tap
            // is handled before the next assert.
            Vector2 at = ScreenOf(world);
            Engine.Tap(at.x, at.y);
            Engine.Run(2);
        }

        private static void Drag(Vector3 from, Vector3 to)
        {
            Vector2 a = ScreenOf(from), b = ScreenOf(to);
            Engine.Drag(a.x, a.y, b.x, b.y);
            Engine.Run(2);
        }
    }
}
