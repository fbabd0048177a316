using DRATEREX.Town.Core;
using SVGImporter;
using UnityEngine;

namespace DRATEREX.Town.Street
{
  /// <summary>
  /// Road light that switches between on and off renderers and raises or lowers a light controller.
  /// The serialized on value is applied at Awake, and Toggle flips it with a sound. The renderers
  /// and the light controller are optional.
  /// </summary>
  public class StreetStreet1Roadlight : MonoBehaviour
  {
    [SerializeField]
    private SVGRenderer onRender;

    [SerializeField]
    private SVGRenderer offRender;

    [SerializeField]
    private LightController light;

    [SerializeField]
    private bool on;

    /// <summary>
    /// Passed to both Light and Dark, so the same amount is used in both directions.
    /// </summary>
    [SerializeField]
    private float lightValue = .6f;

    private void Awake()
    {
      Initialize();
    }

    private void Initialize()
    {
      DoToggle(on);
    }

    public void Toggle()
    {
      on = !on;
      LocalSceneManager.Instance.SoundPlayer.Play("StreetLight", transform);
      DoToggle(on);
    }

    private void DoToggle(bool on)
    {
      if (onRender != null)
      {
        onRender.gameObject.SetActive(on);
      }

      if (offRender != null)
      {
        offRender.gameObject.SetActive(!on);
      }
      ToggleLight(on);
    }

    private void ToggleLight(bool on)
    {
      if (light != null)
      {
        if (on)
        {
          light.Light(lightValue);
        }
        else
        {
          light.Dark(lightValue);
        }
      }
    }
  }
}
