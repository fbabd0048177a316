/*
 * Controls the start-scene car's look and parts. It sorts all the car's renderers through a sorted
 * renderer controller, and places the exhaust particles and the seated driver relative to the
 * bottom of that sorting. It swaps the open and closed door sprites. It squashes the body with its
 * own tween for driving, stopping and door slams. It switches the tire controller on and off. A
 * single carTween is shared by the body animations, and each animation method kills it first.
 * Initialize must run before the other methods, because the particles and the driver are created
 * or set up there.
 */
using System;

using System.Linq;
using UnityEngine;
using DG.Tweening;
using EasyEditor;

using DRATEREX.Town.Core;

namespace DRATEREX.Town.Street
{
	public class StartSceneCar : MonoBehaviour, IInitializeable
	{
		#region CarSortingSettings struct

		[Serializable]
        protected struct CarSortingSettings
        {
			[ReadOnly]
			public string sortingLayerName;
			public int sortingLayerValue;
			public int sortingOrder;
        }
        
		#endregion

		#region Fields

		[SerializeField]
        private SortedRendererController sortedRendererController;
        [SerializeField]
        protected CarSortingSettings sortingSettings;
	

		[SerializeField]
		private Transform carBody;

		[SerializeField]
		private ParticleSystem carParticlesPrefab;
		[SerializeField]
		private Transform carParticlesParent;
		private ParticleSystem carParticles;
	
		[SerializeField]
		private StartSceneCarTireController tireController;
	
		[SerializeField]
		private StartSceneAnimal animalDriver;
		
		[SerializeField]
		private Transform animalDriverAttachPoint;

		[SerializeField]
		private Renderer doorClosedRenderer;
		[SerializeField]
		private Renderer doorOpenRenderer;

		private Tween carTween;

		/// <summary>
		/// This is the car body's resting uniform scale. Every squash and stretch is multiplied by
		/// it, so the body always returns to 0.85.
		/// </summary>
		private float carScaleFactor = 0.85f;

		#endregion
	    
	    public void Initialize()
        {
            // The renderer controller is initialized first, because the sorting, particle and
            // driver setup below all read from it.
            sortedRendererController.Initialize();
            
            ApplySortingSettings();
            CloseDoor();
			
			InitializeCarParticles();
			InitializeAnimalDriver();

			tireController.Initialize();
			// The tire controller records the car's current x as its zero point and is then
			// disabled, so the tires stay still until driving begins.
			DisableTireController();
		}

		private void InitializeCarParticles()
		{
			carParticles = StreetUtils.InstantiateParticle(carParticlesPrefab, carParticlesParent);

			// The particles are stopped and cleared so that no exhaust shows before
			// AnimateDriving.
			carParticles.Stop();
			carParticles.Clear();

			ParticleSystemRenderer particleSystemRenderer = carParticles.GetComponent<ParticleSystemRenderer>();
			// The particles use the car's bottom sorting layer and order, so they draw level with
			// the lowest car renderer.
			particleSystemRenderer.sortingLayerID = SortingLayer.layers[sortedRendererController.GetBottomSortingLayerValue()].id;
			particleSystemRenderer.sortingOrder = sortedRendererController.GetBottomOrderInLayer();
		}
		
		private void InitializeAnimalDriver()
		{
			animalDriver.Initialize();
			// The driver is sorted one order above the car's bottom order.
			animalDriver.SetSortingLayerAndRelativeSortingOrder(sortedRendererController.GetBottomSortingLayerValue(), sortedRendererController.GetBottomOrderInLayer() + 1);
			
			animalDriver.transform.parent = animalDriverAttachPoint;
			// The driver is snapped onto the attach point so that it rides along with the car.
			animalDriver.transform.localPosition = Vector3.zero;			
		}

		#region Monobehaviour

		private void OnDestroy()
		{
			TryKillCarTween();
		}

		private void TryKillCarTween()
		{
			if (carTween != null)
			{
				carTween.Kill();
			}
		}
		
		private void OnValidate()
		{
			// This runs in the editor whenever the inspector values change, keeping the layer
			// index in range and the displayed name current.
			sortingSettings = ValidateSortingSettings(sortingSettings);    
		}
		
