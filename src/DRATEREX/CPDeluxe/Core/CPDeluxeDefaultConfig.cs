/*
 * Asset holding default CPDeluxeData, created from the CPDeluxe asset menu.
 */
using UnityEngine;

namespace DRATEREX.CPDeluxe.Core
{
    [CreateAssetMenu(menuName = "CPDeluxe/CPDeluxeDefaultDataConfig")]
    public class CPDeluxeDefaultConfig : ScriptableObject
    {
        public CPDeluxeData CPDeluxeDefaultData;
    }
}
