/*
 * Plays House1's animal through touches and checks what each kind of item does when it is dropped
 * on the animal: food and drink at the mouth, items in a hand, hats on the hat slot, costumes on
 * the body, a bed that changes the pose, and a toothbrush or paste. Each test loads the house, in
 * some tests adding its own item to the floor through the callback LoadHouse hands the floor to.
 * It then drags with DragTo and asserts on the slots' PossessedObjects, the face type, effects and
 * sounds. Every test ends by requiring Engine.ExceptionCount to be zero.
 */
using SVGImporter;
using TownHost;
using UnityEngine;
using UnityEngine.StandIn;
using Xunit;
using ZenvoRix;

namespace Town.Tests
{
    /// <summary>
    /// Animals, played with touches on House1's animal at (3, -3.5): hands at (2.2, -2.3) and
    /// (3.8, -2.3), mouth at (3, -0.95), hat slot at (3, -0.05), costume area at (3, -2.3).
    /// </summary>
    public class AnimalTests : PlayScene
    {
        private static readonly Vector3 Mouth = new Vector3(3f, -0.95f, 0f);
        private static readonly Vector3 LeftHand = new Vector3(2.2f, -2.3f, 0f);

        /// <summary>
        /// Looked up by name on each read, so a test always sees the current instance; the name
        /// carries the "(Clone)" suffix Unity gives an instantiated copy.
        /// </summary>
        private static Animal TheAnimal
        {
            get { return Find<Animal>("Animal(Clone)"); }
        }

        private static EffectController Effect(string name)
        {
            return Find<EffectController>(name);
        }

        /// <summary>
        /// An item on the floor with its graphic in the given field.
        /// </summary>
        private static T Graphic<T>(GameObject floor, string name, string svgField) where T : ItemDraggable
        {
            // Put at (-2, -3.5), on the same floor line as the animal at x 3 but clear of it.
            T item = Item<T>(floor, name, new Vector3(-2f, -3.5f, 0f));
            // Gives the item a child SVGRenderer and writes it into the private field named by
            // svgField, so the item has a graphic that the tests can later find hidden or swapped.
            Engine.Set(item, svgField, Engine.CreateChild(item.gameObject, "Graphic", Vector3.zero).AddComponent<SVGRenderer>());
            return item;
        }

        [Fact]
        public void FoodOnTheMouthIsEatenWithAHappyFaceEffectAndSound()
        {
            LoadHouse();
            AudioClip clip = new AudioClip { length = 1f };
            // Registers the "Eating" sound with a 1 s clip, so the IsSoundPlaying check below has
            // something to find.
            ItemSoundManager.Instance.AddSound(new SoundInfo { name = "Eating", audioClips = new[] { clip } });
            ItemDraggable tomato = Find<ItemDraggable>("Tomato(Clone)");

            // With true the drag is ended by the explicit TouchUp below, which lifts half a unit
            // above the mouth, at (3, -0.45).
            DragTo(tomato, Mouth, true);
            Engine.TouchUp(0, ScreenOf(Mouth + new Vector3(0f, 0.5f, 0f)));
            // The effect may start a few frames after the drop, so this waits for it for up to 2
            // s.
            Assert.True(Engine.RunUntil(() => Effect("eatEffect").isPlaying(), 2f));
            Assert.Equal(AnimalFaceType.Happy, TheAnimal.AnimalVisual.GetAnimalFaceType());
            Assert.True(ItemSoundManager.Instance.IsSoundPlaying("Eating"));

            // 90 frames is 1.5 s at the 60 frames per second the camera tests count with, which
            // outlasts the 1 s clip. After that the tomato must be inactive, gone from the active
            // objects and no longer held by the ShelfTop slot.
            Engine.Run(90);
            Assert.False(tomato.gameObject.activeInHierarchy);
            Assert.DoesNotContain(tomato.gameObject, Engine.ActiveObjects());
            Assert.DoesNotContain(tomato, Find<ActionAreaAttachSlot>("ShelfTop").PossessedObjects);
            Assert.Equal(0, Engine.ExceptionCount);
        }

