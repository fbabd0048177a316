/*
 * Defines group IDs and a group-tagged variant of the deprecated sort area. Its Initialize logs
 * its own deprecation error and then calls the base one, so each instance reports twice.
 */
using UnityEngine;

namespace DRATEREX.Town.Street
{
    public enum SortInPlaneAreaGroupID
    {
        Undefined,
        IceCream,
        Chip,
        Can,
    }

    public class SortInPlaneAreaGroup : SortInPlaneArea
    {
        [SerializeField]
        private SortInPlaneAreaGroupID groupID;


        protected override void OnDestroy()
        {
            base.OnDestroy();
        }

        public override void Initialize()
        {
            Debug.LogError("WARNING : DEPRICATED SCRIPT \'SortInPlaneAreaGroup\'", this);
            base.Initialize();
        }
    }
}
