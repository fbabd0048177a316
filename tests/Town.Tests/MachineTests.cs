/*
 * Tests House1 machines by building each one in Load's build delegate and then playing touches
 * against it: drags, taps and raw touch sequences stepped frame by frame. Each test checks the
 * machine's visible outcome, such as possession, active objects, sounds, graphics, positions or
 * the price display. Every test except the backward animation test ends by asserting that
 * Engine.ExceptionCount is zero. Waits use Engine.RunUntil with a limit in seconds, or Engine.Run
 * with a frame count.
 */
using System;
using System.Collections.Generic;
using DRATEREX.Town.Street;
using SVGImporter;
using TypeReferences;
using UnityEngine;
using UnityEngine.StandIn;
using Xunit;
using ZenvoRix;

namespace Town.Tests
{
    /// <summary>
    /// Cooking and machines, dispensers and checkout, disposal and tap props,
    /// played with touches on machines built onto the floor of House1.
    /// </summary>
    public class MachineTests : MachineScene
    {
        [Fact]
        public void OvenClosesOnFoodThenBakesItBrownWithSteam()
        {
            StreetHouse1Oven oven = null;
            DoorMechanism door = null;
            ItemConsumable bun = null;
            Load(() =>
            {
                oven = Add<StreetHouse1Oven>(Area("Oven", new Vector3(4f, 0f, 0f), 3f));
                // The door starts open, and the oven is expected to close it once it holds food.
                Engine.Set(oven, "door", door = Door<DoorMechanism>(oven.gameObject, true));
                // The knob's view is its own transform.
                StreetHouse1OvenButton knob = Add<StreetHouse1OvenButton>(Engine.CreateChild(oven.gameObject, "Knob", Vector3.zero));
                Engine.Set(knob, "buttonView", knob.transform);
                Engine.Set(oven, "button", knob);
                GameObject lit = Engine.CreateChild(oven.gameObject, "OvenOn", Vector3.zero);
                // OvenOn starts inactive and must become active while the oven bakes.
                lit.SetActive(false);
                Engine.Set(oven, "ovenOnSVG", lit);
                bun = Item<ItemConsumable>("Bun", new Vector3(-3f, 0f, 0f));
            });

            // Dropping the bun on the oven's centre puts it in the oven's possessed objects and
            // shuts the door.
            DragTo(bun, oven.transform.position);
            Assert.Contains(bun, oven.PossessedObjects);
            Assert.False(door.IsOpen);
            Assert.True(Engine.RunUntil(() => bun.EffectManager.IsCooking, 3f));
            Assert.True(oven.transform.Find("OvenOn").gameObject.activeSelf);
            Assert.True(bun.EffectManager.IsSteaming);
            // After 300 more frames, the blue channel of the bun's visual is part way down,
            // between 0.4 and 0.9.
            Engine.Run(5 * 60);
            Assert.InRange(Visual(bun).color.b, 0.4f, 0.9f);
            // After 360 further frames, the blue channel has settled at 0.25.
            Engine.Run(6 * 60);
            Assert.Equal(0.25f, Visual(bun).color.b, 2);
            Assert.Equal(0, Engine.ExceptionCount);
        }

        [Fact]
        public void TappedGeneratorGivesAnItemThatTheBeltCarriesToTheTill()
        {
            ItemTapGenerator basket = null;
            Load(() =>
            {
                // The basket area spans x -1.25 to 0.25 and y 1.25 to 2.75. Its receiver lets
                // touches reach it.
                basket = Add<ItemTapGenerator>(Area("Basket", new Vector3(-0.5f, 2f, 0f), 1.5f));
                basket.gameObject.AddComponent<DPRaycastReceiver>();
                // The basket hands out items from a pool holding one Milk item, kept at y 30, away
                // from the play area.
                Engine.Set(basket, "itemPool", Pool(Item<ItemDraggable>("Milk", Vector3.zero)));
                Checkout();
            });

            // The target (4, -1.5) is on the belt, which covers x 0 to 5 at y -1.5.
            Vector2 from = ScreenOf(basket.transform.position), to = ScreenOf(new Vector3(4f, -1.5f, 0f));
            Engine.TouchDown(0, from);
            // One step after the touch lands on the basket, an item named Milk is already being
            // dragged.
            Engine.Step();
            ItemDraggable milk = GameObject.Find("Milk").GetComponent<ItemDraggable>();
            Assert.True((bool)Engine.Get(milk.Drag, "isDragging"));
            // Ten moves, each followed by a step, carry the touch in a straight line to the belt.
            for (int i = 1; i <= 10; i++)
            {
                Engine.TouchMove(0, Vector2.Lerp(from, to, i / 10f));
                Engine.Step();
            }
            Engine.TouchUp(0, to);
            Engine.Step();
            Assert.Contains(milk, belt.PossessedObjects);
            // Within 3 seconds a price shows. The milk then sits at x 0, the belt's End point, and
            // the price is between 50 and 99.
            Assert.True(Engine.RunUntil(() => Price() > 0, 3f));
            Assert.Equal(0f, milk.transform.position.x, 2);
            Assert.InRange(Price(), 50, 99);
            Assert.Equal(0, Engine.ExceptionCount);
        }

