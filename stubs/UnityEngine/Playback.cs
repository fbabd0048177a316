// Stand-in for Unity's legacy Animation (clips, states, animation events), AnimationCurve,
// ParticleSystem and AudioSource/AudioClip: plain holders of their playing state that the frame
// loop advances (Runtime calls Tick each frame), so code that starts them and waits for them to
// end runs as in the player. Nothing is drawn or heard; clip lengths are set by the host.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    internal interface IEngineComponent
    {
        void OnEnable();
        void OnDisable();
        void Tick();
    }

    public enum WrapMode { Default = 0, Once = 1, Clamp = 1, Loop = 2, PingPong = 4, ClampForever = 8 }

    public enum PlayMode { StopSameLayer = 0, StopAll = 4 }

    public sealed class AnimationEvent
    {
        public float time { get; set; }
        public string functionName { get; set; }
        public string stringParameter { get; set; }
        public float floatParameter { get; set; }
        public int intParameter { get; set; }
        public Object objectReferenceParameter { get; set; }
    }

    public sealed class AnimationClip : Object
    {
        [SerializeField] private List<AnimationEvent> clipEvents = new List<AnimationEvent>();

        public AnimationClip() { name = ""; }

        /// <summary>Set by the host: clip files (and so their curves) are not written.</summary>
        public float length { get; set; }
        public float frameRate { get; set; } = 60f;
        public WrapMode wrapMode { get; set; }
        public bool legacy { get; set; } = true;
        public AnimationEvent[] events { get { return clipEvents.ToArray(); } set { clipEvents = value.OrderBy(e => e.time).ToList(); } }
        public void AddEvent(AnimationEvent evt) { clipEvents.Add(evt); clipEvents.Sort((a, b) => a.time.CompareTo(b.time)); }
    }

    public sealed class AnimationState
    {
        internal Animation owner;
        public AnimationClip clip { get; internal set; }
        public string name { get; set; }
        public bool enabled { get; set; }
        public float time { get; set; }
        public float speed { get; set; } = 1f;
        public WrapMode wrapMode { get; set; }
        public float length { get { return clip.length; } }
        public float normalizedTime { get { return length > 0f ? time / length : 0f; } set { time = value * length; } }
    }

    public sealed class Animation : Behaviour, IEnumerable, IEngineComponent
    {
        [SerializeField] private AnimationClip defaultClip;
        [SerializeField] private List<AnimationClip> clips = new List<AnimationClip>();
        [SerializeField] private List<string> clipNames = new List<string>();
        [NonSerialized] private List<AnimationState> states;

        public bool playAutomatically { get; set; } = true;
        public WrapMode wrapMode { get; set; }

        public AnimationClip clip
        {
            get { return defaultClip; }
            set { defaultClip = value; if (value != null && GetClip(value.name) == null) AddClip(value, value.name); }
        }

        private List<AnimationState> States
        {
            get
            {
                if (states == null) states = clips.Select((c, i) => new AnimationState { owner = this, clip = c, name = clipNames[i], wrapMode = c.wrapMode }).ToList();
                return states;
            }
        }

        public AnimationState this[string name] { get { return States.FirstOrDefault(s => s.name == name); } }

        public void AddClip(AnimationClip clip, string newName)
        {
            RemoveClip(newName);
            clips.Add(clip);
            clipNames.Add(newName);
            States.Add(new AnimationState { owner = this, clip = clip, name = newName, wrapMode = clip.wrapMode });
        }

        public void RemoveClip(string clipName)
        {
            int i = clipNames.IndexOf(clipName);
            if (i < 0) return;
            clips.RemoveAt(i);
            clipNames.RemoveAt(i);
            States.RemoveAt(i);
        }

        public AnimationClip GetClip(string name) { int i = clipNames.IndexOf(name); return i < 0 ? null : clips[i]; }
        public int GetClipCount() { return clips.Count; }

        public bool isPlaying { get { return States.Any(s => s.enabled); } }
        public bool IsPlaying(string name) { AnimationState s = this[name]; return s != null && s.enabled; }

        public bool Play() { return defaultClip != null && Play(clipNames[clips.IndexOf(defaultClip)]); }
        public bool Play(string animation, PlayMode mode = PlayMode.StopSameLayer)
        {
            AnimationState state = this[animation];
            if (state == null)
            {
                Debug.LogWarning("The animation state " + animation + " could not be played because it couldn't be found!");
                return false;
            }
            // The mode argument is ignored in this stub, and every other state is stopped and
            // rewound; Unity's StopSameLayer stops only the states on the played state's layer,
            // and this stub has no layers.
            foreach (AnimationState s in States) if (s != state) Reset(s);
            state.enabled = true;
            return true;
        }

        public void Stop() { foreach (AnimationState s in States) Reset(s); }
        public void Stop(string name) { AnimationState s = this[name]; if (s != null) Reset(s); }
        private static void Reset(AnimationState s) { s.enabled = false; s.time = 0f; }

        public IEnumerator GetEnumerator() { return States.ToArray().GetEnumerator(); }

        void IEngineComponent.OnEnable() { if (playAutomatically && defaultClip != null) { Stop(); Play(); } }
        void IEngineComponent.OnDisable() { }

        void IEngineComponent.Tick()
        {
            if (!isActiveAndEnabled) return;
            foreach (AnimationState s in States.Where(x => x.enabled).ToArray())
            {
                float from = s.time;
                s.time += Time.deltaTime * s.speed;
                WrapMode mode = s.wrapMode == WrapMode.Default ? (wrapMode == WrapMode.Default ? WrapMode.Once : wrapMode) : s.wrapMode;
                float len = s.length;
                // PingPong is wrapped here exactly as Loop, so time restarts at 0 after reaching
                // the clip's length. In Unity, PingPong runs the clip backwards and forwards
                // instead.
                if (mode == WrapMode.Loop || mode == WrapMode.PingPong)
                {
                    FireEvents(s.clip, from, s.time);
                    if (len > 0f && s.time >= len)
                    {
                        s.time %= len;
                        FireEvents(s.clip, -1f, s.time);
                    }
                }
                else
                {
                    FireEvents(s.clip, from, Mathf.Min(s.time, len));
                    if (s.time >= len)
                    {
                        if (mode == WrapMode.ClampForever) s.time = len;
                        else Reset(s);
                    }
                }
            }
        }

        // Events in (from, to] go to the object's scripts, as SendMessage with the parameter the method takes.
        private void FireEvents(AnimationClip c, float from, float to)
        {
            foreach (AnimationEvent e in c.events.Where(e => e.time > from && e.time <= to || (from < 0f && e.time == 0f)))
            {
                foreach (MonoBehaviour mb in GetComponents<MonoBehaviour>())
                {
                    MethodInfo m = Runtime.FindMessage(mb.GetType(), e.functionName, 1);
                    if (m == null) { Runtime.CallMessage(mb, e.functionName, null); continue; }
                    Type p = m.GetParameters()[0].ParameterType;
                    object arg = p == typeof(string) ? e.stringParameter : p == typeof(float) ? e.floatParameter : p == typeof(int) ? e.intParameter
                        : p == typeof(AnimationEvent) ? e : (object)e.objectReferenceParameter;
                    Runtime.CallMessage(mb, e.functionName, arg);
                }
            }
        }
    }

    public struct Keyframe
    {
        public Keyframe(float time, float value) : this(time, value, 0f, 0f) { }
        public Keyframe(float time, float value, float inTangent, float outTangent) { this.time = time; this.value = value; this.inTangent = inTangent; this.outTangent = outTangent; }

        public float time { get; set; }
        public float value { get; set; }
        public float inTangent { get; set; }
        public float outTangent { get; set; }
    }

    [Serializable]
    public class AnimationCurve
    {
        [SerializeField] private List<Keyframe> m_Keys = new List<Keyframe>();

        public AnimationCurve() { }
        public AnimationCurve(params Keyframe[] keys) { this.keys = keys; }

        public Keyframe[] keys { get { return m_Keys.ToArray(); } set { m_Keys = value.OrderBy(k => k.time).ToList(); } }
        public int length { get { return m_Keys.Count; } }
        public Keyframe this[int index] { get { return m_Keys[index]; } }
        public int AddKey(float time, float value) { return AddKey(new Keyframe(time, value)); }
        /// <summary>
        /// A key at a time that another key already has is still added here, so two keys share that
        /// time and the returned index points at one of them. Unity adds no key in that case and
        /// returns -1.
        /// </summary>
        public int AddKey(Keyframe key) { m_Keys.Add(key); m_Keys.Sort((a, b) => a.time.CompareTo(b.time)); return m_Keys.IndexOf(key); }

        /// <summary>Cubic Hermite between keys with their tangents; clamped outside the keys.</summary>
        public float Evaluate(float time)
        {
            if (m_Keys.Count == 0) return 0f;
            if (time <= m_Keys[0].time) return m_Keys[0].value;
            Keyframe last = m_Keys[m_Keys.Count - 1];
            if (time >= last.time) return last.value;
            int i = m_Keys.FindLastIndex(k => k.time <= time);
            Keyframe a = m_Keys[i], b = m_Keys[i + 1];
            float dt = b.time - a.time;
            if (float.IsInfinity(a.outTangent) || float.IsInfinity(b.inTangent)) return a.value;
            float t = (time - a.time) / dt, t2 = t * t, t3 = t2 * t;
            return (2f * t3 - 3f * t2 + 1f) * a.value + (t3 - 2f * t2 + t) * a.outTangent * dt + (-2f * t3 + 3f * t2) * b.value + (t3 - t2) * b.inTangent * dt;
        }

        public static AnimationCurve Linear(float timeStart, float valueStart, float timeEnd, float valueEnd)
        {
            float s = timeEnd == timeStart ? 0f : (valueEnd - valueStart) / (timeEnd - timeStart);
            return new AnimationCurve(new Keyframe(timeStart, valueStart, 0f, s), new Keyframe(timeEnd, valueEnd, s, 0f));
        }

        public static AnimationCurve EaseInOut(float timeStart, float valueStart, float timeEnd, float valueEnd)
        {
            return new AnimationCurve(new Keyframe(timeStart, valueStart), new Keyframe(timeEnd, valueEnd));
        }

        public static AnimationCurve Constant(float timeStart, float timeEnd, float value)
        {
            return new AnimationCurve(new Keyframe(timeStart, value), new Keyframe(timeEnd, value));
        }
    }

    public sealed class ParticleSystem : Component, IEngineComponent
    {
        private enum State { Stopped, Playing, Paused }

        [SerializeField] private float duration = 5f, startLifetime = 5f, simulationSpeed = 1f;
        [SerializeField] private bool loop = true, playOnAwake = true, emissionEnabled = true;
        [SerializeField] private Color startColorValue = Color.white;
        [NonSerialized] private State state;
        [NonSerialized] private bool emitting;
        [NonSerialized] private float elapsed, aliveUntil = -1f;

        public struct MainModule
        {
            internal ParticleSystem ps;
            public float duration { get { return ps.duration; } set { ps.duration = value; } }
            public bool loop { get { return ps.loop; } set { ps.loop = value; } }
            public bool playOnAwake { get { return ps.playOnAwake; } set { ps.playOnAwake = value; } }
            public float simulationSpeed { get { return ps.simulationSpeed; } set { ps.simulationSpeed = value; } }
            public float startLifetime { get { return ps.startLifetime; } set { ps.startLifetime = value; } }
        }

        public struct EmissionModule
        {
            internal ParticleSystem ps;
            public bool enabled { get { return ps.emissionEnabled; } set { ps.emissionEnabled = value; } }
        }

        public MainModule main { get { return new MainModule { ps = this }; } }
        public EmissionModule emission { get { return new EmissionModule { ps = this }; } }
        public float time { get { return elapsed; } set { elapsed = value; } }
        public Color startColor { get { return startColorValue; } set { startColorValue = value; } }
        public bool isPlaying { get { return state == State.Playing; } }
        public bool isPaused { get { return state == State.Paused; } }
        public bool isEmitting { get { return state == State.Playing && emitting && emissionEnabled; } }
        public bool isStopped { get { return state == State.Stopped && !IsAlive(false); } }

        // Particles live on for their lifetime after the emission ends.
        public bool IsAlive(bool withChildren = true)
        {
            return isEmitting || Time.time < aliveUntil || (withChildren && Children().Any(c => c != this && c.IsAlive(false)));
        }

        private IEnumerable<ParticleSystem> Systems(bool withChildren) { return withChildren ? Children() : new[] { this }; }
        private ParticleSystem[] Children() { return GetComponentsInChildren<ParticleSystem>(true); }

        public void Play(bool withChildren = true)
        {
            foreach (ParticleSystem p in Systems(withChildren))
            {
                if (p.state == State.Stopped) p.elapsed = 0f;
                p.state = State.Playing;
                p.emitting = true;
            }
        }

        public void Stop(bool withChildren = true)
        {
            foreach (ParticleSystem p in Systems(withChildren))
            {
                if (p.isEmitting) p.aliveUntil = Time.time + p.startLifetime;
                p.state = State.Stopped;
                p.emitting = false;
            }
        }

        public void Pause(bool withChildren = true) { foreach (ParticleSystem p in Systems(withChildren)) if (p.state == State.Playing) p.state = State.Paused; }
        public void Clear(bool withChildren = true) { foreach (ParticleSystem p in Systems(withChildren)) p.aliveUntil = -1f; }

        public void Simulate(float t, bool withChildren = true, bool restart = true)
        {
            foreach (ParticleSystem p in Systems(withChildren))
            {
                if (restart) p.elapsed = 0f;
                p.elapsed += t;
                p.emitting = true;
                p.state = State.Paused;
            }
        }

        // Played afresh each time its object becomes active; halted while inactive.
        void IEngineComponent.OnEnable() { if (playOnAwake) { state = State.Stopped; Play(false); } }
        void IEngineComponent.OnDisable() { }

        void IEngineComponent.Tick()
        {
            if (state != State.Playing) return;
            elapsed += Time.deltaTime * simulationSpeed;
            if (loop || elapsed < duration) return;
            if (emitting) { emitting = false; aliveUntil = Time.time + startLifetime; }
            if (Time.time >= aliveUntil) state = State.Stopped;
        }
    }

    public sealed class ParticleSystemRenderer : Renderer { }

    public sealed class AudioClip : Object
    {
        public AudioClip() { name = ""; }

        /// <summary>Set by the host: sound files are not loaded; the clip is silent.</summary>
        public float length { get; set; }
    }

    public sealed class AudioSource : Behaviour, IEngineComponent
    {
        private readonly List<float> oneShots = new List<float>();
        [NonSerialized] private bool playing, paused;

        public AudioClip clip { get; set; }
        public float volume { get; set; } = 1f;
        public float pitch { get; set; } = 1f;
        public bool loop { get; set; }
        public bool mute { get; set; }
        public bool playOnAwake { get; set; } = true;
        public float time { get; set; }
        public bool isPlaying { get { return (playing && !paused) || oneShots.Count > 0; } }

        public void Play() { if (clip == null) return; time = 0f; playing = true; paused = false; }
        public void Stop() { playing = paused = false; time = 0f; oneShots.Clear(); }
        public void Pause() { if (playing) paused = true; }
        public void UnPause() { paused = false; }
        public void PlayOneShot(AudioClip shot, float volumeScale = 1f) { if (shot != null) oneShots.Add(shot.length); }

        void IEngineComponent.OnEnable() { if (playOnAwake) Play(); }
        void IEngineComponent.OnDisable() { Stop(); }

        // Sound runs on real time, not on the scaled game time.
        void IEngineComponent.Tick()
        {
            // A negative pitch still moves time forward here, by its absolute value. In Unity, a
            // negative pitch plays the clip backwards.
            float dt = Time.unscaledDeltaTime * Mathf.Abs(pitch);
            for (int i = oneShots.Count - 1; i >= 0; i--) if ((oneShots[i] -= dt) <= 0f) oneShots.RemoveAt(i);
            if (!playing || paused || !isActiveAndEnabled) return;
            time += dt;
            if (time < clip.length) return;
            if (loop && clip.length > 0f) time %= clip.length;
            else { playing = false; time = 0f; }
        }
    }
}
