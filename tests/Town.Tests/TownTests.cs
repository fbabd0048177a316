using System;
using DRATEREX.DPParentsLock;
using DRATEREX.Town.Street;
using TownHost;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using UnityEngine.StandIn;
using Xunit;
using Starter = DRATEREX.Starter2.DPStarter;

namespace Town.Tests
{
    public class TownTests : TestScene, IDisposable
    {
        private const string MallApp = "townmall://";
        private const string HolidayStoreLink = "https://store.example/android/com.town.holiday";

        /// <summary>
        /// The installed-apps setting is process-wide, so its value is kept for Dispose to restore.
        /// </summary>
        private readonly string installedApps = Environment.GetEnvironmentVariable(DPApplicationLinkerManager.InstalledAppsSetting);

        void IDisposable.Dispose()
        {
            Environment.SetEnvironmentVariable(DPApplicationLinkerManager.InstalledAppsSetting, installedApps);
            Dispose();
        }

        [Fact]
        public void StartSceneReleasesTheStarterPlaysTheIntroAndPlayLoadsHouse1()
        {
            Engine.LoadFirstScene(0);
            // The intro runs only once the starter is gone.
            Assert.True(Engine.RunUntil(() => !Starter.IsPresent, 10f));
            StreetStartSceneGlobalAnimator intro = UnityEngine.Object.FindObjectOfType<StreetStartSceneGlobalAnimator>();
            Assert.True(IsSkippable(intro));
            Transform car = GameObject.Find("StartSceneCar").transform;
            Vector3 carStart = car.position;

            Engine.Run(60);
            Assert.NotEqual(carStart, car.position);
            // The intro stops being skippable at its end. Ninety more frames bring the logo to its
            // final point.
            Assert.True(Engine.RunUntil(() => !IsSkippable(intro), 15f));
            Engine.Run(90);
            Assert.Equal(GameObject.Find("LogoFinalPoint").transform.position, GameObject.Find("LogoArt").transform.position);

            TapOn("PlayButtonArt");
            Assert.True(Engine.RunUntil(() => SceneManager.GetActiveScene().name == "House1", 5f));
            Assert.Equal(0, Engine.ExceptionCount);
        }

        [Fact]
        public void TapDuringTheIntroSkipsToTheEndPose()
        {
            Engine.LoadFirstScene(0);
            Assert.True(Engine.RunUntil(() => !Starter.IsPresent, 10f));
            Engine.Run(30);

            // A tap anywhere skips the intro, and the game stays in the Start scene.
            Engine.Tap(10f, 10f);
            Engine.Run(60);
            StreetStartSceneGlobalAnimator intro = UnityEngine.Object.FindObjectOfType<StreetStartSceneGlobalAnimator>();
            Assert.False(IsSkippable(intro));
            Assert.Equal(GameObject.Find("LogoFinalPoint").transform.position, GameObject.Find("LogoArt").transform.position);
            Assert.Equal(GameObject.Find("ZenleTix").transform.Find("FinalPoint").position, GameObject.Find("ZenleTixAnimal").transform.position);
            Assert.True(GameObject.Find("ZenleTixAnimal").activeInHierarchy);
            Assert.Equal(SceneManager.GetSceneByName("Start"), SceneManager.GetActiveScene());
        }

