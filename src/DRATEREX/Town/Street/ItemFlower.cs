/*
 * The flower type picks an entry of the inspector graphics array by its enum value; the graphic is
 * applied at Initialize and each time SetFlowerType changes the type.
 */
using DRATEREX.Town.Core;
using SVGImporter;
using UnityEngine;

namespace DRATEREX.Town.Street
{
    /// <summary>
    /// A picked flower; its graphic follows its flower type.
    /// </summary>
    public class ItemFlower : ItemDraggable
    {
        [SerializeField]
        private SVGRenderer flowerSVG;

        /// <summary>
        /// The graphics in FlowerTypeEnum order.
        /// </summary>
        [SerializeField]
        private SVGAsset[] flowerGraphics = new SVGAsset[0];

        [SerializeField]
        private FlowerTypeEnum flowerType;

        public override void Initialize()
        {
            base.Initialize();
            UpdateVisual();
        }

        public void SetFlowerType(FlowerTypeEnum type)
        {
            flowerType = type;
            UpdateVisual();
        }

        private void UpdateVisual()
        {
            int index = (int)flowerType;
            // A missing renderer, or a type past the end of the array, leaves the current graphic
            // as it is; e.g. Flower04 needs four graphics.
            if (flowerSVG != null && index < flowerGraphics.Length)
            {
                flowerSVG.vectorGraphics = flowerGraphics[index];
            }
        }
    }
}
