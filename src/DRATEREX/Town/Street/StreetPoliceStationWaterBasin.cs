/*
 * A saveable static object that adds nothing to SaveableObjectStatic.
 */
using UnityEngine;
using ZenvoRix;
using DRATEREX.Town.Core;
namespace DRATEREX.Town.Street
{
    public class StreetPoliceStationWaterBasin : SaveableObjectStatic
    {

    }
}
