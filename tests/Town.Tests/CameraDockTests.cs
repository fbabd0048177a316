using System;
using System.Collections.Generic;
using System.Linq;
using TownHost;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.StandIn;
using Xunit;

namespace Town.Tests
{
    public class CameraDockTests : TestScene
    {
        [Fact]
        public void Explore()
        {
            Engine.RegisterScene(House1Scene.Name, 90, scene => House1Scene.Build());
            House1Scene.RegisterAssets();
            Environment.SetEnvironmentVariable(DPApplicationLinkerManager.SharedPathSetting, null);
            SaveDataManager.LoadData(true);
            ItemDraggablePoolManager.Instance.DestroyInstance();
            TownLoader.LoadSceneWithId(10100);
            Assert.True(Engine.RunUntil(() => !TownLoader.IsLoading(), 5f));
            Engine.Run(5);
            Camera camera = Camera.main;
            Console.WriteLine("camera " + camera.transform.position);
            Engine.Drag(960, 540, 600, 540, 10);
            Engine.Run(60);
            Console.WriteLine("camera " + camera.transform.position);
            foreach (GameObject go in Engine.ActiveObjects())
            {
                Console.WriteLine(go.name + " | " + (go.transform.parent == null ? "-" : go.transform.parent.name) + " | " + go.transform.position);
            }
            Assert.Equal(0, Engine.ExceptionCount);
        }
    }
}
