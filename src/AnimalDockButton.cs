/*
 * Slides the animal dock and its animals on and off screen when toggled, and swaps the button icon
 * once the slide ends. Open and Close ignore calls while a slide runs. Each tweens the dock to its
 * shown or hidden Y, moves every docked animal with a tween timed by its distance from center,
 * then starts one of two coroutines. An open dock closes itself after ten idle seconds, and this
 * countdown restarts whenever the scroll view is touched; a closed dock starts a looping scale
 * hint on the button after ten seconds. The dock starts open and is closed without sound once the
 * scene is initialized.
 */
using DG.Tweening;

public class AnimalDockButton : UnityEngine.MonoBehaviour, IInitializeable
{
    /// <summary>
    /// Starts true so the silent Close at scene start isn't ignored.
    /// </summary>
    private bool isOpen = true;
    private bool isAnimating = false;
    private bool initialized = false;

    [UnityEngine.SerializeField]
    private AnimalDockArea animalDockArea;

    [UnityEngine.SerializeField]
    private DPScrollView dpScrollView;

    [UnityEngine.SerializeField]
    private SVGImporter.SVGRenderer svgRender;

    [UnityEngine.SerializeField]
    private SVGImporter.SVGAsset svgOpen;

    [UnityEngine.SerializeField]
    private SVGImporter.SVGAsset svgClose;

    [UnityEngine.SerializeField]
    private UnityEngine.Transform animalDock;

    [UnityEngine.SerializeField]
    private float dockPosY = -9.21f;

    [UnityEngine.SerializeField]
    private UnityEngine.Transform animalContainer;

    [UnityEngine.SerializeField]
    private float animalContainerPosY = -0.8f;

    [UnityEngine.SerializeField]
    private float dockHidePosY = -11f;

    [UnityEngine.SerializeField]
    private float animalHidePosY = -4.7f;

    [UnityEngine.SerializeField]
    private float openDuration = 0.7f;

    [UnityEngine.SerializeField]
    private float closeDuration = 0.7f;

    [UnityEngine.SerializeField]
    private UnityEngine.AnimationCurve tipCurve;

    [UnityEngine.SerializeField]
    private ZenvoRix.SoundPlayer soundPlayer;

    private System.Collections.IEnumerator closeCheckIEnumerator;

    private System.Collections.IEnumerator openCheckIEnumerator;

    private System.Collections.Generic.List<DG.Tweening.Tweener> listTweener;
    private DG.Tweening.Tweener openCloseTweener;
    private DG.Tweening.Tweener openCloseAnimalTweener;
    private DG.Tweening.Tweener scaleTweener;

    private void OnDestroy()
    {
        // Kills any animal slide tweens still running so none of their callbacks fire after the
        // object is gone.
        if (listTweener != null)
        {
            foreach (var tweener in listTweener)
            {
                tweener.Kill();
            }

            listTweener.Clear();
        }
        
        TryKillCurrentMoveTweens();
        StopIEnumerators();
    }

    private void TryKillCurrentMoveTweens()
    {
        if (openCloseTweener != null)
            openCloseTweener.Kill();

        if (openCloseAnimalTweener != null)
            openCloseAnimalTweener.Kill();
    }

    public void Initialize()
    {
        // Repeat calls are ignored, which keeps the scene listener from being added twice.
        if (initialized)
            return;

        initialized = true;
        LocalSceneManager.Instance.OnSceneInitialized += OnSceneInitialized;
        listTweener = new System.Collections.Generic.List<DG.Tweening.Tweener>();
    }

    public void Toggle()
    {
        if (isOpen == true)
        {
            Close();
        }
        else
        {
            Open();
        }
    }

    /// <summary>
    /// Using first touch scrolling behaviour for auto hide
    /// </summary>
    private void OnSceneInitialized()
    {
        Close(false);

        // Listeners and sound setup are skipped outside play mode.
        if (UnityEngine.Application.isPlaying)
        {
            dpScrollView.signalTouch.AddListener(ResetCloseCheck);
            dpScrollView.signalTouchUp.AddListener((float v) => ResetCloseCheck());
            soundPlayer.Initialize();
        }
    }

    private void Open(bool playSound = true)
    {
        if (isOpen || isAnimating)
            return;

        // The drop area's collider is on only while the dock is open, and ToggleArea stays off
        // until the slide ends.
        animalDockArea.AreaCollider.enabled = true; 
        isOpen = true;
        isAnimating = true;
        animalDockArea.ToggleArea(false);
        openCloseTweener = animalDock.DOLocalMoveY(dockPosY, openDuration).OnComplete(OnAnimationFinish);
        // Animals go to local Y 0.
        MoveAnimals(0, true);
        StopIEnumerators();
        closeCheckIEnumerator = CloseCheck();
        StartCoroutine(closeCheckIEnumerator);

        if (playSound)
        {
            soundPlayer.Play("AnimalDockButton");
            soundPlayer.Play("AnimalDock");
        }            
    }

