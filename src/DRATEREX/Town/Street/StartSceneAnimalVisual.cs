/*
 * Fills an animal's SVG renderers for head, hair, body, face, limbs and costume from
 * AnimalPartsManager, based on the serialized animal, costume and face types. It also passes the
 * animal's child flag to the limp manager so head position and body scale follow. Initialize and
 * OnValidate rebuild body and costume parts, but only when AnimalPartsManager.Instance exists.
 * Each setter rebuilds only the group of parts it changes.
 */
using UnityEngine;
using SVGImporter;

using DRATEREX.Town.Core;

namespace DRATEREX.Town.Street
{
    public class StartSceneAnimalVisual : MonoBehaviour, IInitializeable
    {
        [SerializeField]
        private AnimalType animalType;
        [SerializeField]
        private AnimalCostumeType costumeType;
        [SerializeField]
        private AnimalFaceType faceType;

        [SerializeField]
        private SVGRenderer head;
        [SerializeField]
        private SVGRenderer hair;
        [SerializeField]
        private SVGRenderer hairBack;
        [SerializeField]
        private SVGRenderer body;
        [SerializeField]
        private SVGRenderer face;
        [SerializeField]
        private SVGRenderer handLeft;
        [SerializeField]
        private SVGRenderer handRight;
        [SerializeField]
        private SVGRenderer legLeft;
        [SerializeField]
        private SVGRenderer legRight;
        [SerializeField]
        private SVGRenderer clothBody;
        [SerializeField]
        private SVGRenderer clothHandLeft;
        [SerializeField]
        private SVGRenderer clothHandRight;
        [SerializeField]
        private SVGRenderer clothLegLeft;
        [SerializeField]
        private SVGRenderer clothLegRight;

        [SerializeField]
        private StartSceneAnimalLimpManager limpManager;

        #region init
        public void Initialize()
        {
            OnValidate();
        }

        /// <summary>
        /// Unity calls OnValidate when inspector values change, so editing the types refreshes the
        /// visuals. The Instance check skips that refresh when no manager exists, since
        /// UpdateBodyParts reads AnimalPartsManager.Instance.
        /// </summary>
        private void OnValidate()
        {
            if (AnimalPartsManager.Instance != null)
            {
                UpdateBodyParts();
                UpdateCostumeParts();
            }
        }
        #endregion

        #region animal type methods
        /// <summary>
        /// Refreshes the body parts, hair, face and size, but not the costume.
        /// </summary>
        public void SetAnimalType(AnimalType animalType)
        {
            this.animalType = animalType;
            UpdateBodyParts();
        }

        public AnimalType GetAnimalType()
        {
            return animalType;
        }
        #endregion

        #region costume methods
        public void SetCostumeType(AnimalCostumeType costumeType)
        {
            this.costumeType = costumeType;
            UpdateCostumeParts();
        }

        public AnimalCostumeType GetCostumeType()
        {
            return costumeType;
        }

        /// <summary>
        /// The face is looked up in the current animal type's SVG set, so it must be read again
        /// after the animal type changes; UpdateBodyParts does this.
        /// </summary>
        public void SetFace(AnimalFaceType faceType)
        {
            this.faceType = faceType;
            face.vectorGraphics = AnimalPartsManager.GetSVG(animalType).GetFace(this.faceType);
        }
        #endregion


        private void UpdateBodyParts()
        {
            AnimalSVGs animalSVGs = AnimalPartsManager.GetSVG(animalType);
            head.vectorGraphics = animalSVGs.GetBodyPart(AnimalPartType.Head);

            // Hair is applied only when hair data is found. Otherwise both hair renderers keep
            // their previous graphics and color. The front and back hair share one color.
            AnimalHairData hairData = AnimalPartsManager.Instance.GetHairData(animalSVGs.DefaultHairType);
            if (hairData != null)
            {
                Color hairColor = AnimalPartsManager.GetHairColor(hairData.DefaultColor);
                hair.vectorGraphics = hairData.FrontHairSVG;
                hair.color = hairColor;
                hairBack.vectorGraphics = hairData.BackHairSVG;
                hairBack.color = hairColor;
            }

            body.vectorGraphics = animalSVGs.GetBodyPart(AnimalPartType.Body);
            // Both arms get the same SVG, and so do both legs.
            handLeft.vectorGraphics = animalSVGs.GetBodyPart(AnimalPartType.Arm);
            handRight.vectorGraphics = animalSVGs.GetBodyPart(AnimalPartType.Arm);
            legLeft.vectorGraphics = animalSVGs.GetBodyPart(AnimalPartType.Leg);
            legRight.vectorGraphics = animalSVGs.GetBodyPart(AnimalPartType.Leg);
            limpManager.SetSize(animalSVGs.IsChild);

            SetFace(this.faceType);
        }

        /// <summary>
        /// Costume parts depend only on costumeType, and each left and right pair shares one SVG.
        /// </summary>
        private void UpdateCostumeParts()
        {
            AnimalCostume costume = AnimalPartsManager.GetCostume(costumeType);
            clothBody.vectorGraphics = costume.GetBodyPart(AnimalPartType.Body);
            clothHandLeft.vectorGraphics = costume.GetBodyPart(AnimalPartType.Arm);
            clothHandRight.vectorGraphics = costume.GetBodyPart(AnimalPartType.Arm);
            clothLegLeft.vectorGraphics = costume.GetBodyPart(AnimalPartType.Leg);
            clothLegRight.vectorGraphics = costume.GetBodyPart(AnimalPartType.Leg);
        }
    }
}
