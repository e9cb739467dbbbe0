/*
 * Answers yes/no questions about the player for the animation states. Most checks compare the
 * player's current state value; the rest look at input, movement and hang time. It holds nothing
 * besides the player reference and the hang-time threshold, so each result reflects the player at
 * the moment of the call.
 */
using UnityEngine;

public class ConditionCheck
{
	private PlatformerController player;
	
	/// <summary>
	/// Seconds of hang time before CheckFall reports a fall.
	/// </summary>
	public float hangTimeUntilFallingAnimation = 0.2f;

	
	public ConditionCheck (PlatformerController player){
		this.player=player;
	}
	
	public bool IsCharacterLookingLeft()
	{
		// A looking direction of -1 means left; any other value, including 0, counts as not left.
		return (player.GetLookingDirection()==-1) ? true : false;
	}
	
	public bool CheckWalk(){
		return false;
	}
	
	public bool CheckRun(){
		//controlled
		if(player.IsControlled())
		{
			// A controlled player runs only when moving with nonzero raw horizontal input, and not
			// while switching direction or teleporting. A controlled player who is not moving
			// falls through to false.
			if(player.IsMoving() && InputManager.GetInstance().GetAxisRaw("Horizontal") != 0){
				return (!player.moveSkill.IsSwitchingDirection && (!player.teleportSkill || !player.teleportSkill.Teleporting)) ? true: false;
			}
		}
		else
		{	
			// An uncontrolled player counts as running when its speed and horizontal velocity are
			// above 0.01 and it is grounded, following, not balancing and not switching direction.
			return (Mathf.Abs(player.moveSkill.movementSpeed) >= 0.01f && Mathf.Abs(player.moveSkill.velocity.x) > 0.01f && player.IsGrounded() 
				&& player.IsFollowing() && !player.Balancing && !player.moveSkill.IsSwitchingDirection)
				? true : false;
		}
		return false;
	}

    public bool CheckDirectionSwitch()
    {
        return player.moveSkill.IsSwitchingDirection;
    }
	
	public bool CheckHorizontalMovement(){
		//returns true when the player is running or walking
		return (player.IsMoving()) ? true : false;
	}
	
	public bool CheckJump(){		
		return false;
	}

    public bool CheckShout()
    {
        return (player.ShouldShout || player.ShouldBeckon) && player.IsGrounded();
    }

	public bool CheckTeleport(){
		return (player.teleportSkill && player.teleportSkill.IsTeleporting) ? true : false;
	}
	
	
	public bool CheckFall(){
		// Reads as: (hang time at least the threshold and not pushing, or in PixelFlight), and
		// more than 0.2 s since the last direction switch; for example, 0.3 s of hang time 0.1 s
		// after a switch is not yet a fall.
		return (player.GetHangTime()>=hangTimeUntilFallingAnimation && (!player.pushSkill || player.pushSkill.currentMode!=CharacterPushSkill.PushMode.Push) || player.GetState() == PlatformerController.State.PixelFlight) && Time.time - player.moveSkill.LastSwitchDirection > 0.2f;;
	}

	public bool CheckHook(){
		return (player.GetState()==PlatformerController.State.HoistHook);
	}
	
	public bool ShouldRoll(float rollHeight)	{
		// Needs IsFather, nonzero horizontal input, a last fall hit above rollHeight and a
		// movement speed above 0.1.
		return player.IsFather()&&InputManager.GetInstance().GetAxis("Horizontal")!=0&&player.moveSkill.lastFallHit>rollHeight && player.moveSkill.movementSpeed > 0.1f;
	}
	
	public bool CheckMediumHoist()
	{
		return (player.GetState()==PlatformerController.State.MediumHoist);
	}

	public bool CheckMediumHoistJump()
	{
		return (player.GetState()==PlatformerController.State.MediumHoistJump);
	}
	
	public bool CheckHoistPullUp()
	{
		return (player.GetState()==PlatformerController.State.HoistPullUp);
	}
	
	public bool CheckCeilingClimbingIdle()
	{
		return (player.GetState()==PlatformerController.State.CeilingClimbIdle);
	}
	
	public bool CheckCeilingClimbing(){
		return (player.GetState()==PlatformerController.State.CeilingClimb);
	}
	
	public bool CheckSlide(){
		return (player.GetState()==PlatformerController.State.Sliding);
	}

	public bool CheckLowHoist(){
		return (player.GetState()==PlatformerController.State.LowHoistPullUp);
	}

	public bool CheckClimbFailHook(){
		return (player.GetState()==PlatformerController.State.ClimbFailHook);
	}

	public bool CheckClimbIdle(){
		return (player.GetState()==PlatformerController.State.SideClimbIdle);
	}
	
	public bool CheckClimbStep(){
		return (player.GetState()==PlatformerController.State.SideClimb);
	}
	
	public bool CheckClimbStepDown(){
		return (player.GetState()==PlatformerController.State.SideClimbDown);
	}
	
	public bool CheckPushIdle(){
		return (player.GetState()==PlatformerController.State.Push && !player.IsMoving());
	}
	
	public bool CheckPushWalk(){
		return (player.GetState()==PlatformerController.State.Push && player.IsMoving());
	}
	
	public bool CheckPullCharacterIdle(){
		return (player.GetState()==PlatformerController.State.PullCharacter && !player.IsMoving());
	}
	
	public bool CheckPullCharacter(){
		return (player.GetState()==PlatformerController.State.PullCharacter && player.IsMoving());
	}
	
	public bool CheckIsFliying(){
        // With no flight skill, the player is reported as not flying.
        if (player.flightSkill == null)
            return false;
        return player.flightSkill.isFlying;
	}
}