    private void Close(bool playSound = true)
    {
        if (isOpen == false || isAnimating)
            return;

        animalDockArea.AreaCollider.enabled = false;
        isOpen = false;
        isAnimating = true;
        animalDockArea.ToggleArea(false);
        openCloseTweener = animalDock.DOLocalMoveY(dockHidePosY, closeDuration).OnComplete(OnAnimationFinish);
        // Animals go to the hide Y relative to the container, which with the defaults is -4.7 -
        // (-0.8) = -3.9.
        MoveAnimals(animalHidePosY - animalContainerPosY, false);
        StopIEnumerators();
        openCheckIEnumerator = OpenCheck();
        StartCoroutine(openCheckIEnumerator);

        if (playSound)
        {
            soundPlayer.Play("AnimalDockButton");
            soundPlayer.Play("AnimalDock");
        }
    }

    private void MoveAnimals(float targetY, bool isOpen)
    {
        bool isEven = animalDockArea.PossessedObjects.Count % 2 == 0;
        float divider = animalDockArea.AnimalWidth * (isEven ? 1 : 2);

        foreach (var saveObj in animalDockArea.PossessedObjects)
        {
            var dpScrollChild = saveObj.GetComponent<DPScrollViewChild>();

            if (dpScrollChild != null)
            {
                dpScrollChild.DIsable();
            }

            // Finishes any layout tween first so the vertical slide starts from the settled spot.
            saveObj.transform.DOComplete(true);
            // In an even row of width 2.5, x=3.75 gives 1.5-1=0.5 and x=1.25 gives -0.5. With 0.7
            // seconds these slides take 0.4 and 0.3 seconds, so outer animals arrive last.
            float delayTime = UnityEngine.Mathf.Abs(saveObj.transform.localPosition.x) / divider;
            delayTime = isEven ? delayTime - 1 : delayTime;

            var itemDraggable = saveObj as ItemDraggable;
            itemDraggable.Drag.enabled = false;
            // Input is blocked during every slide.
            itemDraggable.Drag.Settings.raycastReceivers[0].GetComponent<UnityEngine.Collider2D>().enabled = false;
            
            var currentDuration = isOpen ? openDuration : closeDuration;

            var tweener = saveObj.transform.
                DOLocalMoveY(targetY, delayTime * 0.1f + currentDuration * 0.5f);

            listTweener.Add(tweener);
            
            // Only opening slides turn input back on, each as its own tween ends, so animals in a
            // closed dock stay locked.
            if (isOpen)
            {
                tweener.OnComplete(
                () =>
                {
                    listTweener.Remove(tweener);
                    itemDraggable.Drag.enabled = true;
                    itemDraggable.Drag.Settings.raycastReceivers[0].GetComponent<UnityEngine.Collider2D>().enabled = true;
                });
            }
        }
    }

    private void OnAnimationFinish()
    {
        isAnimating = false;
        // The drop area comes back only if the dock ended open.
        animalDockArea.ToggleArea(isOpen);
        openCloseTweener = null;
        // The icon is swapped only after the slide, so it matches the settled state.
        svgRender.vectorGraphics = isOpen ? svgClose : svgOpen;
    }

    private void StopIEnumerators()
    {
        this.StopIEnumerator(closeCheckIEnumerator);
        this.StopIEnumerator(openCheckIEnumerator);
        closeCheckIEnumerator = null;
        openCheckIEnumerator = null;
        // Stopping either check also removes the scale hint and resets the button scale to one.
        ResetScale();
    }

    private void ResetCloseCheck()
    {
        // Only a running close check is restarted, so touches while the dock is closed do nothing
        // here.
        if (closeCheckIEnumerator != null)
        {
            StopCoroutine(closeCheckIEnumerator);
            closeCheckIEnumerator = CloseCheck();
            StartCoroutine(closeCheckIEnumerator);
        }
    }

    private System.Collections.IEnumerator CloseCheck()
    {
        // The idle countdown starts only once the scroll view is released.
        while (dpScrollView.IsTouched)
            yield return null;

        yield return new UnityEngine.WaitForSeconds(10f);
        Close();
    }

    private System.Collections.IEnumerator OpenCheck()
    {
        yield return new UnityEngine.WaitForSeconds(10f);
        // After ten closed seconds the button loops forever, yoyoing between its scale and 1.001
        // on the Y axis and shaped by tipCurve, until ResetScale kills it.
        scaleTweener = transform.DOScaleY(1.001f, 2f).SetEase(tipCurve).SetLoops(-1, DG.Tweening.LoopType.Yoyo);
    }

    private void ResetScale()
    {
        if (scaleTweener != null)
            scaleTweener.Kill();

        transform.localScale = UnityEngine.Vector3.one;
    }
}