        [Fact]
        public void TrashBinSwallowsADroppedItemWithAJumpAndAShrink()
        {
            StreetHouse1TrashBinArea bin = null;
            StreetSVGAnimator lid = null;
            ItemDraggable paper = null;
            Load(() =>
            {
                // The bin area is 2 wide and centred at (4, 0), so a drop at (4, 0.5) falls inside
                // it.
                bin = Add<StreetHouse1TrashBinArea>(Area("Bin", new Vector3(4f, 0f, 0f), 2f));
                Engine.Set(bin, "animation", lid = Animator(bin.gameObject, "Lid"));
                paper = Item<ItemDraggable>("Paper", new Vector3(-3f, 0f, 0f));
            });

            int wobbles = 0;
            // Counts completions of the lid animation.
            lid.OnComplete.AddListener(a => wobbles++);
            DragTo(paper, new Vector3(4f, 0.5f, 0f));
            // Within 3 seconds the paper is deactivated. It must also be shrunk to scale 0.3, not
            // held by the bin, and listed in the manager's orphan items.
            Assert.True(Engine.RunUntil(() => !paper.gameObject.activeSelf, 3f));
            Assert.True(manager.SoundPlayer.IsSoundPlaying("Trashcan"));
            Assert.Equal(0.3f, paper.transform.localScale.x, 2);
            Assert.Empty(bin.PossessedObjects);
            Assert.Contains(paper, (List<ItemDraggable>)Engine.Get(manager, "orphanItems"));
            // After 60 more frames, the lid animation has completed exactly once.
            Engine.Run(60);
            Assert.Equal(1, wobbles);
            Assert.Equal(0, Engine.ExceptionCount);
        }

        [Fact]
        public void AnAnimationRestartedBackwardRunsFromItsLastFrameToItsFirst()
        {
            StreetSVGAnimator door = null;
            Load(() => door = Animator(Area("Safe", new Vector3(4f, 0f, 0f), 2f), "Door"));
            SVGRenderer visual = door.GetComponent<SVGRenderer>();
            int completed = 0;
            door.OnComplete.AddListener(a => completed++);

            // With direction false, Restart starts at the end: one step later frames[8], the last
            // of the nine, is shown.
            door.direction = false;
            door.Restart();
            Engine.Step();
            Assert.Same(door.frames[8], visual.vectorGraphics);
            // The run completes once within a second and ends on frames[0].
            Assert.True(Engine.RunUntil(() => completed == 1, 1f));
            Assert.Same(door.frames[0], visual.vectorGraphics);
        }

