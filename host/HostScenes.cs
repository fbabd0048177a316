/*
 * Registers the game's scenes with the engine in build order and builds the starter scene.
 * Register gives each scene a name, a build index and a build callback; the callbacks ignore their
 * scene argument. Index 0 is the starter scene, which Program loads first with LoadFirstScene(0).
 * BuildStarter creates the event system, a camera holding the audio listener, the player with its
 * intro sprite, the fading background and the platform specification, then wires all of them into
 * the DPStarter component.
 */
using Starter = DRATEREX.Starter2.DPStarter;
using DRATEREX.Starter2.Core;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.StandIn;

namespace TownHost
{
    /// <summary>
    /// Unity's part of the start: the scenes of the build, in build order, each with the code that
    /// creates its objects and sets their serialized fields (scene files are not written).
    /// </summary>
    public static class HostScenes
    {
        public const string StarterScene = "DPStarter";

        public static void Register()
        {
            Engine.RegisterScene(StarterScene, 0, scene => BuildStarter());
            Engine.RegisterScene(StartScene.Name, 1, scene => StartScene.Build());
            // House1 goes through its own Register rather than RegisterScene, so its path-loaded
            // prefabs and assets are registered at the same time as the scene.
            House1Scene.Register(2);
            Engine.RegisterScene(SecondScene.Name, 3, scene => SecondScene.Build());
        }

        private static void BuildStarter()
        {
            GameObject eventSystem = new GameObject("EventSystem", typeof(EventSystem));
            GameObject camera = new GameObject("Main Camera", typeof(AudioListener));

            GameObject playerObject = new GameObject("Player");
            DPStarterPlayer player = playerObject.AddComponent<DPStarterPlayer>();
            GameObject intro = Engine.CreateChild(playerObject, "Intro", Vector3.zero);
            intro.AddComponent<SpriteRenderer>();
            Engine.Set(player, "intro", intro);

            GameObject background = new GameObject("Background");
            SpriteRenderer backgroundRenderer = background.AddComponent<SpriteRenderer>();
            backgroundRenderer.color = Color.white;
            DPStarterFader fader = background.AddComponent<DPStarterFader>();
            Engine.Set(fader, "background", backgroundRenderer);

            DPStarterBuildPlatformSpecification platform = new GameObject("BuildPlatformSpecification").AddComponent<DPStarterBuildPlatformSpecification>();

            // The starter component is created last, once every object it refers to exists, and
            // then each of its fields is set by name.
            Starter starter = new GameObject("DPStarter").AddComponent<Starter>();
            Engine.Set(starter, "eventSystem", eventSystem.GetComponent<EventSystem>());
            Engine.Set(starter, "audioListener", camera.GetComponent<AudioListener>());
            Engine.Set(starter, "player", player);
            Engine.Set(starter, "backgroundFader", fader);
            Engine.Set(starter, "buildPlatformSpecification", platform);
        }
    }
}
