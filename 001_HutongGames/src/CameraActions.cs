/*
 * PlayMaker actions that drive the camera and HUD through singletons and static managers: fading,
 * following an object, offsets, zoom, compass visibility and shaking. Most of them act in OnEnter
 * and call Finish at once. FadeCamera is the exception: it runs a coroutine on the owner's
 * PlayMakerFSM component and reports completion through FinishEvent instead of Finish.
 * FollowObjectAction can also take control away from the player and block character switching, and
 * it hands both back when unfollowing.
 */
using System;
using System.Collections;
using UnityEngine;
using HutongGames.PlayMaker;
using HutongGames.PlayMaker.Actions;
using TooltipAttribute = HutongGames.PlayMaker.TooltipAttribute;

    /// <summary>
    /// Fades the camera
    /// </summary>
    [Tooltip("Fades the camera to either black or white")]
    [ActionCategory("_Caltalor Camera")]
    public class FadeCamera : FsmStateAction
    {
        public enum FadeColor
        {
            Black,
            White
        }

        [Tooltip("Sets the alpha value to start with")]
        public float StartAlpha = 0.0f;

        [Tooltip("Sets the destination alpha value")]
        public float EndAlpha   = 1.0f;

        [Tooltip("Set how far the camera should zoom in. When its 0 it restores the original value")]
        public float FadeTime   = 1.0f;

        [Tooltip("Sets the fade color")]
        public FadeColor fadeColor;

        public bool        fullScreen = true;
        public FsmEvent    FinishEvent;

        public override void OnEnter()
        {
            // An FsmStateAction is not a MonoBehaviour and cannot start coroutines itself, so the
            // fade is hosted on the PlayMakerFSM component of the owning GameObject.
            Fsm.GameObject.GetComponent<PlayMakerFSM>().StartCoroutine(DoFading());
        }

        private IEnumerator DoFading()
        {
            // The enum is turned into the first argument of CameraFade.Fade: 0 for Black, 1 for
            // White.
            if (fadeColor == FadeColor.Black)
                yield return CameraFade.Fade(0, StartAlpha, EndAlpha, FadeTime, fullScreen);
            else
                yield return CameraFade.Fade(1, StartAlpha, EndAlpha, FadeTime, fullScreen);
            
            // The action never calls Finish; the state learns that the fade is over only through
            // this event, which fires once the yielded fade has completed.
            Fsm.Event(FinishEvent);
        }
    }

    /// <summary>
    /// Follows/Unfollows an object
    /// </summary>
    [ActionCategory("_Caltalor Camera"), Tooltip("Follows/Unfollows an object")]
    public class FollowObjectAction : FsmStateAction
    {
        /// <summary>
        /// When set, the current character loses control and switching is blocked while the camera
        /// follows; unfollowing gives control back and lifts the block.
        /// </summary>
        public  bool        AlsoTriggerControl;

        public  bool        Follow            = true;
        public  Transform   ObjectToFollow;
        public  Vector2     CameraOffset;
        
        public override void OnEnter()
        {
            base.OnEnter();
            
            if (Follow) 
            {
                FollowObject.Follow(ObjectToFollow, CameraOffset);

                if (AlsoTriggerControl)
                {
                    // The character that is controlled at this moment is the one frozen; on
                    // unfollow, whichever character is controlled then is the one made
                    // controllable again.
                    PlatformerController.GetControlled().SetControllable(false);
                    PlatformerController.SetSwitchingBlock(true);
                }
            }
            else
            {
                FollowObject.UnFollow();

                if (AlsoTriggerControl)
                {
                    PlatformerController.GetControlled().SetControllable(true);
                    PlatformerController.SetSwitchingBlock(false);
                }
            }

            Finish();
        }
    }

    /// <summary>
    /// Offset the camera with the given values
    /// </summary>
    [Tooltip("Fades the camera to either black or white")]
    [ActionCategory("_Caltalor Camera")]
    public class OffsetCamera : FsmStateAction
    {
        public  Vector2 NewOffset;
        public  bool    Activate    = true;
        public  float   Damping     = 1f;
        
        public override void OnEnter()
        {
            base.OnEnter();
            
            if (Activate)
            {
                // The controlled character's IsSon() result goes to CameraController along with
                // the offset and damping, so the call depends on who is being played.
                CameraController.UseCustomOffset(PlatformerController.GetControlled().IsSon(),
                                                 NewOffset, Damping);
            }
            else
            {
                // Uses the same IsSon() argument as the activate path, so turning the custom
                // offset off targets the same setting that turning it on affected.
                CameraController.UseDefaultOffset(PlatformerController.GetControlled().IsSon(), Damping);
            }

            Finish();
        }
    }

    /// <summary>
    /// Zooms the camera to a new level
    /// </summary>
    [Tooltip("Zooms the camera to a level")]
    [ActionCategory("_Caltalor Camera")]
    public class SetCameraZoom : FsmStateAction
    {
        [Tooltip("Set how far the camera should zoom in. When its 0 it restores the original value")]
        public float ZoomLevel;
        [Tooltip("Set how fast the camera should zoom in. When its 0 it restores the original value")]
        public float Damping;

        public override void OnEnter()
        {
            // A value of zero or less falls back to the animator defaults. For example, ZoomLevel
            // 0 with Damping 2 gives DefaultFov with damping 2.
            float zoom      =   ZoomLevel > 0 ? ZoomLevel : CameraFovAnimator.Instance.DefaultFov;
            float damping   =   Damping > 0 ? Damping : CameraFovAnimator.Instance.DefaultDamping;
            CameraFovAnimator.Instance.SetFovAndDamping(zoom,damping);
            Finish();
        }
    }

    [Tooltip("Shows/Hides Compass")]
    [ActionCategory("_Caltalor Camera")]
    public class SetCompassShown : FsmStateAction
    {
        [Tooltip("Show or Hide Compass")]
        public bool Show;

        public override void OnEnter()
        {
            base.OnEnter();
            
            // Compass visibility is set through static HUDManager calls; the action keeps no
            // state.
            if (Show)
                HUDManager.ShowCompass();
            else
                HUDManager.HideCompass();

            Finish();
        }
    }

    /// <summary>
    /// Shakes the camera
    /// </summary>
    [Tooltip("Shakes the camera for dramatic effect.")]
    [ActionCategory("_Caltalor Camera")]
    public class ShakeCamera : FsmStateAction
    {
        public enum CameraShakeType
        {
            Soft,
            Medium,
            Hard,
            Custom
        }

        public CameraShakeType Type;

        /// <summary>
        /// These defaults match the Medium preset. They are the values actually used when Type is
        /// Custom.
        /// </summary>
        public float ShakeTime      = 0.9f;
        public float ShakeWidth     = 0.2f;
        public float ShakeFreq      = 150.0f;
        public float ShakeDecay     = 5.5f;

        public override string ErrorCheck()
        {
            // Each preset overwrites the width, frequency and decay fields whenever ErrorCheck
            // runs. Custom has no case, so the hand-entered values are kept. ShakeTime is never
            // touched by a preset.
            switch (Type)
            {
                case CameraShakeType.Soft:
                    ShakeWidth  =   0.1f;
                    ShakeFreq   =   120f;
                    ShakeDecay  =   5.5f;
                    break;

                case CameraShakeType.Medium:
                    ShakeWidth  =   0.2f;
                    ShakeFreq   =   150f;
                    ShakeDecay  =   5.5f;
                    break;

                case CameraShakeType.Hard:
                    ShakeWidth  =   0.4f;
                    ShakeFreq   =   200f;
                    ShakeDecay  =   6.0f;
                    break;
            }
            
            return base.ErrorCheck();
        }

        public override void OnEnter()
        {
            // The four settings are packed into one Vector4 in the order width, frequency, decay,
            // time, which is the order StartShaking receives them in.
            CameraShake.GetInstance().StartShaking(new Vector4(ShakeWidth, ShakeFreq, ShakeDecay, ShakeTime));
            Finish();
        }
    }