        [Fact]
        public void TappedLampPullsItsCordAndFadesTheRoomDarkThenLight()
        {
            StreetHouse1LivingRoomLamp lamp = null;
            SVGRenderer darkness = null;
            Load(() =>
            {
                lamp = Add<StreetHouse1LivingRoomLamp>(Area("Lamp", new Vector3(2f, 2f, 0f), 2f));
                // The lamp starts on. The rope's open position is the lamp itself, and its closed
                // position is 0.5 below.
                Engine.Set(lamp, "isOpen", true);
                Engine.Set(lamp, "lampRope", Engine.CreateChild(lamp.gameObject, "Rope", Vector3.zero).transform);
                Engine.Set(lamp, "topLight", Engine.CreateChild(lamp.gameObject, "Glow", Vector3.zero));
                Engine.Set(lamp, "ropeOpenPosition", lamp.transform);
                Engine.Set(lamp, "ropeClosePosition", Engine.CreateChild(lamp.gameObject, "RopeDown", new Vector3(0f, -0.5f, 0f)).transform);
                Engine.Set(lamp, "simpleParticlePlayer", Particles<SimpleParticlePlayer>(lamp.gameObject, "Sparkles"));
                LightController night = Add<LightController>(new GameObject("Night"));
                Engine.Set(night, "svgRenderer", darkness = Svg(night.gameObject, "Overlay"));
                // The overlay starts fully transparent.
                darkness.color = Color.clear;
                Engine.Set(lamp, "lightController", night);
                TapTo(lamp, "Toggle");
            });

            // First tap: 40 frames later the glow is off, the rope sits at local y -0.5, the
            // overlay alpha is 0.1 and the Lamp sound plays.
            Tap(lamp.transform.position);
            Engine.Run(40);
            Assert.False(lamp.transform.Find("Glow").gameObject.activeSelf);
            Assert.Equal(-0.5f, lamp.transform.Find("Rope").localPosition.y, 2);
            Assert.Equal(0.1f, darkness.color.a, 3);
            Assert.True(manager.SoundPlayer.IsSoundPlaying("Lamp"));
            // A second tap turns the glow back on and fades the overlay to alpha 0, which disables
            // its renderer.
            Tap(lamp.transform.position);
            Engine.Run(40);
            Assert.True(lamp.transform.Find("Glow").gameObject.activeSelf);
            Assert.Equal(0f, darkness.color.a, 3);
            Assert.False(darkness.enabled);
            Assert.Equal(0, Engine.ExceptionCount);
        }

        [Fact]
        public void ATappedPictureSwitchGoesOnFromItsStartingPicture()
        {
            SVGAsset[] pictures = Graphics(3);
            SVGRenderer frame = null;
            GameObject board = null;
            Load(() =>
            {
                board = Area("Pictures", new Vector3(2f, 2f, 0f), 2f);
                board.AddComponent<DPRaycastReceiver>();
                SharedMapTappableSVGSwitch pictureSwitch = Add<SharedMapTappableSVGSwitch>(board);
                Engine.Set(pictureSwitch, "renderer", frame = Svg(board, "Frame"));
                Engine.Set(pictureSwitch, "svgs", pictures);
                // With startingIndex 1, the switch shows pictures[1] right after load. Taps then
                // step to 2 and wrap around to 0.
                Engine.Set(pictureSwitch, "startingIndex", 1);
                // Uses the Lamp sound, one of the names Load registers.
                Engine.Set(pictureSwitch, "soundToPlay", "Lamp");
                Engine.Set(pictureSwitch, "soundPlayer", manager.SoundPlayer);
            });

            Assert.Same(pictures[1], frame.vectorGraphics);
            Tap(board.transform.position);
            Assert.Same(pictures[2], frame.vectorGraphics);
            Tap(board.transform.position);
            Assert.Same(pictures[0], frame.vectorGraphics);
            Assert.Equal(0, Engine.ExceptionCount);
        }

        [Fact]
        public void FoodDroppedOnFoodThatItGoesWithBecomesTheCombinedDish()
        {
            ItemConsumable potato = null, tomato = null;
            Load(() =>
            {
                // A single combination: potato with tomato gives tomato.
                Engine.Set(FoodManager.Instance, "foodCombinationData", new List<FoodManager.FoodCombinationData> { new FoodManager.FoodCombinationData { foodType1 = FoodItemTypes.Potato, foodType2 = FoodItemTypes.Tomato, resultType = FoodItemTypes.Tomato } });
                potato = Item<ItemConsumable>("Potato", new Vector3(2f, 0f, 0f));
                Engine.Set(potato, "foodType", FoodItemTypes.Potato);
                ActionAreaCombineFood top = Add<ActionAreaCombineFood>(Area("Top", new Vector3(2f, 0.5f, 0f), 1f));
                // The Top area is made under the floor and moved under the potato, keeping its
                // world position of (2, 0.5), just above the potato's centre.
                top.transform.SetParent(potato.transform, true);
                // Own moves Top from Machines to the potato, so only the potato owns it.
                Own(potato, top);
                tomato = Item<ItemConsumable>("Tomato", new Vector3(-2f, 0f, 0f));
                Engine.Set(tomato, "foodType", FoodItemTypes.Tomato);
            });

            // Dropping the tomato on Top deactivates the tomato. The potato's visual switches to
            // the first tomato graphic from the food data, and the Combine particles play.
            DragTo(tomato, new Vector3(2f, 0.5f, 0f));
            Assert.False(tomato.gameObject.activeSelf);
            Assert.Same(FoodManager.GetFoodItemData(FoodItemTypes.Tomato).foodSVGs[0].foodSVG, Visual(potato).vectorGraphics);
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
                // The drum is owned by the washer rather than by Machines.
                Own(washer, drum = Add<ActionAreaAttach>(Area("Drum", new Vector3(3f, 0f, 0f), 2f)));
                DoorMechanism door = Door<DoorMechanism>(washer.gameObject, false);
                // The door starts closed and disables the drum while it is closed.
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
                // Through one helper, taps call OnClick and drags call OnWashingMachineDrag on the
                // washer.
                ObjectTapHelper tap = TapTo(washer, "OnClick");
                tap.dragDistance = 10f;
                Engine.AddPersistentListener(tap.TouchDragPlay, washer, "OnWashingMachineDrag");
                for (int i = 0; i < 3; i++)
                {
                    socks[i] = Item<ItemDraggable>("Sock" + i, new Vector3(-3f + i, 2f, 0f));
                }
            });

