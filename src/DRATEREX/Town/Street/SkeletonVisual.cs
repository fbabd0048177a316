/*
 * Holds a costume type and dresses five cloth renderers (body, both arms, both legs) with the
 * matching graphics from the costume that AnimalPartsManager returns for that type. Initialize,
 * SetCostumeType and editor validation each call SetCostumeParts, so the renderers match the
 * stored type after any of them.
 */
using UnityEngine;
using SVGImporter;
using System;
using System.Collections.Generic;
using System.Collections;
using DRATEREX.Town.Core;

namespace DRATEREX.Town.Street
{
    public class SkeletonVisual : MonoBehaviour
    {
        public Action<AnimalFaceType> OnFaceTypeChanged;

        [SerializeField]
        private AnimalCostumeType costumeType;

        [SerializeField]
        private SVGRenderer leftHandCloth;

        [SerializeField]
        private SVGRenderer rightHandCloth;

        [SerializeField]
        private SVGRenderer leftLegCloth;

        [SerializeField]
        private SVGRenderer rightLegCloth;

        [SerializeField]
        private SVGRenderer bodyCloth;

        [SerializeField]
        private Transform hatAttachPointTransform;

        System.Collections.IEnumerator faceInvoke;

        /// <summary>
        /// Runs in the editor when serialized values change. The manager check keeps the costume
        /// lookup from running while no manager instance exists.
        /// </summary>
        private void OnValidate()
        {
            if (AnimalPartsManager.Instance != null)
            {
                SetCostumeParts();
            }
        }

        public void Initialize()
        {
            SetCostumeParts();
        }

        public void SetCostumeType(AnimalCostumeType newCostumeType)
        {
            this.costumeType = newCostumeType;
            this.SetCostumeParts();
        }

        public AnimalCostumeType GetAnimalCostumeType()
        {
            return this.costumeType;
        }


        /// <summary>
        /// Both arms receive the same Arm graphic and both legs the same Leg graphic, and only the
        /// body gets its own part.
        /// </summary>
        private void SetCostumeParts()
        {
            AnimalCostume costumeData = AnimalPartsManager.GetCostume(this.costumeType);

            this.bodyCloth.vectorGraphics = costumeData.GetBodyPart(AnimalPartType.Body);
            leftHandCloth.vectorGraphics = costumeData.GetBodyPart(AnimalPartType.Arm);
            rightHandCloth.vectorGraphics = costumeData.GetBodyPart(AnimalPartType.Arm);
            leftLegCloth.vectorGraphics = costumeData.GetBodyPart(AnimalPartType.Leg);
            rightLegCloth.vectorGraphics = costumeData.GetBodyPart(AnimalPartType.Leg);
        }
    }
}
