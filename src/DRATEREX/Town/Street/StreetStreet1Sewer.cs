/*
 * Sewer lid door that refuses to toggle while any owned attach area holds an object. After the
 * scene has initialized, it opens the lid if something is already inside.
 */
using DRATEREX.Town.Core;

namespace DRATEREX.Town.Street
{
  public class StreetStreet1Sewer : SceneDoorByTweener
  {
    public override void Initialize()
    {
      base.Initialize();
      LocalSceneManager.Instance.OnSceneInitialized += OnSceneInitialized;
    }

    protected override void InitializeDoorArea()
    {
    }

    protected override void ToggleDoor()
    {
      if (!HasAnimal())
      {
        base.ToggleDoor();
      }
    }

    private bool HasAnimal()
    {
      bool hasAnimal = false;
      for (int i = 0; i < ownedAreas.Count; i++)
      {
        if (ownedAreas[i] is ActionAreaAttach)
        {
          if ((ownedAreas[i] as ActionAreaAttach).PossessedObjects.Count > 0)
          {
            hasAnimal = true;
            break;
          }
        }
      }
      return hasAnimal;
    }

    private void OnSceneInitialized()
    {
      // Unsubscribing first makes the lid check run only once per scene load.
      LocalSceneManager.Instance.OnSceneInitialized -= OnSceneInitialized;
      CheckOpenLid();
    }

    private void CheckOpenLid()
    {
      if(HasAnimal())
      {
        // The state is set before calling ToggleDoor so that the open state and the visuals agree.
        isOpen = true;
        ToggleDoor(true, false);
      }
    }
  }
}
