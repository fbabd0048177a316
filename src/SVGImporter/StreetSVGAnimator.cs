using System;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.Serialization;

namespace SVGImporter
{
    [RequireComponent(typeof(SVGRenderer))]
    public class StreetSVGAnimator : MonoBehaviour
    {
        public enum WrapMode
        {
            ONCE,
            LOOP,
            PING_PONG
        }

        [EasyEditor.Inspector(group = "", order = 2)]
        public SVGAsset[] frames;
        /// <summary>
        /// Rate used while useStandardFPS is set.
        /// </summary>
        public const float standardFPS = 18f;
        [SerializeField]
        private bool useStandardFPS = true;
        [SerializeField]
        [EasyEditor.Visibility("useStandardFPS", false)]
        private float fps = 1f;

        public bool playOnAwake = true;
        /// <summary>
        /// Negative means not yet computed.
        /// </summary>
        float duration_ = -1; //Stores the duration (fps or custom duration) of the animation

        public float timeScale = 1.0f;
        public bool direction = true; //forwards if true, backwards if false
        public WrapMode wrapMode;
        /// <summary>
        /// -1 means unlimited; otherwise this counts extra playthroughs after the first.
        /// </summary>
        public int loops = -1;
        public int currentLoop;
        /// <summary>
        /// When set, finishing resets progress to 0 so the first frame shows; otherwise the end
        /// frame stays.
        /// </summary>
        public bool rewind;
        public float progress;
        public UnityEvent onPlay;
        public UnityEvent onStop;

        /// <summary>
        /// Callback function that is triggered when the animation has completed a full cycle (forwards and back).
        /// In "Once" mode, this event will fire once, in "Loop" this event will fire at the end of each loop, and in
        /// "Ping-Pong" the event will fire at the end of each forwards-backwards cycle
        /// </summary>
        [FormerlySerializedAs("onComplete")]
        [SerializeField]
        protected OnCompleteEvent m_onComplete = new OnCompleteEvent();
        
        /// <summary>
        /// Callback function that is triggered whenever a frame is displayed
        /// </summary>
        [FormerlySerializedAs("onFrameChange")]
        [SerializeField]
        protected OnFrameChangeEvent m_onFrameChange = new OnFrameChangeEvent();

        protected bool _isPlaying;
        protected SVGRenderer svgRenderer;

        public void LastFrame()
        {
            // Shows the last frame without touching progress. While playing, the next UpdateMesh
            // replaces it.
            if (frames.Length < 1)
            {
                return;
            }
            svgRenderer.vectorGraphics = frames[frames.Length - 1];           
        }

        /// <summary>
        /// The duration of one playthrough of the animation, in seconds
        /// </summary>
        public float duration
        {
            get
            {
                // Computed once, e.g. 9 frames at 18 fps give 0.5 s. Later changes to frames, fps
                // or useStandardFPS are not picked up.
                if (duration_ < 0)
                    duration_ = frames.Length / ((useStandardFPS)? standardFPS : fps);
                return duration_;
            }
        }

        /// <summary>
        /// Callback function that is triggered when the animation has completed a full cycle (forwards and back).
        /// In "Once" mode, this event will fire once, in "Loop" this event will fire at the end of each loop, and in
        /// "Ping-Pong" the event will fire at the end of each forwards-backwards cycle
        /// </summary>
        public OnCompleteEvent onComplete
        {
            get { return m_onComplete; }
            set { m_onComplete = value; }
        }
        
        /// <summary>
        /// Callback function that is triggered whenever a frame is displayed
        /// </summary>
        public OnFrameChangeEvent onFrameChange
        {
            get { return m_onFrameChange; }
            set { m_onFrameChange = value; }
        }
        
        // The same events under the names that the Street code reads.
        public OnCompleteEvent OnComplete { get { return m_onComplete; } }
        public OnFrameChangeEvent OnFrameChange { get { return m_onFrameChange; } }

        public void Play()
        {
            // onPlay fires only when starting from stopped or paused, not on repeated calls.
            if (!_isPlaying)
            {
                if (onPlay != null) onPlay.Invoke();
            }
            _isPlaying = true;
        }

        public void Stop()
        {
            // Resets even when not playing; onStop fires only if it was playing.
            currentLoop = 0;
            progress = 0f;
            if (_isPlaying)
                FireStopEvent();
            _isPlaying = false;
        }

        public void Pause()
        {
            // Keeps progress and currentLoop and fires no event.
            _isPlaying = false;
        }

