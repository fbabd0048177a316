/*
 * Plays one particle system and keeps its renderers sorted relative to baseLayerRenderer. A scene
 * object plays in place. A prefab (no scene name) is instantiated under particleParent, or
 * unparented with its scale kept. Unless reuseParticle is set, the reference to that instance is
 * dropped after each play, so the next play creates another. Initialize subscribes to the sorting
 * controller's updates and to the scene's initialization, which can start playback. Sorting is
 * reapplied after every play and on each controller update, using the base renderer's layer and
 * its order plus layerOffset.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class SimpleParticlePlayer : MonoBehaviour, IInitializeable
{
    [SerializeField]
    private bool playWithChildren = true;
    [SerializeField]
    private bool clearOnStop = true;
    [SerializeField]
    private ParticleSystem particle;
    [SerializeField]
    private Transform particleParent;
    [SerializeField]
    [Tooltip("if particle is a prefab, and didn't have AutoDestroy , you needn't to create new instance every time to play particle")]
    private bool reuseParticle;
    [SerializeField]
    private Renderer baseLayerRenderer;
    /// <summary>
    /// Added to the base renderer's sortingOrder: base order 5 with offset 2 gives particles order
    /// 7.
    /// </summary>
    [SerializeField]
    private int layerOffset;
    [SerializeField]
    private SortedRendererController sortedRendererController;
    [SerializeField]
    private bool playWhenInitialized;
    [SerializeField]
    private bool useParticleParent = true;
    [SerializeField]
    private bool resetScaleByParent;

    private bool isPlaying;
    private ParticleSystem particleInstance;
    private bool initialized;

    /// <summary>
    /// Handle of the pending delayed stop, kept so a later DelayStop can pass it to
    /// StopIEnumerator.
    /// </summary>
    private IEnumerator delayStopParticleIEnumerator;
    
    public void Initialize()
    {
        if (initialized)
            return;

        initialized = true;

        if (sortedRendererController != null)
            sortedRendererController.OnControllerUpdated += OnSortRendererControllerUpdated;

        if (particleParent == null)
            particleParent = transform;

        if (particle == null)
            particle = GetComponent<ParticleSystem>();

        LocalSceneManager.Instance.OnSceneInitialized += OnSceneInitialized;
    }

    void OnSceneInitialized ()
    {
        // Checked so that playWhenInitialized starts the particle only in play mode.
        if(Application.isPlaying && playWhenInitialized)
            Play();
    }

    public void Toggle()
    {
        // isPlaying is set true by every play, even when the instance is dropped after playing; a
        // Stop that then finds nothing to stop only clears it.
        if (isPlaying)
            Stop();
        else
            Play();
    }

    public void Play()
    {
        Initialize();

        if (particle != null)
            PlayParticle(particle);
    }

    public void Stop()
    {
        Initialize();

        if (particleInstance != null)
            StopParticle(particleInstance);
        else
            isPlaying = false;
    }

    public void DelayStop(float delayTime)
    {
        // Nothing is scheduled on an inactive or disabled component.
        if(!isActiveAndEnabled)
            return;

        this.StopIEnumerator(delayStopParticleIEnumerator);

        delayStopParticleIEnumerator = this.Invoke(Stop, delayTime);
    }
    
    void OnSortRendererControllerUpdated()
    {
        if (baseLayerRenderer != null && particleInstance != null)
        {
            var particleRenders = particleInstance.GetComponentsInChildren<ParticleSystemRenderer>();
            
            foreach (ParticleSystemRenderer render in particleRenders)
            {
                render.sortingLayerID = baseLayerRenderer.sortingLayerID;
                render.sortingOrder = baseLayerRenderer.sortingOrder + layerOffset;
            }
        }
    }
    
    void StopParticle (ParticleSystem particleToStop)
    {
        isPlaying = false;

        if (clearOnStop)
			particleToStop.Clear();
		
        particleToStop.Stop();
    }

    void PlayParticle (ParticleSystem particleToPlay)
    {
        isPlaying = true;

        // Scene objects have a scene name and prefab assets do not, so only prefabs reach the
        // instantiation branch.
        if (!string.IsNullOrEmpty(particleToPlay.gameObject.scene.name))
        {
            particleInstance = particleToPlay;
            particleInstance.Play(playWithChildren);
        }
        else
        {
            // With reuseParticle the previous instance survives and is replayed here instead of
            // being created again.
            if (particleInstance == null)
            {
                particleInstance = StreetUtils.InstantiateParticle(particleToPlay, particleParent);

                var originScale = particleInstance.transform.localScale;

                if (!useParticleParent)
                {
                    // 如果去掉parent，scale会变为1，所以需要先保存initialize scale，再转换parent，最后再赋值scale
                    particleInstance.transform.parent = null;
                    particleInstance.transform.localScale = originScale;
                }
                else
                {
                    // resetScaleByParent copies the parent's local scale onto the instance's local
                    // scale rather than combining them.
                    if (particleParent != null && resetScaleByParent)
                        particleInstance.transform.localScale = particleParent.localScale;
                }
            }

            particleInstance.Play(playWithChildren);
        }

        // Run after playing so a newly created instance gets the sorting layer and order at once.
        OnSortRendererControllerUpdated();

        // ? particleInstace new 的时候reset, reuse_particle ? while reset, 下次重新新建，否则reuse
        if (particleInstance != particleToPlay && reuseParticle == false)
            particleInstance = null;
    }
}