        [Inspector]
        private void ApplySortingSettings()
        {
            // Outside play mode Initialize has not run, so the controller is initialized here
            // before it is used.
            if (!Application.isPlaying)
            {
                sortedRendererController.Initialize();    
            }
            
            sortingSettings = ValidateSortingSettings(sortingSettings);
            sortedRendererController.SetSortingLayerAndRelativeSortingOrder(sortingSettings.sortingLayerValue, sortingSettings.sortingOrder);
        }
        
        /// <summary>
        /// The struct is a value type, so this returns a modified copy that callers must assign
        /// back. A layer value of 7 with 3 sorting layers is clamped to 2, and the name of layer 2
        /// is stored.
        /// </summary>
        private CarSortingSettings ValidateSortingSettings(CarSortingSettings sortingSettings)
        {
            sortingSettings.sortingLayerValue = Mathf.Clamp(sortingSettings.sortingLayerValue, 0, SortingLayer.layers.Length - 1);
            sortingSettings.sortingLayerName = SortingLayer.layers[sortingSettings.sortingLayerValue].name;

            return sortingSettings;
        }		

		#endregion

		#region Public methods

		public void HideDriver()
		{
			animalDriver.gameObject.SetActive(false);
		}

		public void ShowDriver()
		{
			animalDriver.gameObject.SetActive(true);
		}

        public void CloseDoor()
        {
            ToggleDoor(false);
        }

        public void OpenDoor()
        {
            ToggleDoor(true);
        }
        
        public void EnableTireController()
        {
            tireController.enabled = true;
        }
        
        public void DisableTireController()
        {
            tireController.enabled = false;
        }
        
        /// <summary>
        /// Exactly one of the two door renderers is enabled at a time.
        /// </summary>
        private void ToggleDoor(bool isOpen)
        {
            doorClosedRenderer.enabled = !isOpen;
            doorOpenRenderer.enabled = isOpen;
        }
        
		public void AnimateDriving()
		{
			TryKillCarTween();
			// The body stretches to 0.85×(1.02, 0.98, 1) ≈ (0.867, 0.833, 0.85) in 0.15s and
			// yo-yos back endlessly (-1 loops) until another body method kills it.
			carTween = carBody.DOScale(carScaleFactor * new Vector3(1.02f, 0.98f, 1), 0.15f)
								.SetEase(Ease.InOutSine)
								.SetLoops(-1, LoopType.Yoyo);

			carParticles.Play();

			EnableTireController();
		}

		public void AnimateStopDriving()
		{
			TryKillCarTween();			
            // The body eases back to its resting 0.85 scale in 0.1s, ending the looping wobble.
            carTween = carBody.DOScale(carScaleFactor * Vector3.one, 0.1f)
							.SetEase(Ease.InOutSine);
			carParticles.Stop();

			DisableTireController();			
		}

		public void StopDrivingImmediately()
		{
			TryKillCarTween();                
            // The scale is set at once instead of tweened, for immediate resets.
            carBody.localScale = carScaleFactor * Vector3.one;
			carParticles.Stop();

			DisableTireController();
		}		

		public void AnimateDoorOpen()
		{
			// Killing the tween freezes any running squash at its current scale.
			TryKillCarTween();

			OpenDoor();
			
            StartSceneSoundHelper.Instance.SoundPlayer.Play("Splash_CarDoor_Open");
		}
		
		public void AnimateDoorClosed()
		{
			CloseDoor();

			TryKillCarTween();

			Sequence bodyCloseDoorSequence = DOTween.Sequence();
			// The slam squashes the body to 0.85×(0.9, 1.1) = (0.765, 0.935) in 0.1s. It then
			// springs back to 0.85 over 0.8s with an elastic overshoot.
			Tweener bodyClosedDoortweenIn = carBody.DOScale(carScaleFactor*new Vector3(0.9f, 1.1f, 1), 0.1f)
								.SetEase(Ease.OutQuad);

			Tweener bodyClosedDoortweenOut = carBody.DOScale(carScaleFactor * Vector3.one, 0.8f)
								.SetEase(Ease.OutElastic);

			bodyCloseDoorSequence.Append(bodyClosedDoortweenIn);
			bodyCloseDoorSequence.Append(bodyClosedDoortweenOut);

			carTween = bodyCloseDoorSequence;
		}

		#endregion
	}
}
