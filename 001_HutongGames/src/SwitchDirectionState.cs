/*
 * Drives the character's turn-around state: it plays the swivel clip, keeps the pivot node on the
 * ground while the body turns, and then leaves for Run, Idle, Fall, Jump or Reaction. Update and
 * LateUpdate work through shared flags. LateUpdate raycasts under the pivot each frame and sets
 * falling when the ground is gone. Once the shortened clip time has passed, Update starts the
 * Transition coroutine, which sets inTransition at once and sets faded when the closing clip
 * stops. On faded or falling, Update flips the facing rotation and direction before it swaps
 * state.
 */
using UnityEngine;
using System.Collections;

public class SwitchDirectionState : BaseState 
{
	/// <summary>
	/// Clip names looked up in the character's Animation component; the three trans clips are
	/// picked in Transition.
	/// </summary>
	private const string ANIMATION_STRING = "swivel";
	private const string ANIMATION_STRING_TO_RUN = "swivel_trans_run";
	private const string ANIMATION_STRING_TO_IDLE = "swivel_trans_idle";
	private const string ANIMATION_STRING_TO_IDLE_LEFT = "swivel_trans_idleLeft";
	
	/// <summary>
	/// Time.time captured in OnStart; Update adds length to it to decide when the swivel counts as
	/// finished.
	/// </summary>
	private float startAnimationTime;
	private float length;
	/// <summary>
	/// Set by Transition before its first yield; while it is true, Update returns this state
	/// unchanged, so only one Transition coroutine is started per turn.
	/// </summary>
	private bool inTransition;
	/// <summary>
	/// Last accepted ground point under the pivot; LateUpdate treats Vector3.zero as not yet set.
	/// </summary>
	private Vector3 lastHit;
	/// <summary>
	/// Set by LateUpdate when no platform is found under either the pivot or lastHit; Update reads
	/// it on the next frame.
	/// </summary>
	private bool falling;
	/// <summary>
	/// Chosen just before Transition starts; it picks the closing clip and whether the faded branch
	/// goes to Run or Idle. OnStart does not reset it.
	/// </summary>
	private bool toRun;
	/// <summary>
	/// Set by Transition when the closing clip stops playing; it triggers the final flip and exit
	/// in Update.
	/// </summary>
	private bool faded;

	public SwitchDirectionState( CharacterAnimationManager cam ) : base( cam ) 
	{
        AnimationState state = cam.GetCharacterAnimation()[ANIMATION_STRING];
        if ( state )
        {
            // The swivel plays 20% faster, and length is taken as 80% of the clip's base length, a
            // little under the real playback time of length/1.2. A 1.0 s clip plays in about 0.83
            // s, and the transition starts after 0.8 s.
            state.speed = state.speed * 1.2f;
            length = state.length * 0.8f;
            // ClampForever holds the last frame instead of looping if the clip outlasts the timer.
            state.wrapMode = WrapMode.ClampForever;
        }	
	}

