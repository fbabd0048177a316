/*
 * Keeps one instance, found in the scene or created on first use, that tracks the registered
 * instruments by type. The first instrument of a type starts that type's music through the scene
 * sound player and keeps its sound id. Removing the last instrument of that type stops the id with
 * a half-second fade. Adding an instrument twice, or removing one that was never added, changes
 * nothing.
 */
using System.Collections.Generic;
using UnityEngine;

namespace DRATEREX.Town.Core
{
    /// <summary>
    /// Plays the music of each instrument type while at least one instrument of that type is
    /// played, and stops it when the last one is left.
    /// </summary>
    public class InstrumentMusicPlayer : MonoBehaviour
    {
        private const float StopFadeDuration = 0.5f;

        private static InstrumentMusicPlayer instance;

        private readonly List<IInstrument> instruments = new List<IInstrument>();
        /// <summary>
        /// Holds the sound id of each type whose music is playing; a type is a key exactly while
        /// its music runs.
        /// </summary>
        private readonly Dictionary<InstrumentType, int> musicIds = new Dictionary<InstrumentType, int>();

        public static InstrumentMusicPlayer Instance
        {
            get
            {
                if (instance == null)
                {
                    // An existing component in the scene is reused before a new GameObject is made
                    // for it.
                    instance = FindObjectOfType<InstrumentMusicPlayer>();
                    if (instance == null)
                    {
                        instance = new GameObject("InstrumentMusicPlayer").AddComponent<InstrumentMusicPlayer>();
                    }
                }
                return instance;
            }
        }

        public void AddInstrument(IInstrument instrument)
        {
            if (instruments.Contains(instrument))
            {
                return;
            }

            instruments.Add(instrument);
            InstrumentType type = instrument.GetInstrumentType();
            if (!musicIds.ContainsKey(type))
            {
                // The enum value's name is the sound name, e.g. Piano plays the sound named Piano.
                musicIds[type] = LocalSceneManager.Instance.SoundPlayer.Play(type.ToString());
            }
        }

        public void RemoveInstrument(IInstrument instrument)
        {
            if (!instruments.Remove(instrument))
            {
                return;
            }

            InstrumentType type = instrument.GetInstrumentType();
            // Example: with two pianos registered, removing one leaves the other, so the music
            // goes on; removing the second stops it.
            if (musicIds.ContainsKey(type) && !instruments.Exists(other => other.GetInstrumentType() == type))
            {
                LocalSceneManager.Instance.SoundPlayer.Stop(musicIds[type], StopFadeDuration);
                musicIds.Remove(type);
            }
        }

        private void OnDestroy()
        {
            // Only the registered instance clears the static, so destroying a duplicate leaves the
            // live one in place.
            if (instance == this)
            {
                instance = null;
            }
        }
    }
}
