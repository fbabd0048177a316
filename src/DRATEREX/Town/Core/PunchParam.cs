using System;

namespace DRATEREX.Town.Core
{
    /// <summary>
    /// Inspector settings of a DOTween punch.
    /// </summary>
    [Serializable]
    public class PunchParam
    {
        public float duration = 0.5f;
        public int vibrato = 10;
        public float elasticity = 1f;
        public bool snapping;
    }
}
