/*
 * Plays named sounds, each on a new child GameObject with its own AudioSource, and keeps one
 * PlayingSound entry for each playback under the id that Play returns. The name lookup is built
 * from the serialized list on first use, because AssertInitialized calls Initialize, and AddSound
 * adds to both the list and the lookup. Each frame, Update either steps a fade started by Stop or
 * waits for a clip's end time. Either way, Complete removes the entry, destroys its object and
 * raises this event.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace ZenvoRix {

    /// <summary>
    /// Plays the sounds of its list by name, each on its own AudioSource at the given transform.
    /// Play returns an id for Stop, or -1 when the name is unknown or has no clip. A sound that
    /// runs out (or is stopped) is reported through OnSoundComplete with its id.
    /// </summary>
    public class SoundPlayer : MonoBehaviour {

        /// <summary>
        /// Raised once per playback, with the id Play returned, whether the clip ran out, was
        /// stopped at once or finished a fade.
        /// </summary>
        public event Action<int> OnSoundComplete;

        /// <summary>
        /// A later entry whose name is already in the lookup, or whose name is null or empty, stays
        /// in this list but can never be played.
        /// </summary>
        [SerializeField] protected List<SoundInfo> sounds = new List<SoundInfo>();

        private class PlayingSound {
            public int id;
            public SoundInfo info;
            public AudioSource source;
            /// <summary>
            /// For a 2.5 s clip started at Time.time 10 this is 12.5. A looping sound gets
            /// float.MaxValue, so only Stop ends it.
            /// </summary>
            public float endTime;
            public float fadeStartTime;
            /// <summary>
            /// Stays -1 while no fade is running. A positive value makes Update follow the fade
            /// instead of endTime.
            /// </summary>
            public float fadeDuration;
            public float startVolume;
        }

        private readonly Dictionary<string, SoundInfo> soundsByName = new Dictionary<string, SoundInfo>();
        private readonly List<PlayingSound> playing = new List<PlayingSound>();
        /// <summary>
        /// Ids start at 0 and rise by one for each Play that starts a clip. A failed Play returns
        /// -1 and uses no id.
        /// </summary>
        private int nextId;
        private bool initialized;

        /// <summary>
        /// Rebuilds the lookup from the list each time it is called, so calling it again after
        /// editing the list picks up the changes.
        /// </summary>
        public virtual void Initialize() {
            initialized = true;
            soundsByName.Clear();
            foreach (SoundInfo info in sounds) {
                AddToLookup(info);
            }
        }

        /// <summary>
        /// Adds a sound to the list; a name already known keeps its first sound.
        /// </summary>
        public void AddSound(SoundInfo info) {
            // HasSound builds the lookup from the serialized list first, so the name check also
            // covers entries that were never added here.
            if (info == null || string.IsNullOrEmpty(info.name) || HasSound(info.name)) {
                return;
            }
            sounds.Add(info);
            AddToLookup(info);
        }

        private bool HasSound(string soundName) {
            AssertInitialized();
            return soundName != null && soundsByName.ContainsKey(soundName);
        }

        public int Play(string soundName) {
            return Play(soundName, transform);
        }

        public int Play(string soundName, Transform at) {
            AssertInitialized();

            SoundInfo info;
            if (string.IsNullOrEmpty(soundName) || !soundsByName.TryGetValue(soundName, out info)) {
                return -1;
            }
            if (info.audioClips == null || info.audioClips.Length == 0) {
                return -1;
            }
            // The int overload of Random.Range excludes its maximum, so with 3 clips the index is
            // 0, 1 or 2.
            AudioClip clip = info.audioClips[UnityEngine.Random.Range(0, info.audioClips.Length)];
            if (clip == null) {
                return -1;
            }

            GameObject holder = new GameObject("Sound " + soundName);
            // The holder stays a child of this player. It is placed at the position of at when the
            // sound starts, but afterwards it moves with this object, not with at.
            holder.transform.SetParent(transform, false);
            holder.transform.position = at != null ? at.position : transform.position;

            AudioSource source = holder.AddComponent<AudioSource>();
            source.clip = clip;
            source.volume = info.volume;
            source.loop = info.loop;
            source.Play();

            PlayingSound sound = new PlayingSound();
            sound.id = nextId++;
            sound.info = info;
            sound.source = source;
            sound.endTime = info.loop ? float.MaxValue : Time.time + clip.length;
            sound.fadeDuration = -1f;
            playing.Add(sound);

            return sound.id;
        }

        public void Stop(int soundId) {
            Stop(soundId, -1f);
        }

        /// <summary>
        /// A fade of zero or less stops at once; otherwise the volume falls to zero over fade
        /// seconds first.
        /// </summary>
        public void Stop(int soundId, float fade) {
            // An unknown id, or one that has already completed, is ignored.
            PlayingSound sound = playing.Find(s => s.id == soundId);
            if (sound != null) {
                StopSound(sound, fade);
            }
        }

        public void Stop(string soundName) {
            Stop(soundName, -1f);
        }

        /// <summary>
        /// Stops every playing copy of the named sound.
        /// </summary>
        public void Stop(string soundName, float fade) {
            // Iterates over a copy, because StopSound can call Complete, which removes entries
            // from playing.
            foreach (PlayingSound sound in playing.ToArray()) {
                if (sound.info.name == soundName) {
                    StopSound(sound, fade);
                }
            }
        }

        public bool IsSoundPlaying(string soundName) {
            // A sound that is fading still counts as playing until its fade ends.
            return playing.Exists(s => s.info.name == soundName);
        }

        public bool IsSoundPlaying(int soundId) {
            return playing.Exists(s => s.id == soundId);
        }

        protected virtual void Update() {
            foreach (PlayingSound sound in playing.ToArray()) {
                // A running fade takes the place of the end time. A non-looping clip that runs out
                // during a fade keeps its entry until the fade finishes. Example: startVolume 0.8
                // and fade 2 s, one second in: progress is 0.5 and the volume is 0.4. Mathf.Lerp
                // clamps progress, so the volume never goes below zero.
                if (sound.fadeDuration > 0) {
                    float progress = (Time.time - sound.fadeStartTime) / sound.fadeDuration;
                    if (sound.source != null) {
                        sound.source.volume = Mathf.Lerp(sound.startVolume, 0f, progress);
                    }
                    if (progress >= 1f) {
                        Complete(sound);
                    }
                } else if (Time.time >= sound.endTime) {
                    Complete(sound);
                }
            }
        }

        protected virtual void OnDestroy() {
            // Clears the list without raising OnSoundComplete for the sounds still playing.
            playing.Clear();
        }

        private void StopSound(PlayingSound sound, float fade) {
            if (fade > 0 && sound.source != null) {
                // A second Stop with a fade leaves the running fade's start and length unchanged.
                // A Stop with no fade, or a sound whose source is gone, completes at once, even in
                // the middle of a fade.
                if (sound.fadeDuration <= 0) {
                    sound.fadeStartTime = Time.time;
                    sound.fadeDuration = fade;
                    sound.startVolume = sound.source.volume;
                }
                return;
            }
            Complete(sound);
        }

        private void Complete(PlayingSound sound) {
            // Returns early when the entry was already removed, so no sound is completed twice.
            if (!playing.Remove(sound)) {
                return;
            }
            if (sound.source != null) {
                sound.source.Stop();
                // Destroys the holder object that Play created, not only the AudioSource.
                Destroy(sound.source.gameObject);
            }
            if (OnSoundComplete != null) {
                OnSoundComplete(sound.id);
            }
        }

        private void AssertInitialized() {
            if (!initialized) {
                Initialize();
            }
        }

        private void AddToLookup(SoundInfo info) {
            if (info != null && !string.IsNullOrEmpty(info.name) && !soundsByName.ContainsKey(info.name)) {
                soundsByName.Add(info.name, info);
            }
        }
    }
}