            // A tap at (3, 1), inside the 3-wide washer area, opens the door before the socks are
            // loaded.
            Tap(new Vector3(3f, 1f, 0f));
            Engine.Run(30);
            foreach (ItemDraggable sock in socks)
            {
                // Each sock disappears when dropped in. After the third, the drum is disabled
                // because the door has closed.
                DragTo(sock, washer.transform.position);
                Assert.False(sock.gameObject.activeSelf);
            }
            Assert.False(drum.IsAreaEnabled());
            // Within 2 seconds the washer starts to rotate and its sound plays. Within 4 more
            // seconds the SwitchOn object turns off.
            Assert.True(Engine.RunUntil(() => washer.transform.localEulerAngles.z != 0f, 2f));
            Assert.True(manager.SoundPlayer.IsSoundPlaying("WashingMachine"));
            Assert.True(Engine.RunUntil(() => !washer.transform.Find("SwitchOn").gameObject.activeSelf, 4f));

            // Tapping again opens the door, and a drag from the machine to x -2 pulls one sock
            // out.
            Tap(new Vector3(3f, 1f, 0f));
            Engine.Run(30);
            Vector2 from = ScreenOf(new Vector3(3f, 1f, 0f)), to = ScreenOf(new Vector3(-2f, 1f, 0f));
            Engine.Drag(from.x, from.y, to.x, to.y);
            // Two socks stay in the drum. socks[2], the last one loaded, comes out active,
            // dripping, and at the drag's end x when rounded to whole pixels.
            Assert.Equal(2, drum.PossessedObjects.Count);
            Assert.True(socks[2].gameObject.activeSelf);
            Assert.Equal(to.x, ScreenOf(socks[2].transform.position).x, 0);
            Assert.True(socks[2].EffectManager.IsDripping);
            Assert.Equal(0, Engine.ExceptionCount);
        }

        [Fact]
        public void TillAddsEachScannedPriceAndClearsWhenPaid()
        {
            ItemDraggable jam = null, tea = null, coin = null;
            Load(() =>
            {
                Checkout();
                jam = Item<ItemDraggable>("Jam", new Vector3(1f, 1.5f, 0f));
                tea = Item<ItemDraggable>("Tea", new Vector3(3f, 1.5f, 0f));
                coin = Item<ItemDraggable>("Coin", new Vector3(4.5f, 1.5f, 0f));
            });

            // Jam is dropped on the belt at x 4.5, and the price is read after 120 frames. Tea
            // follows at x 3.
            DragTo(jam, new Vector3(4.5f, -1.5f, 0f), 120);
            int jamPrice = Price();
            DragTo(tea, new Vector3(3f, -1.5f, 0f), 120);
            int both = Price();
            // Jam alone costs 50 to 99.
            Assert.InRange(jamPrice, 50, 99);
            Assert.InRange(both - jamPrice, 49, 100); // the readout cuts the cents of the sum

            // Tapping the till calls Toggle. Dropping the coin on the till afterwards clears the
            // display to 0 and deactivates the coin.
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
                // ItemToyBall is the only accepted type, and the machine's own transform is its
                // single position point.
                Engine.Set(toy, "acceptedItemTypes", new List<ClassTypeReference> { new ClassTypeReference(typeof(ItemToyBall)) });
                Engine.Set(toy, "posionPoints", new[] { toy.transform });
                rock = Item<ItemDraggable>("Rock", new Vector3(-2f, 0f, 0f));
                ball = Item<ItemToyBall>("Ball", new Vector3(-3f, 0f, 0f));
                Engine.Set(ball, "ballAnimator", Add<SVGFrameAnimator>(ball.gameObject));
            });

            // The rock is refused: 120 frames after the drop, its parent is the floor.
            DragTo(rock, toy.transform.position, 120);
            Assert.Same(floor.transform, rock.transform.parent);
            // The ball is accepted and held by the machine.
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
                // The bowl's own absolute sorting settings get order 10, and the changed value is
                // written back with Engine.Set.
                object order = Engine.Get(bowl, "ownAbsoluteSortingSettings");
                order.GetType().GetField("sortingOrder").SetValue(order, 10);
                Engine.Set(bowl, "ownAbsoluteSortingSettings", order);
                // The toilet owns three areas at its position: Near (3 wide), Seat (0.5 wide, 2
                // above) and the bowl.
                Own(toilet, Add<ActionAreaAttach>(Area("Near", new Vector3(3f, 0f, 0f), 3f)), Add<ActionAreaAttachSlot>(Area("Seat", new Vector3(3f, 2f, 0f), 0.5f)), bowl);
                Engine.Set(toilet, "doorMechanism", door = Door<StreetHouse1ToiletDoor>(toilet.gameObject, false));
                Engine.Set(door, "toiletBack", Svg(toilet.gameObject, "Back"));
                Engine.Set(door, "toiletFront", front = Svg(toilet.gameObject, "Front"));
                Engine.Set(door, "toiletDoor", doorGraphic = Svg(toilet.gameObject, "DoorGraphic"));
                // Front draws at 5, so after closing, the door graphic must draw at 6.
                front.sortingOrder = 5;
                Engine.Set(toilet, "particle", Particles<SimpleParticlePlayer>(toilet.gameObject, "Splash"));
                Engine.Set(toilet, "toiletTapCollider", toilet.GetComponent<BoxCollider2D>());
                duck = Item<ItemDraggable>("Duck", new Vector3(-2f, 0f, 0f));
            });

            Vector2 from = ScreenOf(duck.transform.position), to = ScreenOf(new Vector3(3f, 0f, 0f));
            Engine.TouchDown(0, from);
            // Thirty steps: the first ten reach the bowl, and the rest hold there with a one-pixel
            // x jitter on odd steps (i % 2), so the touch keeps moving while it hovers.
            for (int i = 1; i <= 30; i++)
            {
                Engine.TouchMove(0, Vector2.Lerp(from, to, Mathf.Min(1f, i / 10f)) + new Vector2(i % 2, 0f));
                Engine.Step();
            }
            // Hovering with the duck opens the door before the release.
            Assert.True(door.IsOpen);
            // After the release, the duck is gone within 2 seconds with a splash. The flush sound
            // follows within 1 second, and the door closes within 2 seconds.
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
            // The same build runs for both loads, so radio refers to the newest Radio each time.
            // Both radios carry staticDataID 10100-40 with custom data saving on.
            Action build = () =>
            {
                radio = Add<Radio>(Area("Radio", new Vector3(2f, 1f, 0f), 1.5f));
                Engine.Set(radio, "staticDataID", "10100-40");
                Engine.Set(radio, "saveCustomData", true);
                Engine.Set(radio, "receiver", radio.gameObject.AddComponent<DPRaycastReceiver>());
                Particles<EffectController>(radio.gameObject, "Notes");
            };
            Load(build);
            // A tap switches StreetMusicPlayer's current track to Music_House1Radio and plays the
            // notes.
            Tap(radio.transform.position);
            Assert.Equal("Music_House1Radio", Engine.Get(StreetMusicPlayer.Instance, "currentTrack"));
            Assert.True(radio.GetComponentInChildren<ParticleSystem>().isPlaying);
            Engine.Pause(true);

            // Loading again rebuilds the radio with the same id, and its notes are playing with no
            // tap in between.
            Load(build);
            Assert.True(radio.GetComponentInChildren<ParticleSystem>().isPlaying);
            Assert.Equal(0, Engine.ExceptionCount);
        }
    }
}
