// Stand-in for Unity: audio as state; a source "plays" for its clip's length of scaled time, nothing is heard.
using System;

namespace UnityEngine
{
    public enum AudioRolloffMode
    {
        Logarithmic
    }

    /// <summary>
    /// A sound clip: only its name and length matter here. A clip made with new AudioClip() is a
    /// placeholder 1 s long.
    /// </summary>
    public class AudioClip : Object
    {
        private int mSamples = 44100;
        private int mFrequency = 44100;

        public float length
        {
            get { return mFrequency > 0 ? (float)mSamples / mFrequency : 0f; }
        }
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float volume = 1f;
        public float pitch = 1f;
        public bool loop;
        public float dopplerLevel = 1f;
        public float minDistance = 1f;
        public float maxDistance = 500f;
        public float spread;
        public float pan;
        public float panLevel = 1f;
        public AudioRolloffMode rolloffMode = AudioRolloffMode.Logarithmic;

        private bool mPlaying;
        private float mEndTime;
        private float mOneShotEndTime = float.NegativeInfinity;

        /// <summary>
        /// True from Play until the clip's length over |pitch| has passed (scaled time), for ever
        /// while looping; also while a PlayOneShot clip lasts.
        /// </summary>
        public bool isPlaying
        {
            get
            {
                float now = Time.time;
                return (mPlaying && clip != null && (loop || now < mEndTime)) || now < mOneShotEndTime;
            }
        }

        private float Duration(AudioClip sound)
        {
            float rate = Math.Abs(pitch);
            return rate > 0f ? sound.length / rate : float.PositiveInfinity;
        }

        /// <summary>
        /// Starts the clip from the beginning; a disabled source or one on an inactive GameObject
        /// does not play.
        /// </summary>
        public void Play()
        {
            if (!enabled || !gameObject.activeInHierarchy || clip == null)
            {
                return;
            }
            mPlaying = true;
            mEndTime = Time.time + Duration(clip);
        }

        public void Stop()
        {
            mPlaying = false;
            mOneShotEndTime = float.NegativeInfinity;
        }

        public void PlayOneShot(AudioClip clip, float volumeScale = 1f)
        {
            if (clip == null || !enabled || !gameObject.activeInHierarchy)
            {
                return;
            }
            mOneShotEndTime = Math.Max(mOneShotEndTime, Time.time + Duration(clip));
        }

        /// <summary>
        /// Nothing is mixed here, so the output is silence.
        /// </summary>
        public void GetOutputData(float[] samples, int channel)
        {
            Array.Clear(samples, 0, samples.Length);
        }
    }

    public class AudioListener : Behaviour
    {
        public static float volume = 1f;
    }

    public class AudioLowPassFilter : Behaviour
    {
        public float cutoffFrequency = 5000f;
    }
}