        [Fact]
        public void HouseDoorOpensThenEntersTheStreetWhoseDoorsToggleAndLeadBack()
        {
            // A tomato that an earlier run left on the sidewalk of Street1.
            ConsumeableSaveData tomato = new ConsumeableSaveData(new ItemSaveData(new SaveData { UniqueId = "tomato", LocationId = 10700 }) { ItemId = House1Scene.TomatoItemId }) { foodType = FoodItemTypes.Tomato };
            // The scene's save is keyed by its location id as text, with the tomato as its only
            // child.
            SaveDataManager.LoadData().SaveScene(new HierarchyData { dataId = "10700", children = { { new HierarchyData { dataId = "tomato" }, 0 } } }, new System.Collections.Generic.List<SaveData> { tomato });
            TownLoader.LoadSceneWithId(LinkerGameGlobalManager.MainSceneId);
            Assert.True(Engine.RunUntil(() => SceneManager.GetActiveScene().name == "House1", 5f));
            Engine.Run(5);

            // The first tap only opens the door. The second, on the entrance, changes scene.
            TapOn("DoorClosed");
            Engine.Run(30);
            Assert.Equal("House1", SceneManager.GetActiveScene().name);
            TapOn("Entrance");
            Assert.True(Engine.RunUntil(() => SceneManager.GetActiveScene().name == SecondScene.Name, 5f));
            Engine.Run(5);

            ActionArea shelf = GameObject.Find("Shelf").GetComponent<ActionArea>();
            // The shelf takes items only once the cupboard is open.
            Assert.False(shelf.IsAreaEnabled());
            TapOn(GameObject.Find("Cupboard").transform.Find("TouchArea"));
            Assert.True(shelf.IsAreaEnabled());
            // The drag starts half a unit above the tomato's position.
            Vector3 from = Camera.main.WorldToScreenPoint(GameObject.Find("Tomato(Clone)").transform.position + new Vector3(0f, 0.5f, 0f));
            Vector3 to = Camera.main.WorldToScreenPoint(shelf.transform.position);
            Engine.Drag(from.x, from.y, to.x, to.y);
            Engine.Run(60);
            Assert.Equal("Shelf", GameObject.Find("Tomato(Clone)").transform.parent.name);

            Transform leftLeaf = GameObject.Find("LeafLeft").transform;
            TapOn(GameObject.Find("SlidingDoor").transform.Find("TouchArea"));
            Engine.Run(40);
            Assert.Equal(GameObject.Find("LeafLeftOpen").transform.position, leftLeaf.position);

            GameObject openTap = GameObject.Find("OpenDoorTap");
            TapOn(openTap.transform.Find("TouchArea"));
            Engine.Run(30);
            // Opening swaps the open tap for the close tap.
            Assert.False(openTap.activeSelf);
            Assert.True(GameObject.Find("ShopEntrance").transform.Find("CloseDoorTap").gameObject.activeSelf);

            TapOn("DoorClosed");
            Engine.Run(30);
            TapOn("Entrance");
            Assert.True(Engine.RunUntil(() => SceneManager.GetActiveScene().name == "House1", 5f));

            // Back in Street1, the tomato is still on the cupboard's shelf.
            Engine.Run(5);
            TapOn("DoorClosed");
            Engine.Run(30);
            TapOn("Entrance");
            Assert.True(Engine.RunUntil(() => SceneManager.GetActiveScene().name == SecondScene.Name, 5f));
            Engine.Run(5);
            Assert.Equal("Shelf", GameObject.Find("Tomato(Clone)").transform.parent.name);
            Assert.Equal(0, Engine.ExceptionCount);
        }

        [Fact]
        public void HubOpensAnInstalledGameSendsAnotherToItsStoreBehindTheGateAndItsOwnPortalLoadsHouse1()
        {
            LoadHub();

            TapOn("HolidayPortal");
            Assert.True(DPParentsLockManager.IsShowing);
            Assert.Empty(Engine.OpenedUrls);
            AnswerGate(true);
            // Holiday is not in the installed list, so its store link opens only past the gate.
            Assert.Contains(HolidayStoreLink, Engine.OpenedUrls);

            TapOn("MallPortal");
            // Mall is installed, so its scheme opens with no gate, after the camera zooms to size
            // 5.
            Assert.True(Engine.RunUntil(() => Engine.OpenedUrls.Contains(MallApp), 3f));
            Assert.Equal(5f, Camera.main.orthographicSize, 2);
            Assert.False(DPParentsLockManager.IsShowing);

            // Back from the other game, the running game's portal zooms in and loads its main scene.
            Engine.Focus(false);
            Engine.Focus(true);
            TapOn("StreetPortal");
            Assert.True(Engine.RunUntil(() => SceneManager.GetActiveScene().name == "House1", 3f));
            Assert.Equal(0, Engine.ExceptionCount);
        }

        [Fact]
        public void HubGateRefusesAWrongAnswerAndCancel()
        {
            LoadHub();

            TapOn("HolidayPortal");
            AnswerGate(false);
            Assert.False(DPParentsLockManager.IsShowing);

            TapOn("HolidayPortal");
            // Cancel is pressed through its onClick, with no tap.
            UnityEngine.Object.FindObjectOfType<DPParentsLockManager>().transform.Find("Cancel").GetComponent<Button>().onClick.Invoke();
            Assert.Empty(Engine.OpenedUrls);
        }

        private void LoadHub()
        {
            // Listing the mall's scheme here makes it count as installed.
            Environment.SetEnvironmentVariable(DPApplicationLinkerManager.InstalledAppsSetting, MallApp);
            Engine.RegisterScene(TownHubScene.Name, 5, scene => TownHubScene.Build());
            SceneManager.LoadScene(TownHubScene.Name);
            Engine.Run(2);
        }

        private static bool IsSkippable(StreetStartSceneGlobalAnimator intro)
        {
            return (bool)Engine.Get(intro, "isSkippable");
        }

        private static void TapOn(string objectName)
        {
            TapOn(GameObject.Find(objectName).transform);
        }

        private static void TapOn(Transform target)
        {
            Vector3 screen = Camera.main.WorldToScreenPoint(target.position);
            Engine.Tap(screen.x, screen.y);
        }
    }
}
