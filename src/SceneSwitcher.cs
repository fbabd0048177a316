/*
 * Loads the scene that targetScene maps to through TownLoader, and does nothing while a load is
 * already running.
 */
using ZenvoRix;
using UnityEngine;

public class SceneSwitcher : MonoBehaviour
{
    [SerializeField]
    private StreetScenes targetScene;

    public void GoToScene()
    {
        if (TownLoader.IsLoading())
        {
            return;
        }

        switch (targetScene)
        {
            case StreetScenes.Start:
                TownLoader.LoadStartScene();
                break;
            case StreetScenes.HOUSE_1:
                TownLoader.LoadSceneWithId(10100);
                break;
            case StreetScenes.SUPERMARKET:
                TownLoader.LoadSceneWithId(10400);
                break;
            case StreetScenes.STREET:
                TownLoader.LoadSceneWithId(10700);
                break;
            case StreetScenes.PARK:
                TownLoader.LoadSceneWithId(10600);
                break;
            case StreetScenes.CAFE:
                TownLoader.LoadSceneWithId(10300);
                break;
            // Any value without its own case loads the same scene id as HOUSE_1. Each named case
            // passes a fixed id, and Start uses a separate loader call.
            default:
                TownLoader.LoadSceneWithId(10100);
                break;
        }
    }
}