    public override BaseState Update()
    {
        // A jump overrides everything, even a transition in progress.
        if ( cam.GetPlayer().moveSkill.jumping )
        {
            return SwapState( StateName.Jump, TransitionMode.Play, 0.3f, PlayMode.StopAll );
        }
        
        PlatformerController mvPlayer = cam.GetPlayer();

        if ( faded )
        {
            mvPlayer.ResetPivotNode();

            mvPlayer.moveSkill.IsSwitchingDirection = false;
            

            // Facing is flipped: a negative looking direction is turned to 90 degrees about Y and
            // set to face right; otherwise the character is turned to 270 degrees and set to face
            // left.
            if ( mvPlayer.GetLookingDirection() < 0 )
            {
                mvPlayer.transform.rotation = Quaternion.AngleAxis( 90, new Vector3( 0, 1, 0) );
                mvPlayer.SetDirection( Vector3.right );
            }
            else
            {
                mvPlayer.transform.rotation = Quaternion.AngleAxis( 270, new Vector3( 0, 1, 0 ) );
                mvPlayer.SetDirection( Vector3.left );
            }

            // Time of the finished turn, stored on the move skill.
            mvPlayer.moveSkill.LastSwitchDirection = Time.time;

            if ( toRun )
            {
                return SwapState( StateName.Run, TransitionMode.Play, 0.3f, PlayMode.StopAll );
            }
            else
            {
                // The Idle exit stops only animations on the same layer, unlike the other exits.
                return SwapState( StateName.Idle, TransitionMode.Play, 0.3f, PlayMode.StopSameLayer );
            }    
        }

        // While the closing clip plays, events and conditions are ignored.
        if ( inTransition )
        {
            return this;
        }

        // Check for events first.
        BaseState newState = this;
        CharacterAnimationManager.AnimEvent lastEvent = cam.GetLastEvent();

        if ( lastEvent != CharacterAnimationManager.AnimEvent.None )
        {
            BaseState possibleNewState = HandleEvent( lastEvent );
            if ( possibleNewState != null )
            {
                return possibleNewState;
            }
        }

        // Check for controlled variables.
        ConditionCheck mvCheckCondition = cam.GetConditionCheck();

        // Falling exits at once with the same facing flip, so Fall starts with the character
        // already turned.
        if ( falling )
        {
            mvPlayer.moveSkill.IsSwitchingDirection = false;

            if ( mvPlayer.GetLookingDirection() < 0 )
            {
                mvPlayer.transform.rotation = Quaternion.AngleAxis( 90, new Vector3( 0, 1, 0) );
                mvPlayer.SetDirection( Vector3.right );
            }
            else
            {
                mvPlayer.transform.rotation = Quaternion.AngleAxis( 270, new Vector3( 0, 1, 0 ) );
                mvPlayer.SetDirection( Vector3.left );
            }

            return SwapState( StateName.Fall, TransitionMode.Play, 0.3f, PlayMode.StopAll );    
        }
        else if ( mvCheckCondition.CheckTeleport() )
        {
            // Teleporting abandons the turn and sends the character to Idle.
            mvPlayer.moveSkill.IsSwitchingDirection = false;

            if ( inTransition )
            {
                if ( mvPlayer.GetLookingDirection() < 0 )
                {
                    mvPlayer.transform.rotation = Quaternion.AngleAxis( 90, new Vector3( 0, 1, 0) );
                    mvPlayer.SetDirection( Vector3.right );
                }
                else
                {
                    mvPlayer.transform.rotation = Quaternion.AngleAxis( 270, new Vector3( 0, 1, 0 ) );
                    mvPlayer.SetDirection( Vector3.left );
                }
            }

            newState = SwapState( StateName.Idle, TransitionMode.Play, 0.3f, PlayMode.StopAll );
        }
        else if ( mvCheckCondition.CheckRun() )
        {
            newState = SwapState( StateName.Run, TransitionMode.Play, 0.3f, PlayMode.StopAll );
        }
        
        // Once the shortened swivel time has passed and no exit was chosen above, pick the closing
        // clip and start Transition; the newState == this check keeps it from starting while a
        // swap is pending.
        if ( ( Time.time > ( startAnimationTime + length ) ) && ( newState == this ) )
        {
            PlatformerController player = cam.GetPlayer();
            // toRun is worked out again each time. A controlled player needs to be moving with a
            // horizontal axis of at least 0.5 in either direction. Otherwise the player must be
            // grounded and following, with speed of at least 0.5 and some horizontal velocity.
            toRun = false;

            // If the player is controlled.
            if ( player.IsControlled() )
            {
                // If pressing the gamepad.
                if ( player.IsMoving() && ( Mathf.Abs( InputManager.GetInstance().GetAxisRaw("Horizontal") ) >= 0.5f ) )
                {
                    toRun = true;
                }
            }
            else if ( ( Mathf.Abs( player.moveSkill.movementSpeed ) >= 0.5f ) && 
                 ( Mathf.Abs( player.moveSkill.velocity.x ) > 0.01f ) && 
                  player.IsGrounded() && player.IsFollowing() && player.followSkill.IsMoving )
            {
                toRun = true;
            }
            

            // The coroutine runs on the player because this state is not a MonoBehaviour;
            // StartCoroutine runs it up to its first yield at once, so inTransition is already
            // true when Update next runs.
            cam.GetPlayer().StartCoroutine_Auto( Transition() ); 
        }

        return newState;
    }

