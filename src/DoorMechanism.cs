/*
 * Keeps a door's open state, its SVG animation, the action areas usable only while it is open, and
 * its open and close sounds in step. In play mode the serialized state is applied once the scene
 * reports it is initialized. After that, ToggleDoor changes the state, but refuses while the
 * animation runs or when the state would not change. Virtual members let subclasses replace the
 * visual and area handling.
 */
using SVGImporter;
using UnityEngine;
using UnityEngine.Events;

public class DoorMechanism : MonoBehaviour, IInitializeable
{
	[SerializeField]
	protected bool isOpen;

	[SerializeField]
	private ActionArea[] disabledAreasWhenClosed;

	[SerializeField]
	protected StreetSVGAnimator animation;

	protected bool isAnimating;

	[SerializeField]
	private string openSound;

	[SerializeField]
	private string closeSound;

	private int soundID = -1;

	[SerializeField]
	private UnityEvent OnDoorOpen;

	[SerializeField]
	private UnityEvent OnDoorClose;

	public bool IsAnimating
	{
		get { return isAnimating; }
	}

	public bool IsOpen
	{
		get { return isOpen; }
	}

	#region Implementation of IInitializeable

	public virtual void Initialize()
	{
		if (Application.isPlaying)
		{
			LocalSceneManager.Instance.OnSceneInitialized += OnSceneInitialized;
		}
	}

	#endregion

	private void OnSceneInitialized()
	{
		ToggleVisual();
		ToggleAreas();
	}

	public void ToggleDoor(bool isOpen)
	{
		if (isAnimating || this.isOpen == isOpen)
		{
			return;
		}

		this.isOpen = isOpen;

		ToggleVisual();
		ToggleAreas();
		ToggleSound();

		if (this.isOpen)
		{
			OnDoorOpen.Invoke();
		}
		else
		{
			OnDoorClose.Invoke();
		}
	}

	public virtual void ToggleDoor()
	{
		if (!isAnimating)
		{
			ToggleDoor(!isOpen);
		}
	}

	protected virtual void ToggleVisual()
	{
		if (animation != null)
		{
			// The animation runs one way for opening and the other for closing. The completion
			// listener added here removes itself, so listeners do not pile up across toggles.
			animation.direction = isOpen;
			animation.Play();
			isAnimating = true;
			animation.onComplete.AddListener(OnAnimationComplete);
		}
	}

	private void OnAnimationComplete(StreetSVGAnimator streetSVGAnimator)
	{
		isAnimating = false;
		animation.onComplete.RemoveListener(OnAnimationComplete);
	}

	protected virtual void ToggleAreas()
	{
		foreach (var actionArea in disabledAreasWhenClosed)
		{
			actionArea.ToggleArea(isOpen);
		}
	}

	private void ToggleSound()
	{
		if (LocalSceneManager.Instance.SoundPlayer != null)
		{
			// Any sound left over from the previous toggle is stopped first; soundID is -1 before
			// anything has played.
			LocalSceneManager.Instance.SoundPlayer.Stop(soundID, -1f);
			if (isOpen)
			{
				soundID = LocalSceneManager.Instance.SoundPlayer.Play(openSound, transform);
			}
			else
			{
				soundID = LocalSceneManager.Instance.SoundPlayer.Play(closeSound, transform);
			}
		}
	}
}
