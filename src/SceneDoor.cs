/*
 * Runs a door that opens and closes by touch and leads to another scene when its entrance is
 * touched while open. Each of the three touch receivers gets a helper that switches its colliders.
 * That way only the receivers that fit the current state respond: the open-door receiver and the
 * entrance while open, the closed-door receiver while closed. A toggle plays all door animators,
 * plays a sound and switches the colliders. Each animator pauses at the configured open frame,
 * which ends the animating state; touches are ignored until then.
 */
using System.Collections.Generic;
using ZenvoRix;
using EasyEditor;
using SVGImporter;
using UnityEngine;

public class SceneDoor : ObjectBase
{
    [EasyEditor.Inspector(group = "Door sounds")]
    [SerializeField]
    private string soundOpening = string.Empty;
    
    [SerializeField]
    private string soundClosing = string.Empty;
    
    [SerializeField, EasyEditor.Inspector(group = "Door receivers")]
    private DPRaycastReceiver receiverDoorOpen = null;

    [SerializeField]
    private DPRaycastReceiver receiverDoorClosed = null;

    [SerializeField]
    private DPRaycastReceiver receiverEntrance = null;

    [EasyEditor.Inspector(group = "Extra colliders to disable when closed")]
    [SerializeField]
    private Collider2D[] extraColliders = null;

    private SceneDoorReceiverHelper helperDoorOpen;
    private SceneDoorReceiverHelper helperDoorClosed;
    private SceneDoorReceiverHelper helperEntrance;

    [EasyEditor.Inspector(group = "Door animators")]
    [SerializeField]
    private List<StreetSVGAnimator> animators = new List<StreetSVGAnimator>();

    /// <summary>
    /// Frame index at which the opening animation pauses. The default, int.MinValue, makes the
    /// editor show this error until a real value is entered.
    /// </summary>
    [EasyEditor.Message(text = "Input the correct number of frames in the door opening animation.",
        messageType = MessageType.Error, method = "IsDoorOpenFrameCountInsane")]
    [SerializeField]
    private int animationDoorOpenFrameCount = int.MinValue;

    private bool isOpen = false;
    private bool isAnimating = false;

    private int soundID = -1;
    private SceneSwitcher sceneSwitcher;

    public bool IsOpen { get { return isOpen; } }

    #region Overrides of ObjectBase

    /// <inheritdoc />
    public override void Initialize()
    {
        base.Initialize();

        sceneSwitcher = GetComponent<SceneSwitcher>();

        if (Application.isPlaying)
        {
            InitializeHelper(receiverDoorOpen, HandleDoorOnTouch, out helperDoorOpen);
            InitializeHelper(receiverDoorClosed, HandleDoorOnTouch, out helperDoorClosed);
            InitializeHelper(receiverEntrance, HandleEntranceOnTouch, out helperEntrance);
            // isOpen is false here, so the door starts closed, with the open-door and entrance
            // receivers and the extra colliders off.
            ToggleHelpers(isOpen);

            ToggleExtraColliders(isOpen);
        }
    }

    #endregion

    /// <summary>
    /// helper stays null when no receiver is assigned. Removing before adding keeps a repeated call
    /// from subscribing the handler twice. The helper is added to the receiver's object and records
    /// the colliders it has at that moment.
    /// </summary>
    private void InitializeHelper(DPRaycastReceiver receiver, DPRaycastReceiver.TouchHandler OnTouchHandler, out SceneDoorReceiverHelper helper)
    {
        helper = null;
        if (receiver != null)
        {
            receiver.OnTouch -= OnTouchHandler;
            receiver.OnTouch += OnTouchHandler;

            helper = receiver.gameObject.AddComponent<SceneDoorReceiverHelper>();
            helper.Initialize();
        }
    }

    private bool IsDoorOpenFrameCountInsane()
    {
        // True shows the error. With 10 frames, a count of 12 is flagged since 10 <= 12, a count
        // of 5 passes, and any count of zero or below is flagged.
        var result = true;

        if (animationDoorOpenFrameCount > 0 && animators[0] != null)
        {
            result = animators[0].frames.Length <= animationDoorOpenFrameCount;
        }

        return result;
    }

    private void HandleDoorOnTouch(DPRaycastHit touch)
    {
        if (!isAnimating)
        {
            ToggleDoor();
        }
    }

    private void HandleEntranceOnTouch(DPRaycastHit touch)
    {
        if (!isAnimating)
        {
            if (isOpen)
            {
                sceneSwitcher.GoToScene();
            }
        }
    }

    #region Door toggling

