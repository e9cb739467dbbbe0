// Stand-in for Unity: legacy Animation as named states whose time advances each frame (nothing is posed).
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum WrapMode
    {
        Default = 0,
        Once = 1,
        Loop = 2,
        PingPong = 4,
        ClampForever = 8
    }

    public enum PlayMode
    {
        StopSameLayer = 0,
        StopAll = 4
    }

    public enum QueueMode
    {
        CompleteOthers = 0,
        PlayNow = 2
    }

    /// <summary>
    /// A call to functionName on the animated GameObject when a state's time passes time.
    /// </summary>
    public class AnimationEvent
    {
        public string functionName;
        public float time;
        public int intParameter;
    }

    /// <summary>
    /// A clip without curves stands for an asset that is not here: a blank clip 1 s long.
    /// SetCurve makes the clip as long as its longest curve.
    /// </summary>
    public class AnimationClip : Object
    {
        internal const float PlaceholderLength = 1f;

        public WrapMode wrapMode;

        private float mCurveLength = -1f;
        private readonly List<AnimationEvent> mEvents = new List<AnimationEvent>();

        public float length
        {
            get { return mCurveLength < 0f ? PlaceholderLength : mCurveLength; }
        }

        internal List<AnimationEvent> Events
        {
            get { return mEvents; }
        }

        public void AddEvent(AnimationEvent evt)
        {
            mEvents.Add(evt);
        }
    }

    /// <summary>
    /// A reference the engine tracks; it tests as true while it exists.
    /// </summary>
    public class TrackedReference
    {
        public static implicit operator bool(TrackedReference exists)
        {
            return !ReferenceEquals(exists, null);
        }
    }

    public class AnimationState : TrackedReference
    {
        private string mName;
        private List<Transform> mMixingTransforms = new List<Transform>();

        public AnimationClip clip { get; internal set; }
        public bool enabled;
        public float weight;
        public WrapMode wrapMode;
        public float time;
        public float speed = 1f;
        public int layer;

        internal AnimationState(string name, AnimationClip clip)
        {
            mName = name;
            this.clip = clip;
            wrapMode = clip.wrapMode;
        }

        public string name
        {
            get { return mName; }
            set { mName = value; }
        }

        public float length
        {
            get { return clip.length; }
        }

        public float normalizedTime
        {
            get { return length > 0f ? time / length : 0f; }
            set { time = value * length; }
        }

        public float normalizedSpeed
        {
            get { return length > 0f ? speed / length : 0f; }
            set { speed = value * length; }
        }

        /// <summary>
        /// The transform is only recorded and recursive is ignored; nothing in this stub reads the
        /// list, whereas Unity limits the state to animating that transform (and its children when
        /// recursive is true).
        /// </summary>
        public void AddMixingTransform(Transform mix, bool recursive = true)
        {
            mMixingTransforms.Add(mix);
        }

        internal void Halt()
        {
            enabled = false;
            weight = 0f;
            time = 0f;
        }

        internal AnimationState Copy()
        {
            AnimationState copy = (AnimationState)MemberwiseClone();
            copy.mMixingTransforms = new List<Transform>(mMixingTransforms);
            return copy;
        }
    }

    /// <summary>
    /// The legacy animation player. A clip asked for by a name that was never added is made as a
    /// blank placeholder. Cross-fades and blends switch at once.
    /// </summary>
    public class Animation : Behaviour, IEnumerable
    {
        private struct Queued
        {
            public string name;
            public PlayMode mode;
        }

        public AnimationClip clip;
        public WrapMode wrapMode;

        private List<AnimationState> mStates = new List<AnimationState>();
        private List<Queued> mQueue = new List<Queued>();

        /// <summary>
        /// A name with no state gets a blank placeholder state added here, so this never gives
        /// null; Unity gives null for a name that was never added.
        /// </summary>
        public AnimationState this[string name]
        {
            get { return State(name); }
        }

        public bool isPlaying
        {
            get
            {
                foreach (AnimationState state in mStates)
                {
                    if (state.enabled)
                    {
                        return true;
                    }
                }
                return false;
            }
        }

        private AnimationState Find(string name)
        {
            foreach (AnimationState state in mStates)
            {
                if (state.name == name)
                {
                    return state;
                }
            }
            return null;
        }

        private AnimationState State(string name)
        {
            AnimationState state = Find(name);
            if (state == null)
            {
                AnimationClip placeholder = new AnimationClip();
                placeholder.name = name;
                state = new AnimationState(name, placeholder);
                mStates.Add(state);
            }
            return state;
        }

        public void AddClip(AnimationClip clip, string newName)
        {
            AnimationState old = Find(newName);
            if (old != null)
            {
                mStates.Remove(old);
            }
            mStates.Add(new AnimationState(newName, clip));
        }

        /// <summary>
        /// Plays the default clip.
        /// </summary>
        public bool Play(PlayMode mode = PlayMode.StopSameLayer)
        {
            if (clip == null)
            {
                return false;
            }
            if (Find(clip.name) == null)
            {
                AddClip(clip, clip.name);
            }
            return Play(clip.name, mode);
        }

        /// <summary>
        /// Starts the state without rewinding it and stops the others the mode names.
        /// </summary>
        public bool Play(string animation, PlayMode mode = PlayMode.StopSameLayer)
        {
            // An unknown name gets a blank placeholder state through State, so this always returns
            // true; Unity logs an error and returns false when no state has that name.
            AnimationState target = State(animation);
            foreach (AnimationState state in mStates)
            {
                if (state != target && (mode == PlayMode.StopAll || state.layer == target.layer))
                {
                    state.Halt();
                }
            }
            if (mode == PlayMode.StopAll)
            {
                mQueue.Clear();
            }
            target.enabled = true;
            target.weight = 1f;
            return true;
        }

        public void CrossFade(string animation, float fadeLength = 0.3f, PlayMode mode = PlayMode.StopSameLayer)
        {
            Play(animation, mode);
        }

        /// <summary>
        /// Starts the state at the target weight and leaves the others playing.
        /// </summary>
        public void Blend(string animation, float targetWeight = 1f, float fadeLength = 0.3f)
        {
            AnimationState state = State(animation);
            state.enabled = true;
            state.weight = targetWeight;
        }

        /// <summary>
        /// Plays the state once every other state has stopped (at once with QueueMode.PlayNow or
        /// when nothing plays).
        /// </summary>
        public AnimationState PlayQueued(string animation, QueueMode queue = QueueMode.CompleteOthers, PlayMode mode = PlayMode.StopSameLayer)
        {
            // The state returned is the named state itself, so a queued play shares its time and
            // weight; Unity returns a separate queued copy of the state.
            AnimationState state = State(animation);
            if (queue == QueueMode.PlayNow || (!isPlaying && mQueue.Count == 0))
            {
                Play(animation, mode);
            }
            else
            {
                mQueue.Add(new Queued { name = animation, mode = mode });
            }
            return state;
        }

        public AnimationState CrossFadeQueued(string animation, float fadeLength = 0.3f, QueueMode queue = QueueMode.CompleteOthers, PlayMode mode = PlayMode.StopSameLayer)
        {
            return PlayQueued(animation, queue, mode);
        }

        public void Stop()
        {
            foreach (AnimationState state in mStates)
            {
                state.Halt();
            }
            mQueue.Clear();
        }

        public void Stop(string name)
        {
            AnimationState state = Find(name);
            if (state != null)
            {
                state.Halt();
            }
        }

        public bool IsPlaying(string name)
        {
            AnimationState state = Find(name);
            return state != null && state.enabled;
        }

        public IEnumerator GetEnumerator()
        {
            return new List<AnimationState>(mStates).GetEnumerator();
        }

        internal override void AfterClone()
        {
            List<AnimationState> states = new List<AnimationState>();
            foreach (AnimationState state in mStates)
            {
                states.Add(state.Copy());
            }
            mStates = states;
            mQueue = new List<Queued>(mQueue);
        }

        /// <summary>
        /// Advances every enabled Animation on an active GameObject.
        /// </summary>
        internal static void TickAll(float dt)
        {
            foreach (Object o in Object.FindObjectsOfType(typeof(Animation)))
            {
                Animation animation = o as Animation;
                if (animation != null && animation.enabled && animation.gameObject.activeInHierarchy)
                {
                    animation.Tick(dt);
                }
            }
        }

        private WrapMode ModeOf(AnimationState state)
        {
            WrapMode mode = state.wrapMode != WrapMode.Default ? state.wrapMode : wrapMode;
            return mode == WrapMode.Default ? WrapMode.Once : mode;
        }

        /// <summary>
        /// Once ends and stops the state (time back to 0); Loop and PingPong go on; ClampForever
        /// holds at the end and stays playing. Events whose time is passed are sent. Then the next
        /// queued state starts when nothing plays.
        /// </summary>
        private void Tick(float dt)
        {
            List<AnimationEvent> fired = new List<AnimationEvent>();
            foreach (AnimationState state in mStates.ToArray())
            {
                if (!state.enabled)
                {
                    continue;
                }
                float before = state.time;
                state.time += dt * state.speed;
                WrapMode mode = ModeOf(state);
                bool repeats = mode == WrapMode.Loop || mode == WrapMode.PingPong;
                bool ended = mode == WrapMode.Once
                    && ((state.speed >= 0f && state.time >= state.length) || (state.speed < 0f && state.time <= 0f));
                float lo = Math.Min(before, state.time);
                float hi = Math.Max(before, state.time);
                foreach (AnimationEvent evt in state.clip.Events)
                {
                    int crossings = Crossings(evt.time, lo, hi, state.length, repeats);
                    for (int i = 0; i < crossings; i++)
                    {
                        fired.Add(evt);
                    }
                }
                if (ended)
                {
                    state.Halt();
                }
            }
            if (mQueue.Count > 0 && !isPlaying)
            {
                Queued next = mQueue[0];
                mQueue.RemoveAt(0);
                Play(next.name, next.mode);
            }
            foreach (AnimationEvent evt in fired)
            {
                if (this == null)
                {
                    break;
                }
                gameObject.SendMessage(evt.functionName, evt, SendMessageOptions.DontRequireReceiver);
            }
        }

        private static int Crossings(float at, float lo, float hi, float length, bool repeats)
        {
            if (!repeats || length <= 0f)
            {
                return lo < at && at <= hi ? 1 : 0;
            }
            int first = (int)Math.Floor((lo - at) / length) + 1;
            int last = (int)Math.Floor((hi - at) / length);
            return Math.Max(0, last - first + 1);
        }
    }
}
