/*
 * Plays sound samples on named audio layers, each backed by one AudioSource kept in a static
 * dictionary, and fades layer volumes and the listener volume with coroutines hosted on the
 * singleton. Awake must run before any call, and Start before a request with an empty layer uses
 * the default source. Each request is stored as its layer's current config, and the coroutine
 * playing it quits once a newer request has taken the layer. Layer and listener fades likewise
 * give up when a newer fade sets a different target.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class AudioManager : MonoBehaviour
{
    /// <summary>
    /// One play request; the instance itself is the identity a playing coroutine compares against
    /// its layer's current config.
    /// </summary>
    [Serializable]
    public class SoundConfig
    {
        public SoundSamples Samples;
        public string AudioLayer = "Default";
        public float DopplerLevel = 1f;
        public float Pitch = 1f;

        /// <summary>
        /// Seconds: fade-in length, fade-out length, and how long the sound plays before fading out
        /// unless PlayForever is set.
        /// </summary>
        public float FadeInTime;
        public float FadeOutTime;
        public float PlayTime;
        public bool PlayForever;
        /// <summary>
        /// OneShot plays one sample once and is tracked by end time; otherwise the sample loops
        /// until stopped.
        /// </summary>
        public bool OneShot;
        public bool BypassFilters;

        public Transform PlayOnObject;
    }
    /// <summary>
    /// Per-layer state: Config is the latest request on the layer, EndTime the moment a one-shot
    /// clip ends, TargetVolume the goal of the latest layer fade.
    /// </summary>
    private class AudioEntry
    {
        public AudioSource Source;
        public SoundConfig Config;
        public float EndTime;
        public float TargetVolume;
    }

    public static AudioManager Singleton
    {
        get;
        private set;
    }

    /// <summary>
    /// Used for requests with an empty layer name; it never gets a dictionary entry, so layer fades
    /// and IsLayerPlaying do not reach it.
    /// </summary>
    static AudioSource defaultSource;
    static Dictionary<string, AudioEntry> sources;

    void Awake()
    {
        // The static dictionary is rebuilt on every Awake, so a new instance drops the previous
        // instance's layers.
        Singleton = this;
        sources = new Dictionary<string, AudioEntry>();
    }

    
    // Use this for initialization
    void Start()
    {
        defaultSource = (new GameObject("AudioLayer_Default")
        {
            transform = { parent = transform, localPosition = Vector3.zero }
        }).AddComponent<AudioSource>();
    }

    public static void PlaySound(SoundSamples samples, string audioLayer, float fadeInTime, float playTime, float fadeOutTime, bool playForever, bool oneShot, AudioSource mySource = null)
    {
        // DopplerLevel and Pitch keep their default of 1 and PlayOnObject stays null.
        PlaySound(new SoundConfig
        {
            Samples = samples,
            AudioLayer = audioLayer,
            FadeInTime = fadeInTime,
            FadeOutTime = fadeOutTime,
            PlayTime = playTime,
            PlayForever = playForever,
            OneShot = oneShot,
        }, mySource);
    }

    /// <summary>
    /// Plays on a throwaway object placed at onTransform's position as its sibling, copying
    /// copySource's 3D and pitch settings; when a clip is given, the object is destroyed 3 seconds
    /// after the clip's length.
    /// </summary>
    public static void PlaySoundAt(AudioClip clip, float volume, AudioSource copySource, string layer, Transform onTransform)
    {
        GameObject go = new GameObject(copySource.name + "_" + layer);
        go.transform.position = onTransform.position;
        go.transform.parent = onTransform.parent;
        AudioSource source = go.AddComponent<AudioSource>();

        source.dopplerLevel = copySource.dopplerLevel;
        source.maxDistance = copySource.maxDistance;
        source.minDistance = copySource.minDistance;
        source.pan = copySource.pan;
        source.pitch = copySource.pitch;
        source.spread = copySource.spread;
        source.rolloffMode = copySource.rolloffMode;

        source.loop = false;

        if (clip)
        {
            source.clip = clip;
            source.volume = volume;
            source.Play();
            Destroy(go, clip.length + 3);
        }
    }
    public static void PlaySound(SoundConfig cfg, AudioSource mySource = null)
    {
        // Needs Awake to have run, since the coroutine is hosted on Singleton.
        Singleton.StartCoroutine_Auto(_PlaySound(cfg, mySource));
    }

    static IEnumerator _PlaySound(SoundConfig cfg, AudioSource mySource)
    {
        AudioSource source;

        // Without a caller source a manager-owned one is used: the default for an empty layer,
        // else one created on the layer's first request and reused after.
        if (mySource == null)
        {
            if (string.IsNullOrEmpty(cfg.AudioLayer))
            {
                source = defaultSource;
            }
            else
            {
                if (!sources.ContainsKey(cfg.AudioLayer))
                {
                    var go = (new GameObject("AudioLayer_" + cfg.AudioLayer)
                    {
                        transform = { parent = Singleton.transform, localPosition = Vector3.zero }
                    });
                    AudioEntry entry = new AudioEntry();
                    entry.Source = go.AddComponent<AudioSource>();
                    entry.Config = cfg;
                    sources.Add(cfg.AudioLayer, entry);
                }
                source = sources[cfg.AudioLayer].Source;
            }
            source.dopplerLevel = cfg.DopplerLevel;

            source.pitch = cfg.Pitch;
        }
        else
        {
            // A caller source becomes the layer's registered source, replacing any earlier one, so
            // later fades and checks on the layer act on it.
            source = mySource;

            if (!string.IsNullOrEmpty(cfg.AudioLayer))
            {
                if (!sources.ContainsKey(cfg.AudioLayer))
                {
                    AudioEntry e = new AudioEntry();
                    e.Config = cfg;
                    e.Source = mySource;
                    sources.Add(cfg.AudioLayer, e);
                }
                else
                {
                    sources[cfg.AudioLayer].Source = mySource;
                }
            }

        }

        // Taking over the layer: older coroutines on it compare their config with this one and
        // stop.
        if (sources.ContainsKey(cfg.AudioLayer))
        {
            sources[cfg.AudioLayer].Config = cfg;
        }
        

        // Starts silent so a fade-in rises from zero.
        source.volume = 0;

        if (cfg.PlayOnObject != null)
        {
            source.transform.parent = cfg.PlayOnObject;
            source.transform.localPosition = Vector3.zero;
        }
        // For a one-shot the volume is set straight to the sample volume, so the fade started
        // below begins and ends at that level.
        if (cfg.OneShot)
        {
            AudioClip clip = cfg.Samples.GetNext();
            source.volume = cfg.Samples.Volume;
            source.Play(clip);

            // Lets IsLayerPlaying judge a one-shot by time rather than by the source state.
            if (sources.ContainsKey(cfg.AudioLayer))
                sources[cfg.AudioLayer].EndTime = Time.time + clip.length;
        }
        else
        {
            source.clip = cfg.Samples.GetNext();
            source.loop = true;
            source.Play();
        }
        
        // Only acts when the layer has an entry; it lerps from the current volume to
        // Samples.Volume over FadeInTime.
        Singleton.StartCoroutine_Auto(_FadeLayer(cfg.AudioLayer, cfg.FadeInTime, cfg.Samples.Volume));
        if (!cfg.PlayForever)
        {
            yield return new WaitForSeconds(cfg.PlayTime);

            // A newer request owns the layer now, so its source is left alone.
            if (sources.ContainsKey(cfg.AudioLayer) && sources[cfg.AudioLayer].Config != cfg)
                yield break;

            float f = 1;

            while (f >= 0)
            {
                source.volume = f * cfg.Samples.Volume;
                Debug.Log(source.name + " " + source.volume);
                yield return 0;
                if (sources.ContainsKey(cfg.AudioLayer) && sources[cfg.AudioLayer].Config != cfg)
                    yield break;
                // With FadeOutTime 2 at 60 fps, f loses about 0.0083 a frame and drops below zero
                // after about 120 frames; a FadeOutTime of 0 makes the step infinite and ends the
                // loop after one frame.
                f -= Time.deltaTime * (1 / cfg.FadeOutTime);
            }

            source.volume = 0;

            source.Stop();

            // Manager-owned sources go back under the manager, undoing a PlayOnObject move; a
            // caller source stays where it is.
            if (mySource == null)
                source.transform.parent = Singleton.transform;
        }
    }

    /// <summary>
    /// End value of the latest listener fade; an older fade stops once this no longer equals its
    /// own end.
    /// </summary>
    static float audioTargetVolume;
    /// <summary>
    /// Returns null when no manager exists.
    /// </summary>
    public static Coroutine FadeAudio(float time, float start, float end)
    {
        if (Singleton)
            return Singleton.StartCoroutine_Auto(_FadeAudio(time, start, end));
        else
            return null;
    }

    static IEnumerator _FadeAudio(float time, float start, float end)
    {
        audioTargetVolume = end;
        float l = 0;
        while (l <= 1 && audioTargetVolume == end)
        {
            AudioListener.volume = Mathf.Lerp(start, end, l);
            yield return 0;
            // l goes from 0 to 1 over time seconds; with time 0.5 it grows by about 2 × deltaTime
            // a frame.
            l += Time.deltaTime * (1 / time);
        }
        // Snaps to the end because the last lerp step can stop short, unless a newer fade took
        // over.
        if (audioTargetVolume == end)
        {
            AudioListener.volume = end;
        }
    }

    public static void FadeOutLayer(string layer, float fadeTime)
    {
        Singleton.StartCoroutine_Auto(_FadeLayer(layer, fadeTime, 0));
    }

    /// <summary>
    /// Fades a registered layer from its current volume to targetF over fadeTime seconds and
    /// ignores unknown layers; writing TargetVolume first stops an older fade on the entry that has
    /// a different target.
    /// </summary>
    static IEnumerator _FadeLayer(string layer, float fadeTime, float targetF)
    {
        if (sources.ContainsKey(layer))
        {
            AudioEntry cfg = sources[layer];
            cfg.TargetVolume = targetF;
            AudioSource source = cfg.Source;
            float volume = source.volume;
            float f = 0;
            while (f <= 1 && targetF == cfg.TargetVolume)
            {
                source.volume = Mathf.Lerp(volume, targetF, f);
                yield return 0;
                f += Time.deltaTime * (1 / fadeTime);
            }
            if (targetF == cfg.TargetVolume)
            {
                source.volume = cfg.TargetVolume;
                // A fade to zero also stops the source, which is how FadeOutLayer silences a
                // layer.
                if (targetF == 0)
                {
                    source.Stop();
                }
            }
        }
    }

    /// <summary>
    /// Unknown layers are not playing; the OneShot flag of the layer's latest request picks between
    /// the end-time test and the source state.
    /// </summary>
    public static bool IsLayerPlaying(string layer)
    {
        if (!sources.ContainsKey(layer))
        {
            return false;
        }
        AudioEntry e = sources[layer];

        if (e.Config.OneShot)
        {
            return Time.time <= e.EndTime;
        }
        else
        {
            return e.Source.isPlaying;
        }
    }
}
