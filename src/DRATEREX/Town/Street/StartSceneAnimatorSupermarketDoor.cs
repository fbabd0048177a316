/*
 * Slides the two supermarket door panels open or closed along their local X axes, either animated
 * with sound or immediately. Initialize must run while the doors are in the closed pose. It
 * records the closed X values from the doors themselves and the open X values from the two marker
 * transforms. Before Initialize, all four stored X values are 0. Every method first kills the
 * single shared door tween, so an open and a close never run together.
 */
using UnityEngine;
using DG.Tweening;

using DRATEREX.Town.Core;

namespace DRATEREX.Town.Street
{
	public class StartSceneAnimatorSupermarketDoor : MonoBehaviour, IInitializeable
	{
		#region Fields

		private Tween doorTween;
		
		[SerializeField]
		private Transform doorLeft;
		[SerializeField]
		private Transform doorRight;
		
		[SerializeField]
		private Transform doorLeftOpenPoint;
		[SerializeField]
		private Transform doorRightOpenPoint;
		/// <summary>
		/// The open target X values are cached once in Initialize, so moving the marker transforms
		/// afterwards does not change the animated Open.
		/// </summary>
		private float doorLeftOpenPointX;
		private float doorRightOpenPointX;

		/// <summary>
		/// The closed X values are taken from the doors' positions at Initialize; they are the only
		/// record of the closed pose.
		/// </summary>
		private float doorLeftClosePointX;
		private float doorRightClosePointX;

		#endregion

		public void Initialize()
		{
			doorLeftOpenPointX = doorLeftOpenPoint.localPosition.x;
			doorRightOpenPointX = doorRightOpenPoint.localPosition.x;

			doorLeftClosePointX = doorLeft.localPosition.x;
			doorRightClosePointX = doorRight.localPosition.x;	
		}

		#region Monobehaviour

		private void OnDestroy()
		{
			TryKillDoorTween();
		}
		
		#endregion

		#region Public methods

		public void Open()
		{
			TryKillDoorTween();

			Sequence openDoorSequence = DOTween.Sequence();

			// Both panels move over 2s with OutBack, which overshoots the open point a little and
			// settles back. Join runs the right panel in parallel with the left.
			Tweener openDoorLeftTween = doorLeft.DOLocalMoveX(doorLeftOpenPointX, 2f)
											.SetEase(Ease.OutBack);

			Tweener openDoorRightTween = doorRight.DOLocalMoveX(doorRightOpenPointX, 2f)
											.SetEase(Ease.OutBack);

			openDoorSequence.Append(openDoorLeftTween);
			openDoorSequence.Join(openDoorRightTween);

			doorTween = openDoorSequence;
			
			StartSceneSoundHelper.Instance.SoundPlayer.Play("Splash_SupermarketDoor_Open");
		}

		public void OpenImmediately()
		{
			TryKillDoorTween();

			// This copies the markers' whole local position, including y and z, whereas the
			// animated Open changes only x.
			doorLeft.localPosition = doorLeftOpenPoint.localPosition;
			doorRight.localPosition = doorRightOpenPoint.localPosition;
		}

		public void Close()
		{
			TryKillDoorTween();

			Sequence closeDoorSequence = DOTween.Sequence();

			// Closing takes 3s with OutBounce, so the panels bounce against the closed position
			// before coming to rest.
			Tweener closeDoorLeftTween = doorLeft.DOLocalMoveX(doorLeftClosePointX, 3f)
											.SetEase(Ease.OutBounce);

			Tweener closeDoorRightTween = doorRight.DOLocalMoveX(doorRightClosePointX, 3f)
											.SetEase(Ease.OutBounce);
			closeDoorSequence.Append(closeDoorLeftTween);
			closeDoorSequence.Join(closeDoorRightTween);

			doorTween = closeDoorSequence;

			StartSceneSoundHelper.Instance.SoundPlayer.Play("Splash_SupermarketDoor_Close");
		}

		public void CloseImmediately()
		{
			TryKillDoorTween();

			// Only x is reset; the current y and z of each panel are kept.
			doorLeft.localPosition = new Vector3(doorLeftClosePointX, doorLeft.localPosition.y, doorLeft.localPosition.z);
			doorRight.localPosition = new Vector3(doorRightClosePointX, doorRight.localPosition.y, doorRight.localPosition.z);
		}
		
		private void TryKillDoorTween()
		{
			if (doorTween != null)
			{
				doorTween.Kill();
			}
		}				

		#endregion
	}
}
