using System.Collections;
using UnityEngine;

/// <summary>
/// Plays the particle systems of an effect together, until stopped or for a given time, and
/// keeps their renderers just in front of the sorted renderer controller it follows.
/// </summary>
public class EffectController : MonoBehaviour
{
    [SerializeField]
    private ParticleSystem[] particles;
    [SerializeField]
    private bool clearOnStop = true;
    [SerializeField]
    private int sortingOrderOffset = 1;

    private SortedRendererController sortingController;
    private IEnumerator stopIEnumerator;
    private bool playing;

    public bool isPlaying()
    {
        return playing;
    }

    public void Play()
    {
        Play(0f);
    }

    /// <summary>
    /// A duration of zero or less plays until Stop; a longer one stops the effect after that many
    /// seconds.
    /// </summary>
    public void Play(float duration)
    {
        this.StopIEnumerator(stopIEnumerator);
        stopIEnumerator = null;

        playing = true;
        foreach (ParticleSystem particle in GetParticles())
        {
            particle.Play();
        }

        if (duration > 0f)
        {
            stopIEnumerator = this.Invoke(Stop, duration);
        }
    }

    /// <summary>
    /// Tints every particle of the effect before playing it.
    /// </summary>
    public void Play(Color color, float duration = 0f)
    {
        foreach (ParticleSystem particle in GetParticles())
        {
            particle.startColor = color;
        }
        Play(duration);
    }

    public void Stop()
    {
        this.StopIEnumerator(stopIEnumerator);
        stopIEnumerator = null;

        playing = false;
        foreach (ParticleSystem particle in GetParticles())
        {
            particle.Stop();
            if (clearOnStop)
            {
                particle.Clear();
            }
        }
    }

    /// <summary>
    /// Each time the controller is sorted, the effect is drawn sortingOrderOffset above the
    /// controller's top renderer.
    /// </summary>
    public void SetSortingRendererController(SortedRendererController controller)
    {
        if (sortingController != null)
        {
            sortingController.OnControllerUpdated -= OnControllerUpdated;
        }

        sortingController = controller;

        if (sortingController != null)
        {
            sortingController.OnControllerUpdated += OnControllerUpdated;
        }
    }

    private void OnDestroy()
    {
        if (sortingController != null)
        {
            sortingController.OnControllerUpdated -= OnControllerUpdated;
        }
    }

    private void OnControllerUpdated()
    {
        if (sortingController == null || sortingController.Renderers == null || sortingController.Renderers.Count == 0)
        {
            return;
        }

        int layerId = SortingLayer.layers[sortingController.GetTopSortingLayerValue()].id;
        int order = sortingController.GetTopOrderInLayer() + sortingOrderOffset;

        foreach (ParticleSystemRenderer particleRenderer in GetComponentsInChildren<ParticleSystemRenderer>(true))
        {
            particleRenderer.sortingLayerID = layerId;
            particleRenderer.sortingOrder = order;
        }
    }

    private ParticleSystem[] GetParticles()
    {
        if (particles == null || particles.Length == 0)
        {
            particles = GetComponentsInChildren<ParticleSystem>(true);
        }
        return particles;
    }
}
