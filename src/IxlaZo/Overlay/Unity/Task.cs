using System.Collections;
using UnityEngine;

namespace IxlaZo.Overlay.Unity
{
    /// <summary>
    /// A coroutine that runs without a MonoBehaviour of the caller's: TaskManager, a hidden object
    /// kept across scenes, steps it. Stop ends it before its next step.
    /// </summary>
    public class Task
    {
        private readonly IEnumerator _coroutine;

        public Task(IEnumerator coroutine, bool autoStart = true)
        {
            _coroutine = coroutine;
            if (autoStart)
            {
                Start();
            }
        }

        public bool Running { get; private set; }

        public void Start()
        {
            Running = true;
            TaskManager.Run(CallWrapper());
        }

        public void Stop()
        {
            Running = false;
        }

        private IEnumerator CallWrapper()
        {
            while (Running && _coroutine.MoveNext())
            {
                yield return _coroutine.Current;
            }
            Running = false;
        }
    }

    public class TaskManager : MonoBehaviour
    {
        private static TaskManager _instance;

        public static void Run(IEnumerator routine)
        {
            if (_instance == null)
            {
                var go = new GameObject("TaskManager");
                DontDestroyOnLoad(go);
                _instance = go.AddComponent<TaskManager>();
            }
            _instance.StartCoroutine(routine);
        }
    }
}
