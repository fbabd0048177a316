/*
 * Picks a random look for a face display built from SVG renderers. Setup caches every value of the
 * animal, face, hair and hair-color enums, and ChangeVisualRandomly draws from those arrays to set
 * the head, face, hair and hair color from AnimalPartsManager data. Setup must run first, because
 * the arrays stay null until it does. Each draw remembers its last index, so the same animal, hair
 * or color is not picked twice in a row.
 */
using System;
using UnityEngine;
using SVGImporter;
using DRATEREX.Town.Core;
using ZenvoRix;

namespace DRATEREX.Town.Mall
{
    public class StreetPoliceStationFaceHelper : MonoBehaviour
    {
        [SerializeField] private SVGRenderer head;
        [SerializeField] private SVGRenderer face;
        [SerializeField] private SVGRenderer frontHair;
        [SerializeField] private SVGRenderer rearHair;

        private AnimalType[] animalTypes;
        private AnimalFaceType[] faceTypes;
        private AnimalHairType[] hairTypes;
        private AnimalHairColorType[] colorTypes;

        /// <summary>
        /// Last picked index per table. -1 matches no index, so the first draw may land anywhere.
        /// </summary>
        private int currentAnimalIndex = -1;
        private int currentHairIndex = -1;
        private int currentColorIndex = -1;
        private int currentBackgroundIndex = -1;

        public void Setup()
        {
            animalTypes = Enum.GetValues(typeof(AnimalType)) as AnimalType[];
            faceTypes = Enum.GetValues(typeof(AnimalFaceType)) as AnimalFaceType[];
            hairTypes = Enum.GetValues(typeof(AnimalHairType)) as AnimalHairType[];
            colorTypes = Enum.GetValues(typeof(AnimalHairColorType)) as AnimalHairColorType[];
        }

        public void ChangeVisualRandomly()
        {
            var animalType = GetRandomAssetType(ref currentAnimalIndex, animalTypes);
            var animal = AnimalPartsManager.GetSVG(animalType);
            
            // When no SVG data exists for the drawn type, head and face keep their previous
            // graphics.
            if (animal != null)
            {
                head.vectorGraphics = animal.GetBodyPart(AnimalPartType.Head);
                int tempIndex = -1;
                var faceType = GetRandomAssetType(ref tempIndex, faceTypes);
                face.vectorGraphics = animal.GetFace(AnimalFaceType.Normal);
            }

            // Types at or after RabbitDoctor in enum order show no hair at all, and their hair
            // color is left unchanged.
            if (animalType >= AnimalType.RabbitDoctor)
            {
                frontHair.vectorGraphics = null;
                rearHair.vectorGraphics = null;
                return;
            }
            
            var hairType = GetRandomAssetType(ref currentHairIndex, hairTypes);
            // A None draw falls back to the animal's own default hair when the animal data exists.
            if (hairType == AnimalHairType.None && animal != null)
            {
                hairType = animal.DefaultHairType;
            }
            var hairData = AnimalPartsManager.Instance.GetHairData(hairType);
            if (hairData != null)
            {
                frontHair.vectorGraphics = hairData.FrontHairSVG;
                rearHair.vectorGraphics = hairData.BackHairSVG;
                // Moves the front hair vertically to the height hairData gives for this animal
                // type.
                frontHair.transform.localPosition = frontHair.transform.localPosition.CopyChangeY(hairData.GetFrontHairHeight(animalType));
            }

            // Color is applied even when hairData was null, so the renderers keep their old
            // graphics but take the new tint.
            var colorType = GetRandomAssetType(ref currentColorIndex, colorTypes);
            var colorValue = AnimalPartsManager.Instance.GetHairColorData(colorType);
            frontHair.color = colorValue;
            rearHair.color = colorValue;
        }

        private T GetRandomAssetType<T> (ref int currentIndex, T[] table)
        {
            currentIndex = GetRandomIndex(currentIndex, table.Length);
            return table[currentIndex];
        }

        /// <summary>
        /// Rerolls until the result differs from currentIndex. With length 3 and currentIndex 1, it
        /// loops until it draws 0 or 2. With a single entry, the length guard ends the loop, so
        /// index 0 repeats.
        /// </summary>
        private int GetRandomIndex (int currentIndex, int tableLength)
        {
            int indexTemp = 0;
            do
            {
                indexTemp = UnityEngine.Random.Range(0, tableLength);
            } while (indexTemp == currentIndex && tableLength > 1);

            return indexTemp;
        }
    }
}