        [Fact]
        public void DrinkIsDrunkIntoAFreeHandAndTheEmptyCupIsRefused()
        {
            ItemDrinkable cup = null;
            LoadHouse(floor =>
            {
                cup = Graphic<ItemDrinkable>(floor, "Cup", "liquidSVG");
                // A blue liquid marks the cup as full before the first drag.
                Engine.Set(cup, "liquidColor", Color.blue);
            });

            // The first drop at the mouth empties the cup, hides its liquid graphic, plays the
            // drink effect and leaves the cup in the free left hand.
            DragTo(cup, Mouth);
            Assert.True(cup.IsEmpty);
            Assert.False(((SVGRenderer)Engine.Get(cup, "liquidSVG")).enabled);
            Assert.True(Effect("drinkEffect").isPlaying());
            Assert.Contains(cup, Find<ActionAreaAnimalHandSlot>("LeftHandSlot").PossessedObjects);

            // The now empty cup is dropped at the mouth again and ends up on the floor instead.
            DragTo(cup, Mouth);
            Assert.Contains(cup, Find<ActionAreaAttach>("Floor").PossessedObjects);
            Assert.Equal(0, Engine.ExceptionCount);
        }

        [Fact]
        public void NewItemInAHandPushesTheHeldOneOut()
        {
            LoadHouse();
            ItemDraggable potato = Find<ItemDraggable>("Potato(Clone)");
            ItemDraggable tomato = Find<ItemDraggable>("Tomato(Clone)");
            ActionAreaAnimalHandSlot hand = Find<ActionAreaAnimalHandSlot>("LeftHandSlot");

            DragTo(potato, LeftHand);
            Assert.Contains(potato, hand.PossessedObjects);
            // While held, the potato is turned 42 degrees about z, compared to one decimal place.
            Assert.Equal(42f, potato.transform.eulerAngles.z, 1);

            DragTo(tomato, LeftHand);
            // The hand holds exactly one item, the tomato. The potato is pushed onto the floor
            // with its scale back at one.
            Assert.Equal(new ItemDraggable[] { tomato }, hand.PossessedObjects);
            Assert.Contains(potato, Find<ActionAreaAttach>("Floor").PossessedObjects);
            Assert.Equal(Vector3.one, potato.transform.localScale);
            Assert.Equal(0, Engine.ExceptionCount);
        }

        [Fact]
        public void NewHatSwapsTheWornOneIntoAFreeHand()
        {
            ItemHat first = null, second = null;
            LoadHouse(floor =>
            {
                first = Graphic<ItemHat>(floor, "Hat0", "hatSVG");
                second = Graphic<ItemHat>(floor, "Hat1", "hatSVG");
                // Setting HatType on the second hat is already enough to swap its graphic to the
                // asset named Hat1, as the assert after the load checks.
                second.HatType = 1;
                // Moved to x -4 so the two hats do not lie on top of each other at -2.
                second.transform.position = new Vector3(-4f, -3.5f, 0f);
            });
            Assert.Equal("Hat1", ((SVGRenderer)Engine.Get(second, "hatSVG")).vectorGraphics.name);
            ActionAreaSwap head = Find<ActionAreaSwap>("HatSlot");

            DragTo(first, head.transform.position);
            Assert.Contains(first, head.PossessedObjects);
            // A potato is no hat: the slot refuses it and still holds only the first hat.
            DragTo(Find<ItemDraggable>("Potato(Clone)"), head.transform.position);
            Assert.Equal(new SaveableObject[] { first }, head.PossessedObjects);

            // A second hat takes the slot, and the worn one is moved into the free left hand.
            DragTo(second, head.transform.position);
            Assert.Equal(new SaveableObject[] { second }, head.PossessedObjects);
            Assert.Contains(first, Find<ActionAreaAnimalHandSlot>("LeftHandSlot").PossessedObjects);
            Assert.Equal(0, Engine.ExceptionCount);
        }

        [Fact]
        public void CostumeIsWornAndTheOldOneIsHandedBack()
        {
            ItemWearable costume = null;
            LoadHouse(floor =>
            {
                costume = Graphic<ItemWearable>(floor, "Costume", "costumeSVG");
                Engine.Set(costume, "costumeType", AnimalCostumeType.kDoctor);
            });

            // Dropped on the costume area below the mouth.
            DragTo(costume, new Vector3(3f, -2.3f, 0f));

            Assert.Equal(AnimalCostumeType.kDoctor, TheAnimal.AnimalVisual.GetAnimalCostumeType());
            // After the swap the item carries the animal's old costume, none, shown with the
            // kNoneFolded asset, and is handed back into the left hand.
            Assert.Equal(AnimalCostumeType.kNone, costume.CostumeType);
            Assert.Equal("kNoneFolded", ((SVGRenderer)Engine.Get(costume, "costumeSVG")).vectorGraphics.name);
            Assert.Contains(costume, Find<ActionAreaAnimalHandSlot>("LeftHandSlot").PossessedObjects);
            Assert.True(Effect("ChangeCloth").isPlaying());
            Assert.Equal(0, Engine.ExceptionCount);
        }

