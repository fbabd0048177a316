/*
 * Raises or lowers the bath water's local y between the empty and full positions with a tween,
 * playing the "Bath" sound while it moves.
 */
using DG.Tweening;
using UnityEngine;

public class StreetHouse1BathWater : MonoBehaviour, IInitializeable {

	[SerializeField]
	private float fulledPositionY;
	[SerializeField]
	private float emptyPositionY;
	[SerializeField]
	private float duration;
	private float totalMovedDistance;
	private Tweener tween;
	private int soundID;

	#region Implementation of IInitializeable

	/// <inheritdoc />
	public void Initialize()
	{
		totalMovedDistance = fulledPositionY - emptyPositionY;
	}

	#endregion
	private void OnDestroy()
	{
		if (tween != null && tween.IsActive())
		{
			tween.Kill();
		}
	}

	public bool isHasWater
	{
		// Counts as having water when the level is more than 0.1 above the empty position.
		get { return transform.localPosition.y - emptyPositionY > 0.1f; }
	}

	public void IncreaseWater()
	{
		float distance = fulledPositionY - transform.localPosition.y;
		StartMoving(distance, fulledPositionY, Ease.OutQuad);
	}

	public void ReduceWater()
	{
		float distance = transform.localPosition.y - emptyPositionY;
		StartMoving(distance, emptyPositionY, Ease.InQuad);
	}

	private void StartMoving(float distance, float targetposition, Ease ease )
	{
		LocalSceneManager.Instance.SoundPlayer.Stop("Bath", -1f);
		LocalSceneManager.Instance.SoundPlayer.Play("Bath", transform);

		// Duration is scaled by the share of the full range still to cover. With full 2, empty 0
		// and duration 4, rising from 0.5 covers 1.5 and takes 3 s.
		float correspondingDuration = distance/totalMovedDistance*duration;
		// A tween that is still playing is killed, so the new target replaces it.
		if (tween != null && tween.IsPlaying())
		{
			tween.Kill();
		}
		tween = transform.DOLocalMoveY(targetposition, correspondingDuration);
		tween.SetEase(ease);
		tween.OnComplete(WaterMovingFinished);
	}

	private void WaterMovingFinished()
	{
		LocalSceneManager.Instance.SoundPlayer.Stop("Bath", -1f);
	}
}
