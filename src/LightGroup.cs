/*
 * Switches a group of objects between a lit set and an unlit set and starts or stops particle
 * players along with them. Initialize starts the particles only when playOnInit is set and the
 * game is running; it does not apply isOn to the objects.
 */
using UnityEngine;

public class LightGroup : MonoBehaviour, IInitializeable {
    [SerializeField] private GameObject[] lightOn;
    [SerializeField] private GameObject[] lightOff;
    [SerializeField] private bool isOn = true;
    [SerializeField] private bool playOnInit = true;
    [SerializeField] private SimpleParticlePlayer[] particles;

    private bool inited;

    public void Initialize() {
        if (inited) return;
        // The Application.isPlaying check keeps particles from starting outside play mode.
        if (playOnInit && Application.isPlaying) {
            foreach (var particlePlayer in particles)
                particlePlayer.Play();
        }
    }

    public void Toggle() {
        // Toggle picks its direction from isOn, whose serialized default is true, so the first
        // call switches the lights off.
        if (isOn) {
            Close();
        } else {
            Open();
        }
    }

    public void Open() {
        isOn = true;
        foreach (var go in lightOn)
            go.SetActive(true);
        foreach (var go in lightOff)
            go.SetActive(false);
        foreach (var particlePlayer in particles)
            particlePlayer.Play();
    }

    public void Close() {
        isOn = false;
        foreach (var go in lightOn)
            go.SetActive(false);
        foreach (var go in lightOff)
            go.SetActive(true);
        foreach (var particlePlayer in particles)
            particlePlayer.Stop();
    }
}
