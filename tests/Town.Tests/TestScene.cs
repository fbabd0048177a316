using System;
using System.IO;
using System.Reflection;
using UnityEngine.StandIn;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Town.Tests
{
    /// <summary>
    /// Gives each test a fresh engine with the host's scenes and its own data folder.
    /// </summary>
    public abstract class TestScene : IDisposable
    {
        protected readonly string DataPath = Path.Combine(Path.GetTempPath(), "town-tests-" + Guid.NewGuid().ToString("N"));

        protected TestScene()
        {
            NewRun();
        }

        /// <summary>
        /// A new start of the program: a fresh engine and game caches, as a new process has them.
        /// </summary>
        protected void NewRun()
        {
            Engine.Reset();
            Engine.PersistentDataPath = DataPath;
            TownHost.HostScenes.Register();
            Environment.SetEnvironmentVariable(DPApplicationLinkerManager.SharedPathSetting, null);
            SaveDataManager.LoadData(true);
            ItemDraggablePoolManager.Instance.DestroyInstance();
            // A scene change that the last run left half done (its scene is set up a frame after
            // the load) is not under way in a new process.
            typeof(TownLoader).GetField("isLoading", BindingFlags.Static | BindingFlags.NonPublic).SetValue(null, false);
        }

        public void Dispose()
        {
            Engine.Reset();
            if (Directory.Exists(DataPath))
            {
                Directory.Delete(DataPath, true);
            }
        }
    }
}
