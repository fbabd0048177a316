/*
 * Runs the town's house scene over several runs and checks what the save keeps between them: where
 * items sit on shelves, eaten items recorded as orphans, the sandbox flag stopping the pause save,
 * a save written by another game being honoured on resume, and animals from other scenes shown in
 * the dock. Each test starts with NewRun and loads the house through LoadHouse, which waits for
 * TownLoader to finish. The checks made after Application.Quit show that quitting writes the save
 * the next run loads. ReadSave reads the JSON file at SavePath directly, while SaveDataManager is
 * used where a test goes through the game's own load and save calls.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using TownHost;
using UnityEngine;
using UnityEngine.StandIn;
using Xunit;

namespace Town.Tests
{
    public class SaveTests : TestScene
    {
        /// <summary>
        /// Scene ids passed to TownLoader and used as a LocationId: House1 is the scene every test
        /// loads, and Street1 only appears as the location of the pig written by hand into the
        /// save.
        /// </summary>
        private const int House1 = 10100;
        private const int Street1 = 10700;

        /// <summary>
        /// The file the game writes its save to, under a subfolder of DataPath; the tests read it
        /// directly rather than through SaveDataManager.
        /// </summary>
        private string SavePath
        {
            get { return Path.Combine(DataPath, "group.com.zenletix.town", "savedata.json"); }
        }

        [Fact]
        public void TheHouseStartsFromTheDefaultsAndComesBackAsItWasLeft()
        {
            NewRun();
            LoadHouse();
            // Assert.Same compares references, so this checks that the tomato's Parent lists the
            // ShelfTop slot object itself as its first saveable area, and not just an area with
            // the same name.
            Assert.Same(Shelf("ShelfTop"), Food(FoodItemTypes.Tomato).Parent.GetSaveableAreas()[0]);
            Assert.Equal("Floor", Food(FoodItemTypes.Potato).transform.parent.name);

            // The potato is dragged from the floor onto the empty lower shelf of the fridge.
            Engine.Drag(960, 216, 420, 454);
            // Runs the engine on after the drag so the drop has taken effect before the potato's
            // parent is read.
            Engine.Run(60);
            Assert.Equal("ShelfBottom", Food(FoodItemTypes.Potato).transform.parent.name);

            Application.Quit();
            NewRun();
            LoadHouse();
            Assert.Equal("ShelfBottom", Food(FoodItemTypes.Potato).transform.parent.name);
            Assert.Equal("ShelfTop", Food(FoodItemTypes.Tomato).transform.parent.name);
            // Restoring a saved house must still give exactly one Animal, so loading does not add
            // a copy of the saved one.
            Assert.Single(UnityEngine.Object.FindObjectsOfType<Animal>());
            Assert.Equal(0, Engine.ExceptionCount);
        }

        [Fact]
        public void PauseSavesTheSceneUnlessSandboxedAndAnotherGamesSaveIsNoticedOnResume()
        {
            NewRun();
            LoadHouse();
            // sandboxMode is set only on the manager instance current at this point.
            Engine.Set(LocalSceneManager.Instance, "sandboxMode", true);
            Engine.Pause(true);
            LoadHouse();
            // The file itself is checked, so a save kept only in memory would not pass as written.
            Assert.False(File.Exists(SavePath));

            // The house was reloaded in between, and this pause does write a save, which ReadSave
            // then parses.
            Engine.Pause(true);
            SaveDatabase saved = ReadSave();
            Assert.Equal(Games.Street, saved.signature.game);
            Assert.Equal(3, saved.GetSceneItemData(House1).Count);

            // Another game of the set writes the shared save while this one is paused.
            saved.signature.game = Games.Mall;
            DataStorage.StoreObjectToFile(saved, SavePath);
            // The instance from before resume is kept so the wait can tell a fresh scene load
            // apart from the scene that was already running.
            LocalSceneManager before = LocalSceneManager.Instance;
            Engine.Pause(false);
            // Both conditions are needed: loading must have ended and LocalSceneManager.Instance
            // must have changed; RunUntil returns false if that does not happen within 5f.
            Assert.True(Engine.RunUntil(() => !TownLoader.IsLoading() && LocalSceneManager.Instance != before, 5f));
            // The resumed game must not overwrite the other game's save, so the signature is still
            // Mall after the reload.
            Assert.Equal(Games.Mall, ReadSave().signature.game);
            Assert.Equal(0, Engine.ExceptionCount);
        }

        [Fact]
        public void AnEatenItemIsSavedAsOrphanAndGoesBackToItsDefaultPlace()
        {
            NewRun();
            LoadHouse();
            // The tomato of the top shelf is fed to the animal.
            Engine.Drag(420, 648, 1284, 491.4f);
            Engine.Run(120);
            // By the time Quit saves, no ItemConsumable of type Tomato may be left in the scene.
            Assert.DoesNotContain(UnityEngine.Object.FindObjectsOfType<ItemConsumable>(), f => f.FoodType == FoodItemTypes.Tomato);
            Application.Quit();
            // Orphans are grouped by game name; the key "Street" matches the Games.Street
            // signature this game writes.
            Assert.Single(ReadSave().OrphanItems["Street"]);

            NewRun();
            LoadHouse();
            Assert.Equal("ShelfTop", Food(FoodItemTypes.Tomato).transform.parent.name);
            // After the tomato has been put back, the orphan list for Street is empty, so the
            // restore uses up the orphan entry.
            Assert.Empty(SaveDataManager.LoadData().OrphanItems["Street"]);
        }

        [Fact]
        public void AnimalsOfOtherScenesAndOfTheDockAreInTheDock()
        {
            // A pig left in the street scene by an earlier run.
            NewRun();
            SaveDatabase database = SaveDataManager.LoadData();
            // The pig's record is built by hand: a SaveData with id "pig" located in Street1,
            // wrapped as item data with the house scene's animal item id, then as animal data of
            // type Pig.
            AnimalSaveData pig = new AnimalSaveData(new ItemSaveData(new SaveData { UniqueId = "pig", LocationId = Street1 }) { ItemId = House1Scene.AnimalItemId }) { animalType = AnimalType.Pig };
            // SaveScene takes the hierarchy, whose root dataId is the scene id as a string and
            // whose one child's dataId equals the record's UniqueId, together with the flat list
            // of records.
            database.SaveScene(new HierarchyData { dataId = Street1.ToString(), children = { { new HierarchyData { dataId = "pig" }, 0 } } }, new List<SaveData> { pig });
            SaveDataManager.SaveData(database);

            NewRun();
            LoadHouse();
            AnimalDockArea dock = UnityEngine.Object.FindObjectOfType<AnimalDockArea>();
            Assert.Equal(new[] { AnimalType.Pig }, DockedAnimals(dock));

            // The cow goes into the dock too, and both stay there in the next run.
            Animal cow = UnityEngine.Object.FindObjectsOfType<Animal>().Single(a => a.AnimalVisual.GetAnimalType() == AnimalType.Cow);
            // ForceTriggerAction returns whether the dock accepted the cow.
            Assert.True(dock.ForceTriggerAction(cow, null));
            Application.Quit();
            NewRun();
            LoadHouse();
            // Sorted, so the check does not depend on the order the dock lists the animals in
            // after the reload.
            Assert.Equal(new[] { AnimalType.Cow, AnimalType.Pig }, DockedAnimals(UnityEngine.Object.FindObjectOfType<AnimalDockArea>()).OrderBy(a => a));
            Assert.Equal(0, Engine.ExceptionCount);
        }

        /// <summary>
        /// Starts loading House1, fails the test if loading has not ended within 5f, then runs five
        /// more engine steps so the scene is running before assertions are made.
        /// </summary>
        private static void LoadHouse()
        {
            TownLoader.LoadSceneWithId(House1);
            Assert.True(Engine.RunUntil(() => !TownLoader.IsLoading(), 5f));
            Engine.Run(5);
        }

        private SaveDatabase ReadSave()
        {
            return (SaveDatabase)DataStorage.LoadObjectFromFile(SavePath, typeof(SaveDatabase));
        }

        private static ItemConsumable Food(FoodItemTypes foodType)
        {
            // Single throws when there is no item of the given type or more than one, so every
            // caller also asserts that the item is unique.
            return UnityEngine.Object.FindObjectsOfType<ItemConsumable>().Single(f => f.FoodType == foodType);
        }

        private static ActionAreaAttachSlot Shelf(string name)
        {
            return UnityEngine.Object.FindObjectsOfType<ActionAreaAttachSlot>().Single(s => s.name == name);
        }

        private static IEnumerable<AnimalType> DockedAnimals(AnimalDockArea dock)
        {
            // Casts each possessed object to Animal; ToList takes a snapshot, so later changes to
            // the dock do not change the sequence being compared.
            return dock.PossessedObjects.Select(o => ((Animal)o).AnimalVisual.GetAnimalType()).ToList();
        }
    }
}
