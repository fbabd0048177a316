/*
 * Drives the start-scene car through its inherited start and final points. It moves the car in
 * with a bounce and a tilt, opens and closes its door, and drives it back out to the start point.
 * The car's own body, particle and tire effects are left to the car component. Each movement kills
 * the inherited animatorTween first, so only one movement tween runs at a time.
 */
using System;

using UnityEngine;
using DG.Tweening;

using DRATEREX.Town.Core;

namespace DRATEREX.Town.Street
{
	public class StartSceneAnimatorCar : StartSceneAnimator
	{
		#region Fields

		[SerializeField]
		private StartSceneCar car;
		public StartSceneCar Car
		{
			get
			{
				return car;
			}
		}

		#endregion

		#region Public methods

		public override void Initialize()
		{
			car.Initialize();

			// The car always begins at the start point, which is also where MoveOutCarSmoothly
			// returns it.
			car.transform.position = startPoint.position;
		}

		/// <summary>
		/// This jumps straight to the end state: the car is back at the start point, stopped, with
		/// no driver and its door closed. The looping move-in sound is stopped as well.
		/// </summary>
		public override void ShowFinalAnimationImmediately()
		{
			TryKillTween(animatorTween);

			car.transform.position = startPoint.position;
			car.StopDrivingImmediately();
			car.HideDriver();
            car.CloseDoor();
            
            StartSceneSoundHelper.Instance.SoundPlayer.Stop("Splash_Car_MoveIn", 0.3f);
		}

		public void MoveInCarToFinalPoint(Action OnCarInStartPosition)
		{
			TryKillTween(animatorTween);

			// The move takes 3s. The tilt to 6° starts at 2.1s and lasts 0.8s, so it ends at 2.9s,
			// inside the move. The car then stops driving at about 3s and bounces back to level
			// over 0.8s. The callback fires at about 3.8s.
			Sequence carToFinalPSequence = DOTween.Sequence();
			Tweener carToFinalPMove = car.transform.DOMove(finalPoint.position, 3f)
												.SetEase(Ease.OutSine);	
			Tweener carRotateNearFinalPoint = car.transform.DORotate(new Vector3(0, 0, 6f),
															0.8f)
															.SetEase(Ease.InOutQuad)
															.SetDelay(2.1f);
			Tweener carRotateOnFinalPoint = car.transform.DORotate(Vector3.zero, 0.8f)
														.SetEase(Ease.OutBounce);
			carToFinalPSequence.Append(carToFinalPMove);
			carToFinalPSequence.Join(carRotateNearFinalPoint);
			carToFinalPSequence.AppendCallback(() =>
			{
				car.AnimateStopDriving();
			});
			carToFinalPSequence.Append(carRotateOnFinalPoint);
			// The action is invoked without a null check, so callers must pass a non-null
			// delegate.
			carToFinalPSequence.OnComplete(() =>
			{
				OnMoveInCarToFinalPoint(OnCarInStartPosition);
			});

			animatorTween = carToFinalPSequence;

			// This starts the body wobble, the particles and the tire spin. These use the car's
			// own tween, separate from animatorTween.
			car.AnimateDriving();
            
            StartSceneSoundHelper.Instance.SoundPlayer.Play("Splash_Car_MoveIn");
		}

		private void OnMoveInCarToFinalPoint(Action OnCarInStartPosition)
		{
			OnCarInStartPosition();
		}

		public void LetDriverLeaveCar()
		{
			car.AnimateDoorOpen();
			car.HideDriver();
		}
		
		public void CloseCarDoor()
        {
            car.AnimateDoorClosed();
		}
		
		public void MoveOutCarSmoothly()
		{
			TryKillTween(animatorTween);

            // The tires are turned on so they spin while the car moves. AnimateDriving is not
            // called here, so there is no body wobble and no particles on the way out.
            car.EnableTireController();
			// The InSine ease starts slowly and speeds up over the 4.6s drive back to the start
			// point.
			animatorTween = car.transform.DOMove(startPoint.position, 4.6f)
											.SetEase(Ease.InSine)
											.OnComplete(OnMoveOutCarSmoothly);

		}

		private void OnMoveOutCarSmoothly()
		{
			car.DisableTireController();
		}

		#endregion
	}
}
