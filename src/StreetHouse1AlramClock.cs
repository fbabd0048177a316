/*
 * Rings a draggable alarm clock 0.2 s after each drag start by playing its animation, its particle
 * and its first custom sound. All of them stop after the length of that sound's first clip.
 */
using UnityEngine;

public class StreetHouse1AlramClock : ItemDraggable {

	[SerializeField]
	private Animation animation;
	[SerializeField]
	private EffectController particle;

	private int soundID = -1;

	#region Implementation of ItemDraggable

	/// <inheritdoc />
	protected override void HandleOnDragStartSpecificActions()
	{
		base.HandleOnDragStartSpecificActions();

		// Cancelling first leaves only one pending call when drags start in quick succession.
		CancelInvoke("PlayAnimation");
		Invoke("PlayAnimation", 0.2F);
	}

	#endregion

	private void PlayAnimation()
	{
		if (!animation.isPlaying)
		{
			animation.Play();
			particle.Play(0f);
			soundID = ItemSoundManager.Instance.PlayCustomItemSound(customSounds[0].name, transform, true);
			Invoke("StopAnimation", customSounds[0].audioClips[0].length);
		}
	}

	private void StopAnimation()
	{
		animation.Stop();
		particle.Stop();
		// The animated transform's rotation is set back to zero after stopping.
		animation.transform.localEulerAngles = Vector3.zero;
		if (soundID != -1)
		{
			ItemSoundManager.Instance.StopCustomItemSound(soundID);
		}
		soundID = -1;
	}

	private void OnDisable()
	{
		if (soundID != -1)
		{
			ItemSoundManager.Instance.StopCustomItemSound(soundID);
		}
	}
}