        [Fact]
        public void BedPutsTheAnimalToSleepAndADragWakesIt()
        {
            ActionAreaAttachSlot bed = null;
            LoadHouse(floor =>
            {
                // The bed is an attach slot for animal-sized items; the two fields set next make a
                // drop on it put the animal into the Sleep pose.
                bed = Area<ActionAreaAttachSlot>(floor, "Bed", new Vector3(-2f, 0.5f, 0f), 3f, 1f, ItemDraggableSize.Animal);
                Engine.Set(bed, "triggerAnimalPose", true);
                Engine.Set(bed, "animalPose", AnimalLimpManager.AnimalPose.Sleep);
                Furniture(floor, bed);
            });
            Animal animal = TheAnimal;
            ActionArea mouth = Find<ActionArea>("Mouth");

            // Dragging the animal onto the bed gives it the Sleeping face, turns its body 90
            // degrees about z, plays SleepRight and disables the mouth area.
            DragTo(animal, bed.transform.position);
            Assert.Contains(animal, bed.PossessedObjects);
            Assert.Equal(AnimalFaceType.Sleeping, animal.AnimalVisual.GetAnimalFaceType());
            Assert.Equal(90f, animal.AnimalLimpManager.BodyTransform.localEulerAngles.z, 1);
            Assert.True(Effect("SleepRight").isPlaying());
            Assert.False(mouth.IsAreaEnabled());

            // Dragging it back down to the floor line at (0, -3.5) undoes each of these.
            DragTo(animal, new Vector3(0f, -3.5f, 0f));
            Assert.Contains(animal, Find<ActionAreaAttach>("Floor").PossessedObjects);
            Assert.NotEqual(AnimalFaceType.Sleeping, animal.AnimalVisual.GetAnimalFaceType());
            Assert.Equal(0f, animal.AnimalLimpManager.BodyTransform.localEulerAngles.z, 1);
            Assert.False(Effect("SleepRight").isPlaying());
            Assert.True(mouth.IsAreaEnabled());
            Assert.Equal(0, Engine.ExceptionCount);
        }

        [Theory]
        [InlineData(true)]
        [InlineData(false)]
        public void ToothbrushOrPasteOverTheMouthBrushesTheTeeth(bool brush)
        {
            ItemDraggable tool = null;
            LoadHouse(floor =>
            {
                tool = brush ? Item<StreetHouse1ToothBursh>(floor, "Toothbrush", new Vector3(-2f, -3.5f, 0f)) : (ItemDraggable)Item<StreetHouse1ToothPaste>(floor, "Toothpaste", new Vector3(-2f, -3.5f, 0f));
                if (brush)
                {
                    // Only the brush gets an SVGFrameAnimator in its "frame" field; the paste is
                    // used without one.
                    Engine.Set(tool, "frame", tool.gameObject.AddComponent<SVGFrameAnimator>());
                }
            });
            // A blink shows the closed eyes, yet the animal is awake and takes the brush.
            SVGRenderer face = (SVGRenderer)Engine.Get(TheAnimal.AnimalVisual, "face");
            // The closed-eye face for this animal type is its Sleeping face asset. Waiting up to 5
            // s for the face renderer to show that asset catches a blink, while the face type must
            // still read Normal.
            SVGAsset closed = AnimalPartsManager.GetSVG(TheAnimal.AnimalVisual.GetAnimalType()).GetFace(AnimalFaceType.Sleeping);
            Assert.True(Engine.RunUntil(() => face.vectorGraphics == closed, 5f));
            Assert.Equal(AnimalFaceType.Normal, TheAnimal.AnimalVisual.GetAnimalFaceType());

            // The drag stays held over the mouth, which starts the brush effect and makes the face
            // Happy.
            DragTo(tool, Mouth, true);
            Assert.True(Effect("toothBrushEffect").isPlaying());
            Assert.Equal(AnimalFaceType.Happy, TheAnimal.AnimalVisual.GetAnimalFaceType());

            // After the lift and 1.5 s the effect has stopped and the tool lies on the floor.
            Engine.TouchUp(0, ScreenOf(Mouth));
            Engine.Run(90);
            Assert.False(Effect("toothBrushEffect").isPlaying());
            Assert.Contains(tool, Find<ActionAreaAttach>("Floor").PossessedObjects);
            Assert.Equal(0, Engine.ExceptionCount);
        }
    }
}
