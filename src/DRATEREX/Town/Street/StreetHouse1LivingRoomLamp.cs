/*
 * Switches a room lamp on or off. The light controller, a top light object, a particle effect and
 * a tweened pull-rope move all follow the isOpen flag. That flag is serialized so a scene can
 * start with the lamp on, and Toggle picks Open or Close from it.
 */
using DG.Tweening;
using DRATEREX.Town.Core;
using UnityEngine;

namespace DRATEREX.Town.Street
{
	public class StreetHouse1LivingRoomLamp : MonoBehaviour
	{
		[SerializeField] private Transform  lampRope;
		[SerializeField] private GameObject topLight;

		[SerializeField] private LightController lightController;

		[SerializeField] private Transform ropeOpenPosition;
		[SerializeField] private Transform ropeClosePosition;
		
		[SerializeField] private SimpleParticlePlayer simpleParticlePlayer;

		[SerializeField] private bool isOpen;

		/// <summary>
		/// Kept so a running rope tween can be killed before a new one starts or when the lamp is
		/// destroyed.
		/// </summary>
		private Tweener ropeTweener;

		private void OnDestroy()
		{
			TryKillTweener();
		}

		private void TryKillTweener()
		{
			if (ropeTweener != null)
			{
				ropeTweener.Kill();
			}
		}
		public void Toggle()
		{
			if(isOpen)
			{
				Close();
			}else
			{
				Open();
			}
		}

		public void Open()
		{
			isOpen = true;
			lightController.Light();
			topLight.SetActive(true);
			
			TryKillTweener();
			// The previous tween is killed first so two tweens never drive lampRope at once. The
			// rope moves to the open marker's local position over 0.2 seconds with an OutBack
			// overshoot.
			ropeTweener = lampRope.DOLocalMove(ropeOpenPosition.localPosition, 0.2f).SetEase(Ease.OutBack);

			simpleParticlePlayer.Play();
			
			LocalSceneManager.Instance.SoundPlayer.Play("Lamp", transform);
		}

		public void Close()
		{
			isOpen = false;
			lightController.Dark();
			topLight.SetActive(false);

			TryKillTweener();
			ropeTweener = lampRope.DOLocalMove(ropeClosePosition.localPosition, 0.2f).SetEase(Ease.OutBack);
			
			simpleParticlePlayer.Stop();
			
			// The same Lamp sound plays for both on and off.
			LocalSceneManager.Instance.SoundPlayer.Play("Lamp", transform);
		}
	}
}
