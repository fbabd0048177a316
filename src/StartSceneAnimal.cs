/*
 * Drives a start-scene animal: Initialize sets up its visual, limb manager, optional basketball
 * animator and sorted-renderer controller, then applies the sorting settings and remembers them.
 * Each pose method pairs a limb animation with a face. Waving, jumping and throwing use Happy, and
 * the other poses use Normal; the basketball poses also drive the ball animator. Sorting changes
 * are clamped to an existing layer before they are pushed to the renderer controller.
 */
using EasyEditor;
using UnityEngine;

public class StartSceneAnimal : MonoBehaviour, IInitializeable
{
	[SerializeField]
	private StartSceneAnimalVisual visual;
	[SerializeField]
	private StartSceneAnimalLimpManager limpManager;
	[SerializeField]
	private StartSceneAnimalBasketballAnimator basketballAnimator;
	[SerializeField]
	private SortedRendererController sortedRendererController;
	[SerializeField]
	protected AnimalSortingSettings sortingSettings;
	/// <summary>
	/// Snapshot of sortingSettings taken at the end of Initialize, after validation, so
	/// ApplyDefaultSortingSettings can restore the starting layer and order.
	/// </summary>
	protected AnimalSortingSettings defaultSortingSettings;

	public void Initialize()
	{
		visual.Initialize();
		limpManager.Initialize();

		if (basketballAnimator != null)
		{
			basketballAnimator.Initialize();
		}
			
		sortedRendererController.Initialize();
		ApplySortingSettings();
		defaultSortingSettings = sortingSettings;
	}

	[Inspector]
	private void ApplySortingSettings()
	{
		// Outside play mode the controller is initialized here so it is ready before the layer and
		// order are set; in play mode Initialize does this before calling this method.
		if (!Application.isPlaying)
		{
			sortedRendererController.Initialize();
		}

		sortingSettings = ValidateSortingSettings(sortingSettings);
		sortedRendererController.SetSortingLayerAndRelativeSortingOrder(sortingSettings.sortingLayerValue, sortingSettings.sortingOrder);
	}

	private AnimalSortingSettings ValidateSortingSettings(AnimalSortingSettings sortingSettings)
	{
		// The struct is passed as a copy, so the clamped values only take effect once the caller
		// stores the return value. Example: with three sorting layers, a value of 5 becomes 2 and
		// the name is read from layers[2].
		sortingSettings.sortingLayerValue = Mathf.Clamp(sortingSettings.sortingLayerValue, 0, SortingLayer.layers.Length - 1);
		sortingSettings.sortingLayerName = SortingLayer.layers[sortingSettings.sortingLayerValue].name;
		return sortingSettings;
	}

	public void ApplyDefaultSortingSettings()
	{
		sortingSettings = defaultSortingSettings;
		ApplySortingSettings();
	}

	public void SetSortingLayerAndRelativeSortingOrder(int sortingLayerValue, int sortingOrder)
	{
		// Both values are written into the stored settings before validation, so a later
		// ApplySortingSettings reuses them until ApplyDefaultSortingSettings restores the
		// snapshot.
		sortingSettings.sortingLayerValue = sortingLayerValue;
		sortingSettings.sortingOrder = sortingOrder;
		sortingSettings = ValidateSortingSettings(sortingSettings);
		sortedRendererController.SetSortingLayerAndRelativeSortingOrder(sortingSettings.sortingLayerValue, sortingSettings.sortingOrder);
	}

	public void SetFace(AnimalFaceType faceType)
	{
		visual.SetFace(faceType);
	}

	public void Walk()
	{
		limpManager.AnimateWalking();
		visual.SetFace(AnimalFaceType.Normal);
	}

	public void Stand()
	{
		limpManager.AnimateToDefaultPose();
		visual.SetFace(AnimalFaceType.Normal);
	}

	public void WaveLeft()
	{
		limpManager.AnimateWaving(true);
		visual.SetFace(AnimalFaceType.Happy);
	}

	public void WaveRight()
	{
		limpManager.AnimateWaving(false);
		visual.SetFace(AnimalFaceType.Happy);
	}

	public void WaveBothHands()
	{
		limpManager.AnimateWavingBothHands();
		visual.SetFace(AnimalFaceType.Happy);
	}

	public void Jump()
	{
		limpManager.AnimateJumping();
		visual.SetFace(AnimalFaceType.Happy);
	}

	public void PlayBasketballDown()
	{
		limpManager.AnimatePlayingBasketballDown();
		visual.SetFace(AnimalFaceType.Normal);
		basketballAnimator.AnimatePlaying();
	}

	public void PlayBasketballUp()
	{
		limpManager.AnimatePlayingBasketballUp();
		visual.SetFace(AnimalFaceType.Happy);
		basketballAnimator.AnimateThrowing();
	}

	public void HoldBasketball()
	{
		basketballAnimator.PutBallInHand();
		limpManager.AnimateToDefaultPose();
		visual.SetFace(AnimalFaceType.Normal);
	}

	[System.Serializable]
	protected struct AnimalSortingSettings
	{
		[ReadOnly]
		public string sortingLayerName;
		public int sortingLayerValue;
		public int sortingOrder;
	}
}