    /// <summary>
    /// Runs after Update each frame, and only while the move skill reports a turn in progress.
    /// </summary>
    public override void LateUpdate()
    {
        PlatformerController mvPlayer = cam.GetPlayer();

        if ( !mvPlayer.moveSkill.IsSwitchingDirection )
            return;

        Vector3 pivotPosition = mvPlayer.GetPivotNodePosition();
               
        // After the first frame the height is locked to the last accepted ground point, so the
        // probe starts from a steady height.
        if ( lastHit != Vector3.zero )
        {
            pivotPosition.y = lastHit.y;
        }

        GizmosHelper.DrawCross( pivotPosition, Color.black, 0.3f );

        if ( lastHit == Vector3.zero )
        {
            lastHit = pivotPosition;
        }

        // x is clamped so the pivot never passes lastHit: with a positive looking direction it may
        // not exceed lastHit.x, otherwise it may not drop below it.
        if ( mvPlayer.GetLookingDirection() > 0 )
        {
            pivotPosition.x = Mathf.Min( pivotPosition.x, lastHit.x );
        }
        else
        {
            pivotPosition.x = Mathf.Max( pivotPosition.x, lastHit.x );
        }

        // Probe straight down from 1 unit above the pivot, over 2 units on the platform mask, with
        // z forced to 0.
        Ray ray = new Ray( new Vector3( pivotPosition.x, pivotPosition.y + 1.0f, 0.0f ), Vector3.down );
        RaycastHit rcout;

        if ( Physics.Raycast( ray, out rcout, 2.0f, mvPlayer.PlatformRaycastMask.value ) )
        {
            // Hits 0.5 or more above or below the last point are treated as a different surface
            // and ignored, which keeps the pivot at lastHit.
            if ( Mathf.Abs( lastHit.y - rcout.point.y ) < 0.5f )
            {
                // The hit surface is pushed out by the player radius along its normal, the ray is
                // met with it, and the result is moved down by the radius. On flat ground with
                // radius 0.3 the plane sits at hit y + 0.3, and the pivot ends back at the hit
                // point. On a slope the point shifts along the surface.
                Plane planeToUse = new Plane( rcout.normal, rcout.point + ( rcout.normal * mvPlayer.GetRadius() ) );
                float enter = 0.0f;

                if ( planeToUse.Raycast( ray, out enter ) )
                {
                    pivotPosition = ray.GetPoint(enter) + ( Vector3.down * mvPlayer.GetRadius() );
                }
                else
                {
                    // Fallback when the ray does not meet the offset plane.
                    pivotPosition = rcout.point;
                }

                lastHit = pivotPosition;
            }
            else
            {
                pivotPosition = lastHit;
            }

            Debug.DrawLine( ray.origin, ray.GetPoint(2.0f), Color.white, 0.1f, false );
        }
        else
        {
           // No ground under the clamped pivot, so probe again under lastHit before deciding that
           // the floor is gone.
           ray = new Ray( lastHit + ( Vector3.up * 1.0f ), Vector3.down );

           if ( Physics.Raycast( ray, out rcout, 2.0f, mvPlayer.PlatformRaycastMask.value ) )
           {
               pivotPosition = lastHit;
           }
           else
           {
               mvPlayer.SetPivotNodePosition( lastHit ); 
               // Update sees this on the next frame, flips facing and enters Fall.
               falling = true;
           }

           Debug.DrawLine( ray.origin, ray.GetPoint(2.0f), Color.yellow, 0.1f, false );
        }
        // The pivot is kept on the z = 0 plane before it is written back to the player.
        pivotPosition.z = 0;
        Debug.DrawLine( pivotPosition + Vector3.up * 0.05f, pivotPosition + Vector3.down * 0.05f, Color.red, 0.1f, false );
		Debug.DrawLine( pivotPosition + Vector3.left * 0.05f, pivotPosition + Vector3.right * 0.05f, Color.red, 0.1f, false );

		GizmosHelper.DrawCross( pivotPosition, Color.yellow, 0.03f );
		
		GizmosHelper.DrawCross( pivotPosition, Color.green, 0.0f );
		
        mvPlayer.SetPivotNodePosition( pivotPosition );
    }

