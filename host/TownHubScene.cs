/*
 * Builds the town hub scene in code. It sets up a main camera with a white screen just in front of
 * it and one PortalZoomInEffect shared by all three portals. It adds a panda with three position
 * markers and a SharedStreetManager that receives the portals, a tree, a sound player and the
 * panda. CreatePortal gives each portal a touch area and two art objects.
 */
using DRATEREX.Town.Core;
using SVGImporter;
using UnityEngine;
using UnityEngine.StandIn;
using ZenvoRix;

namespace TownHost
{
    /// <summary>
    /// The town hub (SharedStreet): a map with a portal for each Town game, the tree, the panda and
    /// the zoom into a portal, built from the real classes.
    /// </summary>
    public static class TownHubScene
    {
        public const string Name = "SharedStreet";

        public static void Build()
        {
            GameObject cameraObject = new GameObject("Main Camera");
            cameraObject.tag = "MainCamera";
            cameraObject.transform.position = new Vector3(0f, 0f, -20f);
            Camera camera = cameraObject.AddComponent<Camera>();
            camera.orthographic = true;
            // An orthographic size of 12.3 shows 24.6 units of height.
            camera.orthographicSize = 12.3f;
            cameraObject.AddComponent<DPRaycastCamera>();

            // One unit ahead of the camera, so the white screen sits just in front of it as the
            // camera moves.
            GameObject whiteScreen = Engine.CreateChild(cameraObject, "WhiteScreen", new Vector3(0f, 0f, 1f));
            PortalZoomInEffect zoomEffect = new GameObject("PortalZoomInEffect").AddComponent<PortalZoomInEffect>();
            Engine.Set(zoomEffect, "camera", camera);
            Engine.Set(zoomEffect, "whiteScreen", whiteScreen.AddComponent<SVGRenderer>());

            // The portals sit 10 units apart. With their 6 by 6 touch areas, this leaves a 4-unit
            // gap between neighbours.
            GamePortal[] portals =
            {
                CreatePortal(Games.Street, new Vector3(-10f, 3f, 0f), zoomEffect),
                CreatePortal(Games.Mall, new Vector3(0f, 3f, 0f), zoomEffect),
                CreatePortal(Games.Holiday, new Vector3(10f, 3f, 0f), zoomEffect),
            };

            GameObject pandaObject = new GameObject("Panda");
            SharedStreetPanda panda = pandaObject.AddComponent<SharedStreetPanda>();
            Engine.Set(panda, "pandaModel", Engine.CreateChild(pandaObject, "Model", Vector3.zero).transform);
            Engine.Set(panda, "townPosition", new GameObject("PandaTownPosition").transform);
            Engine.Set(panda, "mallPosition", new GameObject("PandaMallPosition").transform);
            Engine.Set(panda, "holidayPosition", new GameObject("PandaHolidayPosition").transform);

            SharedStreetManager manager = new GameObject("SharedStreetManager").AddComponent<SharedStreetManager>();
            Engine.Set(manager, "portals", portals);
            Engine.Set(manager, "treeAnimation", new GameObject("Tree").AddComponent<TreeAnimation>());
            Engine.Set(manager, "soundPlayer", manager.gameObject.AddComponent<SoundPlayer>());
            Engine.Set(manager, "panda", panda);
        }

        private static GamePortal CreatePortal(Games game, Vector3 position, PortalZoomInEffect zoomEffect)
        {
            // The enum value's name prefixes the object name; for example, Games.Mall gives
            // "MallPortal".
            GameObject portalObject = new GameObject(game + "Portal");
            portalObject.transform.position = position;
            GamePortal portal = portalObject.AddComponent<GamePortal>();

            GameObject touchArea = Engine.CreateChild(portalObject, "TouchArea", Vector3.zero);
            touchArea.AddComponent<BoxCollider2D>().size = new Vector2(6f, 6f);
            touchArea.AddComponent<DPRaycastReceiver>();

            Engine.Set(portal, "targetGame", game);
            Engine.Set(portal, "activeArt", Engine.CreateChild(portalObject, "ActiveArt", Vector3.zero));
            Engine.Set(portal, "inActiveArt", Engine.CreateChild(portalObject, "InActiveArt", Vector3.zero));
            Engine.Set(portal, "zoomEffect", zoomEffect);
            return portal;
        }
    }
}
