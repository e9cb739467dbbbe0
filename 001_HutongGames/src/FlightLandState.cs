/*
 * Holds the character in place while the flight-landing clip plays at triple speed, then hands
 * over to Run or Idle. OnStart records the time and position. Update pins the player to that
 * position every frame until the shortened clip length has passed, then picks the ground state
 * from horizontal input, punching and side collisions. When flying left, OnEnd turns the player
 * and plays a separate clip.
 */
using UnityEngine;

public class FlightLandState : BaseState
{
    private const string ANIMATION_STRING = "flight_landing";
    private const string ANIMATION_STRING_LEFT = "flight_landing_left";
    private float landTime;
    private float animationLength;
    private float jumpLandAnimationSpeedModifier = 3;
    private Vector3 startPosition = Vector3.zero;

    public FlightLandState(CharacterAnimationManager cam) : base(cam)
	{
		// Length and speed are read and set on the right-facing clip only, and that length is used
		// for both facings: a 0.6 s clip at speed 3 ends the wait after 0.2 s.
		animationLength = cam.GetCharacterAnimation()[ANIMATION_STRING].length / jumpLandAnimationSpeedModifier;
		cam.GetCharacterAnimation()[ANIMATION_STRING].speed = jumpLandAnimationSpeedModifier;
		cam.GetCharacterAnimation()[ANIMATION_STRING].layer = 10;
        cam.GetCharacterAnimation()[ANIMATION_STRING].wrapMode = WrapMode.Once;
    }

    public override BaseState Update()
    {
        BaseState nextState = this;

        // Written every frame, so any movement during the landing is undone.
        cam.GetPlayer().transform.position = startPosition;



        ConditionCheck conditions = cam.GetConditionCheck();

        CharacterAnimationManager.AnimEvent lastEvent = cam.GetLastEvent();
        if (lastEvent != CharacterAnimationManager.AnimEvent.None)
        {
            
        }



        if (Time.time - landTime >= animationLength)
        {
            bool isStuck = false;

            // A side collision marks the player as stuck, which rules out running.
            if ((cam.GetPlayer().controller.collisionFlags & (CollisionFlags.CollidedSides)) != 0)
            {
                Debug.Log("IS COLLIDING AT THE SIDES");
                isStuck = true;
            }


            // The reset happens on every exit path, whether Run or Idle follows.
            cam.GetPlayer().moveSkill.Reset();
            cam.GetPlayer().moveSkill.IsSwitchingDirection = false;

            // Run needs nonzero horizontal input, no punch in progress (a missing punch skill
            // counts as none) and no side collision; every other case fades to Idle over 0.4 s.
            if (InputManager.GetInstance().GetAxis("Horizontal") != 0)
            {
                if ((cam.GetPlayer().punchSkill == null || !cam.GetPlayer().punchSkill.isPunching()) && !isStuck)
                    nextState = SwapState(BaseState.StateName.Run, BaseState.TransitionMode.Fade, 0.2f, PlayMode.StopAll);
                else
                    nextState = SwapState(BaseState.StateName.Idle, BaseState.TransitionMode.Fade, 0.4f, PlayMode.StopAll);
            }

            else
                nextState = SwapState(BaseState.StateName.Idle, BaseState.TransitionMode.Fade, 0.4f, PlayMode.StopAll);

           
        }

        return nextState;
    }

    public override void OnStart()
    {
        landTime = Time.time;
        cam.GetPlayer().moveSkill.IsSwitchingDirection = false;

        startPosition = cam.GetPlayer().transform.position;

        if (cam.GetPlayer().flightSkill.flightDirection == Vector3.left)
            PlayAnimation(ANIMATION_STRING_LEFT);
        else
            PlayAnimation(ANIMATION_STRING);
    }

    public override void OnEnd()
    {
        if (cam.GetPlayer().flightSkill.flightDirection == Vector3.left)
        {
            // When facing left, rotate 270 degrees about the Y axis, play the named clip with all
            // others stopped, and set the right-facing clip's normalizedTime to 1, its end.
            cam.GetPlayer().transform.rotation = Quaternion.AngleAxis(270, new Vector3(0, 1, 0));
            cam.GetCharacterAnimation().Play("flight_landing_left_hack", PlayMode.StopAll);
            cam.GetCharacterAnimation()[ANIMATION_STRING].normalizedTime = 1f;
        }
    }
}
