/*
 * A roller-skate slot whose single clip is held paused at 0.5 seconds until an item settles, then
 * runs with a sound and a happy face. After the action is interrupted, the clip keeps running
 * until PlayToMiddle is called, which freezes it and stops the sound.
 */
using UnityEngine;

public class StreetParkSkate : ActionAreaAttachSlot
{
	[SerializeField]
	private Animation animation;
	private string clipName;
	private bool onDestroy;

	public bool isPlaying = true;
	int soundID = -1;

	public override void Initialize()
	{
		base.Initialize();
		clipName = animation.clip.name;
		animation[clipName].time = 0.5f;
		animation[clipName].speed = 0f;
		animation.Play();
	}

	protected override void OnDestroy()
	{
		base.OnDestroy();
		onDestroy = true;
	}

	protected override void OnItemPositioned(ItemDraggable itemDraggable)
	{
		base.OnItemPositioned(itemDraggable);
		// The item is cast to Animal, so only animals can settle here.
		isPlaying = true;
		PlayAnimation();
		((Animal)itemDraggable).AnimalVisual.SetFace(AnimalFaceType.Happy);
	}

	protected override void OnActionInterrupted(ItemDraggable itemDraggable)
	{
		base.OnActionInterrupted(itemDraggable);
		isPlaying = false;

		if (!onDestroy)
		{
			((Animal)itemDraggable).AnimalVisual.SetFace(AnimalFaceType.Normal);
		}
	}

	private void PlayAnimation()
	{
		soundID = LocalSceneManager.Instance.SoundPlayer.Play("Rollerskate", transform);
		animation[clipName].speed = 1f;
	}

	private void StopAnimation()
	{
		LocalSceneManager.Instance.SoundPlayer.Stop(soundID);
		animation[clipName].speed = 0f;
	}

	public void PlayToMiddle()
	{
		if (!isPlaying)
		{
			StopAnimation();
		}
	}
}
