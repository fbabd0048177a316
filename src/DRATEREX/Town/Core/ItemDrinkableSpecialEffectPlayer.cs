using System;
using System.Collections.Generic;
using UnityEngine;

namespace DRATEREX.Town.Core
{
    /// <summary>
    /// Plays the effect of a drink's special effect type, and picks a new type for a fresh mix.
    /// </summary>
    public class ItemDrinkableSpecialEffectPlayer : MonoBehaviour
    {
        [Serializable]
        private struct SpecialEffect
        {
            public DrinkSpecialEffectType type;
            public EffectController effect;
        }

        [SerializeField]
        private List<SpecialEffect> effects = new List<SpecialEffect>();

        /// <summary>
        /// A random type other than None and, when there is a choice, other than the previous one.
        /// </summary>
        public DrinkSpecialEffectType GetRandomType(DrinkSpecialEffectType previousType)
        {
            List<DrinkSpecialEffectType> candidates = new List<DrinkSpecialEffectType>();
            foreach (DrinkSpecialEffectType type in Enum.GetValues(typeof(DrinkSpecialEffectType)))
            {
                if (type != DrinkSpecialEffectType.None && type != previousType)
                {
                    candidates.Add(type);
                }
            }

            if (candidates.Count == 0)
            {
                return previousType;
            }

            return candidates[UnityEngine.Random.Range(0, candidates.Count)];
        }

        /// <summary>
        /// Plays the effect set for the type and stops the others; None only stops them.
        /// </summary>
        public void PlayEffect(DrinkSpecialEffectType type)
        {
            foreach (SpecialEffect specialEffect in effects)
            {
                if (specialEffect.effect == null)
                {
                    continue;
                }

                if (specialEffect.type == type && type != DrinkSpecialEffectType.None)
                {
                    specialEffect.effect.Play();
                }
                else
                {
                    specialEffect.effect.Stop();
                }
            }
        }
    }
}
