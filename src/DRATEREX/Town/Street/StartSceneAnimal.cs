/*
 * Coordinates a start-scene animal: each public pose method sends one animation to the limb
 * manager, in the basketball cases one to the basketball animator as well, and sets a matching
 * face on the visual. Sorting layer and order live in a serializable struct, and the layer index
 * is clamped to an existing sorting layer before it reaches the renderer controller. Initialize
 * must be called first. It initializes the parts, applies the inspector sorting settings and keeps
 * a validated copy as the default to return to.
 */
using DG.Tweening;
using DRATEREX.Town.Core;
using EasyEditor;
using UnityEngine;

namespace DRATEREX.Town.Street
{
    public class StartSceneAnimal : MonoBehaviour, IInitializeable
    {
        [SerializeField] private StartSceneAnimalVisual visual;
        [SerializeField] private StartSceneAnimalLimpManager limpManager;
        [SerializeField] private StartSceneAnimalBasketballAnimator basketballAnimator;
        
        [SerializeField] private SortedRendererController sortedRendererController;
        [SerializeField] protected AnimalSortingSettings sortingSettings;

        /// <summary>
        /// Because this is a struct, the field holds its own copy, taken at the end of Initialize,
        /// and later changes to sortingSettings leave it untouched.
        /// </summary>
        protected AnimalSortingSettings defaultSortingSettings;

        public void Initialize()
        {
            this.visual.Initialize();
            this.limpManager.Initialize();
            // The basketball animator may be unassigned, and Initialize skips it in that case.
            if(this.basketballAnimator != null)
                this.basketballAnimator.Initialize();

            this.sortedRendererController.Initialize();
            this.ApplySortingSettings();

            // Taken after ApplySortingSettings, so the stored default is already clamped and
            // carries the resolved layer name.
            this.defaultSortingSettings = this.sortingSettings;
        }

        private void OnValidate()
        {
            this.sortingSettings = this.ValidateSortingSettings(this.sortingSettings);
        }

        [Inspector]
        private void ApplySortingSettings()
        {
            // Outside play mode Initialize has not run, so the controller is initialized here
            // before it is used.
            if (!Application.isPlaying)
            {
                this.sortedRendererController.Initialize();
            }

            this.sortingSettings = this.ValidateSortingSettings(this.sortingSettings);
            this.sortedRendererController.SetSortingLayerAndRelativeSortingOrder(this.sortingSettings.sortingLayerValue,
                this.sortingSettings.sortingOrder);
        }

        /// <summary>
        /// Clamps the layer index into the project's sorting layer list and fills in that layer's
        /// name. With three layers, a value of 5 becomes 2 and -1 becomes 0. The struct is passed
        /// and returned by value, so callers must assign the result.
        /// </summary>
        private AnimalSortingSettings ValidateSortingSettings(AnimalSortingSettings sortingSettings)
        {
            sortingSettings.sortingLayerValue = Mathf.Clamp(sortingSettings.sortingLayerValue, 0,
                SortingLayer.layers.Length - 1);

            sortingSettings.sortingLayerName = SortingLayer.layers[sortingSettings.sortingLayerValue].name;
            return sortingSettings;
        }

        public void ApplyDefaultSortingSettings()
        {
            this.sortingSettings = this.defaultSortingSettings;
            this.ApplySortingSettings();
        }
        
        public void SetSortingLayerAndRelativeSortingOrder(int sortingLayerValue, int sortingOrder)
        {
            // Both values are written first and then validated, so an out-of-range layer index is
            // clamped before it reaches the controller. The sorting order passes through
            // unchanged.
            this.sortingSettings.sortingLayerValue = sortingLayerValue;
            this.sortingSettings.sortingOrder = sortingOrder;
            this.sortingSettings = ValidateSortingSettings(this.sortingSettings);
            this.sortedRendererController.SetSortingLayerAndRelativeSortingOrder(this.sortingSettings.sortingLayerValue,
                this.sortingSettings.sortingOrder);
        }

        public void SetFace(AnimalFaceType faceType)
        {
            this.visual.SetFace(faceType);
        }
        
        public void Walk()
        {
            this.limpManager.AnimateWalking();
            this.visual.SetFace(AnimalFaceType.Normal);
        }

        public void Stand()
        {
            this.limpManager.AnimateToDefaultPose();
            this.visual.SetFace(AnimalFaceType.Normal);
        }

        public void WaveLeft()
        {
            this.limpManager.AnimateWaving(true);
            this.visual.SetFace(AnimalFaceType.Happy);
        }

        public void WaveRight()
        {
            this.limpManager.AnimateWaving(false);
            this.visual.SetFace(AnimalFaceType.Happy);
        }

        public void WaveBothHands()
        {
            this.limpManager.AnimateWavingBothHands();
            this.visual.SetFace(AnimalFaceType.Happy);
        }

        public void Jump()
        {
            this.limpManager.AnimateJumping();
            this.visual.SetFace(AnimalFaceType.Happy);
        }

        public void PlayBasketballDown()
        {
            this.limpManager.AnimatePlayingBasketballDown();
            this.visual.SetFace(AnimalFaceType.Normal);
            this.basketballAnimator.AnimatePlaying();
        }

        public void PlayBasketballUp()
        {
            this.limpManager.AnimatePlayingBasketballUp();
            this.visual.SetFace(AnimalFaceType.Happy);
            this.basketballAnimator.AnimateThrowing();
        }

        public void HoldBasketball()
        {
            // The ball goes into the hand before the pose resets, and this kills any bouncing or
            // throwing loop.
            this.basketballAnimator.PutBallInHand();
            this.limpManager.AnimateToDefaultPose();
            this.visual.SetFace(AnimalFaceType.Normal);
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
}
