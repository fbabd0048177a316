/*
 * Shows one plant's growth stage by swapping the SVG asset on its renderer, and reports the seed
 * and plant type used to pool it.
 */
using UnityEngine;
using SVGImporter;
using DRATEREX.Town.Core;

namespace DRATEREX.Town.Street
{
    public class PlantGrowLogic : MonoBehaviour
    {
        [SerializeField] private SVGRenderer plantSVG;
        [SerializeField] private SVGAsset[] plantKinds;
        [SerializeField] private PlantSeedTypeEnum plantSeedType;
        [SerializeField] private PlantTypeEnum seedType;
        [SerializeField] private EffectController growEffect;

        private PlantSlotStateEnum plantState;

        public PlantSeedTypeEnum PlantSeedType
        {
            get { return plantSeedType; }
        }

        public PlantTypeEnum SeedType
        {
            get { return seedType; }
        }

        public bool SetPlaneState(PlantSlotStateEnum state)
        {
            // The state value minus 2 indexes plantKinds. With three assets, value 2 shows index 0
            // and returns true, and value 4 shows index 2 and returns false as the final stage.
            // Value 5 is clamped to index 2 without the effect. Values below 2 change nothing.
            var stateLen = (int)state - 2;

            if (stateLen < 0)
                return false;

            if (plantKinds.Length <= stateLen)
            {
                stateLen = plantKinds.Length - 1;
                plantSVG.vectorGraphics = plantKinds[stateLen];
                return false;
            }

            plantSVG.vectorGraphics = plantKinds[stateLen];
            growEffect.Play();
            return stateLen != plantKinds.Length - 1;
        }
    }
}