    public bool ToRun
    {
        get { return toRun; }
    }

    /// <summary>
    /// Plays the closing clip and waits for the Animation component to stop, then sets faded. toRun
    /// is checked first; after that, a negative looking direction plays the plain idle transition
    /// and any other direction plays the idleLeft one.
    /// </summary>
    IEnumerator Transition()
    {
        inTransition = true;

        SetTransition( TransitionMode.Play, 0.3f, PlayMode.StopAll );

        if ( toRun )
        {
            PlayAnimation( ANIMATION_STRING_TO_RUN );
        } 
        else if ( cam.GetPlayer().GetLookingDirection() < 0 )
        {
            PlayAnimation( ANIMATION_STRING_TO_IDLE );
        }
        else
        {
            PlayAnimation( ANIMATION_STRING_TO_IDLE_LEFT );
        }

        // isPlaying is true while any clip on the component plays, so this checks once per frame
        // until all have stopped.
        while ( cam.GetCharacterAnimation().isPlaying )
        {
            yield return 0;
        }

        faded = true;
    }

    public bool IsInTransition
    {
        get { return inTransition; }
    }

    /// <summary>
    /// On entry, lastHit is taken from the current pivot so LateUpdate's clamp starts there, and
    /// the exit flags are cleared; toRun is left alone because it is set again before use.
    /// </summary>
    public override void OnStart()
    {
        lastHit = cam.GetPlayer().GetPivotNodePosition();
        PlayAnimation( ANIMATION_STRING );
        faded = false;
        falling = false;
        inTransition = false;
        startAnimationTime = Time.time;
    }

    /// <summary>
    /// Returns null when the event causes no exit, so Update goes on checking; Jump swaps with no
    /// blend time, and Reaction swaps only when ShouldPlayReaction agrees.
    /// </summary>
    private BaseState HandleEvent( CharacterAnimationManager.AnimEvent lastEvent )
    {
        BaseState newState = null;

        switch( lastEvent )
        {
            case CharacterAnimationManager.AnimEvent.Jump:
            {
                newState = SwapState( StateName.Jump, TransitionMode.Play, 0.0f, PlayMode.StopAll );
                break;
            }
            case CharacterAnimationManager.AnimEvent.Reaction:
            {
                if ( ShouldPlayReaction() )
                {
                    newState = SwapState( StateName.Reaction, TransitionMode.Fade, 0.1f, PlayMode.StopAll );
                }
                
                break;
            }
        }

        return newState;
    }

    /// <summary>
    /// Reactions are allowed only when the player is not jumping, not hoisting and not climbing; a
    /// missing climbSkill counts as not climbing.
    /// </summary>
    private bool ShouldPlayReaction()
    {
        PlatformerController mvPlayer = cam.GetPlayer();

        if ( ( !mvPlayer.IsJumping() ) && ( !mvPlayer.hoistSkill.IsActive() ) )
        {
            if ( ( !mvPlayer.climbSkill ) || ( !mvPlayer.climbSkill.IsClimbing() ) )
            {
                // Reseeded from whole seconds of game time; values 0–24 and 50–74 pass, so 50 of
                // the 100 possible values give a reaction.
                Random.seed = (int)Time.time;
                int randVal = Random.Range( 0, 100 );

                if ( ( ( randVal % 100 ) < 25 ) ||
                    ( ( ( randVal % 100 ) >= 50 ) && ( ( randVal % 100 ) < 75 ) ) )
                {
                    return true;
                }
            }
        }

        return false;
    }
}