    private void ToggleDoor()
    {
        isOpen = !isOpen;
        PlayDoorAnimation();
        PlayDoorSound(isOpen);

        // Receivers switch right away here and again when the open frame is reached.
        ToggleHelpers(isOpen);

        ToggleExtraColliders(isOpen);
    }

    private void ToggleHelpers(bool isOpen)
    {
        if (isOpen)
        {
            helperDoorOpen.EnableReceiver();
            helperDoorClosed.DisableReceiver();
            helperEntrance.EnableReceiver();
        }
        else
        {
            helperDoorOpen.DisableReceiver();
            helperDoorClosed.EnableReceiver();
            helperEntrance.DisableReceiver();
        }
    }

    private void PlayDoorAnimation()
    {
        StreetSVGAnimator doorOpenAnimator = null;

        // Each animator gets the frame listener, removed first so it is never added twice, and is
        // started. After the loop, doorOpenAnimator holds the last animator in the list.
        for (var i = 0; i < animators.Count; i++)
        {
            doorOpenAnimator = animators[i];
            doorOpenAnimator.onFrameChange.RemoveListener(OnDoorAnimationFrameChange);
            doorOpenAnimator.onFrameChange.AddListener(OnDoorAnimationFrameChange);
            doorOpenAnimator.Play();
        }

        // Only the last animator reports completion, and isAnimating is set only if the list had
        // at least one animator.
        if (doorOpenAnimator != null)
        {
            doorOpenAnimator.onComplete.RemoveListener(OnDoorAnimationComplete);
            doorOpenAnimator.onComplete.AddListener(OnDoorAnimationComplete);

            isAnimating = true;
        }
    }

    private void StopDoorAnimation()
    {
        StreetSVGAnimator doorOpenAnimator = null;

        for (var i = 0; i < animators.Count; i++)
        {
            doorOpenAnimator = animators[i];
            doorOpenAnimator.Stop();
        }

        if (doorOpenAnimator != null)
        {
            isAnimating = false;
        }
    }

    private void OnDoorAnimationFrameChange(StreetSVGAnimator animator, int frameIndex)
    {
        // Every animator carries this listener, so each pauses on its own at the open frame. The
        // first to get there clears isAnimating and refreshes the receivers; later ones find the
        // flag already false.
        if (IsDoorOpenFrame(frameIndex))
        {
            animator.onFrameChange.RemoveListener(OnDoorAnimationFrameChange);
            animator.Pause();

            if (isAnimating)
            {
                isAnimating = false;

                ToggleHelpers(isOpen);
            }
        }
    }

    private bool IsDoorOpenFrame(int frameIndex)
    {
        return animationDoorOpenFrameCount == frameIndex;
    }

    private void OnDoorAnimationComplete(StreetSVGAnimator animator)
    {
        // The listener removes itself before all animators are stopped, so the next toggle can add
        // it again.
        animator.onComplete.RemoveListener(OnDoorAnimationComplete);

        StopDoorAnimation();
    }

    private void PlayDoorSound(bool isOpen)
    {
        if (LocalSceneManager.Instance.SoundPlayer != null)
        {
            LocalSceneManager.Instance.SoundPlayer.Stop(soundID, -1f);
            // The previous sound is stopped first; soundID is -1 before any sound has played.
            soundID = LocalSceneManager.Instance.SoundPlayer.Play(isOpen ? soundOpening : soundClosing, transform);
        }
    }

    private void ToggleExtraColliders(bool on)
    {
        for (int i = 0; i < extraColliders.Length; i++)
        {
            if (extraColliders[i] != null)
            {
                extraColliders[i].enabled = on;
            }
        }
    }
    #endregion

    /// <summary>
    /// Collects the Collider2D components on its receiver's object in Initialize and switches all
    /// of them together. Initialize must run before EnableReceiver or DisableReceiver.
    /// </summary>
    private class SceneDoorReceiverHelper : MonoBehaviour, IInitializeable
    {
        private List<Collider2D> receiverColliders;

        #region Implementation of IInitializeable

        /// <inheritdoc />
        public void Initialize()
        {
            receiverColliders = new List<Collider2D>(GetComponents<Collider2D>());
        }

        #endregion


        public void EnableReceiver()
        {
            ToggleReceiver(true);
        }

        public void DisableReceiver()
        {
            ToggleReceiver(false);
        }

        private void ToggleReceiver(bool isEnabled)
        {
            for (int i = 0; i < receiverColliders.Count; i++)
            {
                receiverColliders[i].enabled = isEnabled;
            }
        }
    }
}