        public void Restart()
        {
            Stop();
            // A backward play starts from the last frame.
            if (!direction)
                progress = duration;
            Play();
        }

        public bool isPlaying
        {
            get { return _isPlaying; }
        }


        protected virtual void Awake()
        {
            // OnEnable's UpdateMesh needs svgRenderer; Unity calls Awake first.
            svgRenderer = GetComponent<SVGRenderer>();
        }

        protected virtual void Start()
        {
            if (playOnAwake)
                Play();
        }

        void OnEnable()
        {
            // Shows the frame for the current progress as soon as the object is enabled, which
            // needs at least one frame.
            UpdateMesh();
        }

        protected virtual void LateUpdate()
        {
            if (!_isPlaying)
                return; //Do nothing if the animator is paused

            if (progress >= 0f && direction)
            {
                //Update the progress timer forwards
                progress += Time.deltaTime * timeScale;
                if (progress >= duration)
                {
                    // AnimationEnded runs before the wrap below, so a Stop reset to 0 is what the
                    // mesh then shows.
                    AnimationEnded();
                }
            }
            else if (progress <= duration && !direction)
            {
                //Update the progress timer backwards
                progress -= Time.deltaTime * timeScale;
                if (progress <= 0f)
                {
                    AnimationEnded();
                }
            }

            //Wrap the animation time
            switch (wrapMode)
            {
                case WrapMode.ONCE:
                    progress = Mathf.Clamp(progress, 0f, duration);
                    break;
                case WrapMode.LOOP:
                    // Keeps overshoot: 0.55 s with a 0.5 s duration becomes 0.05 s.
                    progress = Mathf.Repeat(progress, duration);
                    break;
                case WrapMode.PING_PONG:
                    // Clamped, not wrapped; the reversal in AnimationEnded makes the next frame
                    // run back from the end.
                    progress = Mathf.Clamp(progress, 0f, duration);
                    break;
            }

            UpdateMesh();
        }

        public void UpdateMesh()
        {
            //Get the current frame and display it
            int currentFrame = Mathf.Clamp(Mathf.RoundToInt(normalizedProgress * frames.Length - 0.5f), 0, frames.Length - 1);
            // Swaps and raises onFrameChange only when the frame changes.
            if (svgRenderer.vectorGraphics != frames[currentFrame])
            {
                svgRenderer.vectorGraphics = frames[currentFrame];
                m_onFrameChange.Invoke(this, currentFrame);
            }
        }
        private void FireStopEvent()
        {
            if (onStop != null)
            {
                onStop.Invoke();
            }
        }

        private void AnimationEnded()
        {
            switch (wrapMode)
            {
                case WrapMode.ONCE:
                    if (rewind)
                    {
                        Stop();
                    }
                    else
                    {
                        _isPlaying = false;
                        FireStopEvent();
                    }
                    // onComplete fires after the stop handling, whether rewinding or holding the
                    // last frame.
                    m_onComplete.Invoke(this);
                    
                    break;

                case WrapMode.LOOP:
                    // Until the limit, each end adds one to currentLoop, so loops = 2 plays the
                    // clip three times.
                    if (loops >= 0 && currentLoop >= loops)
                    {
                        if (rewind)
                        {
                            Stop();
                        }
                        else
                        {
                            currentLoop = loops;
                            _isPlaying = false;
                            FireStopEvent();
                        }
                        m_onComplete.Invoke(this);
                    }
                    else
                    {
                        currentLoop++;
                    }
                    break;
                case WrapMode.PING_PONG:
                    // Every end, forward or backward, counts one loop and flips direction. loops =
                    // 1 runs forward, then back, then stops.
                    if (loops >= 0 && currentLoop >= loops)
                    {
                        if (rewind)
                        {
                            Stop();
                        }
                        else
                        {
                            currentLoop = loops;
                            _isPlaying = false;
                            FireStopEvent();
                        }
                        m_onComplete.Invoke(this);
                    }
                    else
                    {
                        direction = !direction;
                        currentLoop++;
                    }
                    break;
            }
        }

        public float normalizedProgress
        {
            // Zero duration, as with no frames, yields 0 instead of dividing by zero.
            get { return (duration == 0) ? 0f : Mathf.Clamp01(progress / duration); }
        }

        [Serializable]
        public class OnCompleteEvent : UnityEvent<StreetSVGAnimator>
        { }

        [Serializable]
        public class OnFrameChangeEvent : UnityEvent<StreetSVGAnimator, int>
        { }
    }
}
