/*
 * Boots from the first scene and checks the starter: Release calls made during the intro wait, the
 * starter's scene is unloaded once build index 1 is loaded, and OnReleaseComplete fires exactly
 * once although Release was called twice.
 */
using Starter = DRATEREX.Starter2.DPStarter;
using UnityEngine.SceneManagement;
using UnityEngine.StandIn;
using Xunit;

namespace Town.Tests
{
    public class BootTests : TestScene
    {
        [Fact]
        public void StarterPlaysTheIntroLoadsTheNextSceneAndReleasesOnce()
        {
            int completed = 0;
            Engine.LoadFirstScene(0);
            Starter starter = Starter.Instance;
            starter.OnReleaseComplete += () => completed++;

            // Asked during the intro: the release waits for the intro and the load.
            starter.Release();
            // The repeated call must not cause a second completion, which the count of 1 at the
            // end checks.
            starter.Release();
            Assert.True(starter.IsReleasePending);

            Engine.Run(60);
            Assert.True(SceneManager.GetSceneByName("DPStarter").isLoaded);
            Assert.False(SceneManager.GetSceneByBuildIndex(1).isLoaded);

            // Waits up to 10 s for the starter to go away after the intro and the load.
            Assert.True(Engine.RunUntil(() => !Starter.IsPresent, 10f));
            Assert.False(SceneManager.GetSceneByName("DPStarter").isLoaded);
            Assert.True(SceneManager.GetSceneByBuildIndex(1).isLoaded);
            Engine.Run(10);
            Assert.Equal(1, completed);
            Assert.Equal(0, Engine.ExceptionCount);
        }
    }
}
