/*
 * PlayMaker state actions that forward their inspector values to the static AudioManager and then
 * finish in the same frame. FadeAudio and FadeOutSoundOnLayer pass fade settings through
 * unchanged. IsLayerPlaying asks about one named layer and sends one of two FSM events.
 * PlaySoundOnLayer packs its fields into a SoundSamples object and an AudioManager.SoundConfig
 * before asking for playback.
 */
using UnityEngine;
using HutongGames.PlayMaker;

// This file contains all possible Audio Actions.

    [ActionCategory("_Caltalor")]
    public class FadeAudio : FsmStateAction
    {
        public FsmFloat Time = 1;
        public FsmFloat StartVolume = 0;
        public FsmFloat EndVolume =1;

        public override void OnEnter()
        {
            // The three FsmFloat values are read once, on entry, so changes to the bound variables
            // after this point do not affect a fade that has already started.
            AudioManager.FadeAudio(Time.Value, StartVolume.Value, EndVolume.Value);
            Finish();
        }
    }

    [ActionCategory("_Caltalor")]
    public class FadeOutSoundOnLayer : FsmStateAction
    {
        public float FadeOutTime = 0;
        public string AudioLayer = "Default";

        public override void OnEnter()
        {
            AudioManager.FadeOutLayer(AudioLayer, FadeOutTime);
            Finish();
        }
    }

    [ActionCategory("_Caltalor")]
    public class IsLayerPlaying : FsmStateAction
    {
        public FsmEvent OnPlaying;
        public FsmEvent OnNotPlaying;
        public string AudioLayer = "Default";

        public override void OnEnter()
        {
            // Exactly one of the two events is sent for the layer name as given; a null event
            // field just means nothing is fired for that outcome.
            if(AudioManager.IsLayerPlaying(AudioLayer))
            {
                Fsm.Event(OnPlaying);
            }else
            {
                Fsm.Event(OnNotPlaying);
            }

            Finish();
        }
    }

    [ActionCategory("_Caltalor")]
    public class PlaySoundOnLayer : FsmStateAction
    {
        public AudioClip[] Samples;
        public Transform PlayOnObject;
        public AudioSource PlayOnSource;
        public FsmFloat Volume = 1;
        public FsmFloat FadeInTime = 0;
        public FsmFloat FadeOutTime = 0;
        public FsmFloat PlayTime = 0;
        public FsmBool PlayForever = false;
        public FsmBool OneShot = false;
        public FsmFloat DopplerLevel = 1; 
        public FsmFloat Pitch = 1;
        public FsmString AudioLayer = "Default";
        
        public override void OnEnter()
        {
            // The clip array and the volume travel together in a SoundSamples object; every other
            // setting goes into the SoundConfig below.
            SoundSamples samples = new SoundSamples();
            samples.Samples = Samples;
            samples.Volume = Volume.Value;

            // PlayOnSource is passed separately from the config, and PlayOnObject goes in as a
            // Transform, so AudioManager receives both possible playback targets.
            AudioManager.PlaySound(new AudioManager.SoundConfig {Samples = samples, FadeInTime = FadeInTime.Value, FadeOutTime = FadeOutTime.Value, PlayTime = PlayTime.Value, PlayForever = PlayForever.Value,
            OneShot = OneShot.Value, DopplerLevel = DopplerLevel.Value, Pitch = Pitch.Value, PlayOnObject = PlayOnObject, AudioLayer = AudioLayer.Value}, PlayOnSource);

            Finish();
        }
    }
