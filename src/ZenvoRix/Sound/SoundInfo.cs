using System;
using UnityEngine;

namespace ZenvoRix {

    /// <summary>
    /// A named sound: one of its clips, picked at random, plays each time.
    /// </summary>
    [Serializable]
    public class SoundInfo {
        public string name;
        public AudioClip[] audioClips = new AudioClip[0];
        [Range(0, 1)] public float volume = 1f;
        public bool loop;
    }
}
