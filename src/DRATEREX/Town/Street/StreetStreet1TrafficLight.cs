using DRATEREX.Town.Core;
using System.Collections.Generic;
using UnityEngine;

namespace DRATEREX.Town.Street
{
  /// <summary>
  /// Traffic light that cycles through a list of light objects, keeping exactly the selected one
  /// active and playing a sound on each click.
  /// </summary>
  public class StreetStreet1TrafficLight : MonoBehaviour, IInitializeable
  {
    public List<GameObject> lightList;
    /// <summary>
    /// The default of -1 matches no light, so every light starts switched off.
    /// </summary>
    public int index = -1;

    public void Initialize()
    {
      // Only applies the starting state in play mode, and does so without sound.
      if (Application.isPlaying)
      {
        SetLight(index, false);
      }
    }

    public void OnClick()
    {
      index++;
      // Wraps to the start, for example with 3 lights index 2 goes to 3 and is reset to 0.
      if (index >= lightList.Count)
      {
        index = 0;
      }
      SetLight(index);
    }

    private void SetLight(int _index, bool withSound = true)
    {
      for (int i = 0; i < lightList.Count; ++i)
      {
        if (i == _index)
        {
          lightList[i].SetActive(true);
        }
        else
        {
          lightList[i].SetActive(false);
        }
      }
      if (withSound)
      {
        LocalSceneManager.Instance.SoundPlayer.Play("TrafficLight", transform);
      }
    }
  }
}
