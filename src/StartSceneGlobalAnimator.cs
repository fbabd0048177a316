using System;
using Starter = DRATEREX.Starter2.DPStarter;
using UnityEngine;
using ZenvoRix;

/// <summary>
/// Base of a start scene's intro. Once the starter has let go (or at once without one) the
/// intro plays; a touch while it may still be skipped closes the shutter and jumps to the end
/// pose. The logo and the play button come in at the end; Play takes the player on through the
/// scene switcher.
/// </summary>
public abstract class StartSceneGlobalAnimator : MonoBehaviour, IInitializeable
{
    [SerializeField]
    private StartSceneAnimatorLogo animatorLogo;

    [SerializeField]
    private StartSceneAnimatorPlayButton animatorPlayButton;

    [SerializeField]
    private SceneSwitcher sceneSwitcher;

    /// <summary>
    /// The play button's touch area: a tap on it plays.
    /// </summary>
    [SerializeField]
    private DPRaycastReceiver playButtonReceiver;

    protected bool isSkippable;

    private bool isListeningToTouch;

    protected virtual void Start()
    {
        Initialize();

        if (Starter.IsPresent)
        {
            Starter.Instance.OnReleaseComplete += StartAnimation;
            Starter.Instance.Release();
        }
        else
        {
            StartAnimation();
        }
    }

    protected virtual void OnDestroy()
    {
        if (Starter.IsPresent)
        {
            Starter.Instance.OnReleaseComplete -= StartAnimation;
        }
        ListenToTouch(false);
        if (playButtonReceiver != null)
        {
            playButtonReceiver.OnTouchAndRelease -= HandleOnPlayButtonTouched;
        }
    }

    public virtual void Initialize()
    {
        isSkippable = false;

        if (playButtonReceiver != null)
        {
            playButtonReceiver.OnTouchAndRelease -= HandleOnPlayButtonTouched;
            playButtonReceiver.OnTouchAndRelease += HandleOnPlayButtonTouched;
        }

        if (animatorLogo != null)
        {
            animatorLogo.Initialize();
        }
        if (animatorPlayButton != null)
        {
            animatorPlayButton.Initialize();
        }
    }

    public virtual void StartAnimation()
    {
        isSkippable = true;
        ListenToTouch(true);
    }

    /// <summary>
    /// Past this point the intro is no longer skipped; the logo and the play button come in.
    /// </summary>
    public virtual void EndAnimation()
    {
        isSkippable = false;
        ListenToTouch(false);

        if (animatorLogo != null)
        {
            animatorLogo.AnimateIn();
        }
        if (animatorPlayButton != null)
        {
            animatorPlayButton.AnimateIn();
        }
    }

    /// <summary>
    /// The end pose at once: the timed steps still pending are dropped.
    /// </summary>
    public virtual void ShowFinalAnimationImmediately()
    {
        CancelInvoke();
        isSkippable = false;
        ListenToTouch(false);

        if (animatorLogo != null)
        {
            animatorLogo.ShowImmediately();
        }
        if (animatorPlayButton != null)
        {
            animatorPlayButton.ShowImmediately();
        }
    }

    /// <summary>
    /// Skips the intro while that is still possible.
    /// </summary>
    private void Skip()
    {
        if (isSkippable)
        {
            SkipAnimation(null, null);
        }
    }

    /// <summary>
    /// Leaves for the next scene once the play button has gone; ignored while a scene loads.
    /// </summary>
    public void Play()
    {
        if (TownLoader.IsLoading() || sceneSwitcher == null)
        {
            return;
        }

        Skip();

        if (animatorPlayButton != null)
        {
            animatorPlayButton.AnimateOut(sceneSwitcher.GoToScene);
        }
        else
        {
            sceneSwitcher.GoToScene();
        }
    }

    /// <summary>
    /// Stops the intro's timed steps; a subclass hides the jump to the end pose (a shutter) and
    /// calls HandleOnShutterAnimatedIn while it is hidden.
    /// </summary>
    protected virtual void SkipAnimation(Action OnAnimationSkippingInProgress, Action OnAnimationSkipped)
    {
        isSkippable = false;
        ListenToTouch(false);
        CancelInvoke();
    }

    protected void HandleOnShutterAnimatedIn(Action OnAnimationSkippingInProgress)
    {
        ShowFinalAnimationImmediately();

        if (OnAnimationSkippingInProgress != null)
        {
            OnAnimationSkippingInProgress();
        }
    }

    /// <summary>
    /// The intro's last step.
    /// </summary>
    protected virtual void CloseDoor()
    {
        isSkippable = false;
    }

    private void ListenToTouch(bool listen)
    {
        if (listen == isListeningToTouch || (!listen && !DPInput.HasInstance))
        {
            return;
        }
        isListeningToTouch = listen;

        if (listen)
        {
            DPInput.Instance.OnTouchDown += HandleOnTouchDown;
        }
        else
        {
            DPInput.Instance.OnTouchDown -= HandleOnTouchDown;
        }
    }

    private void HandleOnPlayButtonTouched(DPRaycastHit hit)
    {
        Play();
    }

    private void HandleOnTouchDown(DPTouch touch)
    {
        Skip();
    }
}
