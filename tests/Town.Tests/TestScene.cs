using System;
using System.IO;
using System.Linq;
using System.Reflection;
using DRATEREX.DPParentsLock;
using UnityEngine;
using UnityEngine.StandIn;
using UnityEngine.UI;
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
            SetStatic(typeof(TownLoader), "isLoading", false);
        }

        protected static void SetStatic(Type type, string field, object value)
        {
            type.GetField(field, BindingFlags.Static | BindingFlags.NonPublic).SetValue(null, value);
        }

        /// <summary>
        /// Reads the open parental gate's question and taps the right answer, or a wrong one, then
        /// lets the frame end.
        /// </summary>
        protected static void AnswerGate(bool right)
        {
            Transform gate = UnityEngine.Object.FindObjectOfType<DPParentsLockManager>().transform;
            string[] question = gate.Find("Question").GetComponent<Text>().text.Split(' ');
            string answer = (int.Parse(question[0]) * int.Parse(question[2])).ToString();
            gate.GetComponentsInChildren<Button>().First(b => b.name.StartsWith("Choice") && (b.GetComponentInChildren<Text>().text == answer) == right).onClick.Invoke();
            Engine.Step();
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
