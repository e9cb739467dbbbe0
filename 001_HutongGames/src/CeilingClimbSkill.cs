/*
 * Handles hanging from and shuffling along ceilings. Startup reads tuning values and, for the
 * father character only, adds a trigger box above the character whose ceiling is reported through
 * CeilingListenerEnter/Exit and used by CheckCeilingTap. HandsTriggerEnter/Exit record the ceiling
 * the hands touch in mvCeiling. Each UpdateSkill call either snaps the character under that
 * ceiling once CanConnectToCeiling passes, or, while climbing, turns horizontal input into short
 * timed steps and sets the controller state. EndClimbing undoes the freeze and keeps the picks
 * hidden for one second through LateUpdate.
 */
using UnityEngine;

public class CeilingClimbSkill : MonoBehaviour
{
	public Transform mParticles;

	private Transform mvCeiling;

	private bool mvIsClimbing;

	private bool mvIsMoving;

	/// <summary>
	/// Time of the latest step start, compared against Time.time by CheckInput and MoveUpdate.
	/// </summary>
	private float mvMovementStart = 1f;

	/// <summary>
	/// Time the current ceiling contact or climb began; float.MaxValue when idle, so the exit grace
	/// check in HandsTriggerExit never passes on its own.
	/// </summary>
	private float climbStarted = float.MaxValue;

	private RigidbodyConstraints mvOriginalRBConstraints;

	private PlatformerController mvPlatformerController;

	private CharacterController mvCharacterController;

	private Ceiling mvCeilingScript;

	private Ceiling mvLastCeilingInListener;

	public float mMinDistanceToConnect = 1f;

	public float mMaxDistanceToConnect = 1.2f;

	public float mConnectedOffset = 0.8f;

	public float mAdvanceSpeed = 1.5f;

	public float mStepDuration = 1.5f;

	public float AnimSpeed = 1f;

	private float hidePicksUntil;

	private float h;

	public Vector3 mParticlesOffsetLeft = Vector3.zero;

	public Vector3 mParticlesOffsetRight = Vector3.zero;

	public void Startup()
	{
		mvPlatformerController = GetComponent<PlatformerController>();
		mvCharacterController = GetComponent<CharacterController>();
		// Only the father gets config-driven distances and the listener trigger; other characters
		// keep the inspector values and get no listener.
		if (mvPlatformerController.IsFather())
		{
			ConfigurationManager instance = ConfigurationManager.GetInstance();
			ConfigurationManager.ConfigurationName configurationName = ConfigurationManager.ConfigurationName.FatherElement;
			mMinDistanceToConnect = (float)instance.GetAttribute(configurationName, "Ceiling climb", "Min distance to connect");
			mMaxDistanceToConnect = (float)instance.GetAttribute(configurationName, "Ceiling climb", "Max distance to connect");
			mConnectedOffset = (float)instance.GetAttribute(configurationName, "Ceiling climb", "Connected offset");
			mStepDuration = (float)instance.GetAttribute(configurationName, "Ceiling climb", "Step duration");
			GameObject gameObject = new GameObject("CeilingListener");
			BoxCollider boxCollider = gameObject.AddComponent<BoxCollider>();
			boxCollider.isTrigger = true;
			CeilingListener ceilingListener = gameObject.AddComponent<CeilingListener>();
			ceilingListener.Setup(mvPlatformerController);
			gameObject.layer = base.gameObject.layer;
			// The listener box sits 3.5 units above and 0.5 in front of the pivot, scaled to
			// 1x2x1, so it covers the space overhead.
			gameObject.transform.position = mvPlatformerController.myTransform.position + new Vector3(0f, 3.5f, 0.5f);
			gameObject.transform.localScale = new Vector3(1f, 2f, 1f);
			gameObject.transform.parent = base.transform;
		}
	}

	public void UpdateSkill()
	{
		// Picks are hidden every frame unless climbing, so StartClimbing must show them again
		// after it sets mvIsClimbing.
		if (!mvIsClimbing)
		{
			mvPlatformerController.climbSkill.SetPicksVisibility(active: false);
		}
		if (null == mvCeiling)
		{
			return;
		}
		if (mvIsClimbing)
		{
			if (mvPlatformerController.canControl)
			{
				CheckInput();
			}
			else
			{
				mvIsMoving = false;
			}
			if (mvIsClimbing)
			{
				if (mvIsMoving)
				{
					MoveUpdate();
					mvPlatformerController.SetState(PlatformerController.State.CeilingClimb);
				}
				else
				{
					mvPlatformerController.SetState(PlatformerController.State.CeilingClimbIdle);
				}
			}
		}
		else if (mvPlatformerController.canControl && CanConnectToCeiling() && !mvPlatformerController.moveSkill.IsSwitchingDirection)
		{
			StartClimbing();
			mvPlatformerController.SetState(PlatformerController.State.CeilingClimbIdle);
		}
	}

	public bool IsActive()
	{
		return mvIsClimbing;
	}

	private void StartClimbing()
	{
		climbStarted = Time.time;
		Debug.Log("Start climbing");
		mvPlatformerController.moveSkill.IsSwitchingDirection = false;
		mvPlatformerController.LockPivot();
		mvIsClimbing = true;
		mvPlatformerController.ResetHangTime();
		mvPlatformerController.moveSkill.movementSpeed = 0f;
		mvPlatformerController.moveSkill.verticalSpeed = 0f;
		Vector3 position = base.transform.position;
		// Places the character's top mConnectedOffset below the ceiling's underside. Example:
		// ceiling bottom y 10, controller height 2, scale 1, offset 0.8 gives y = 10 - 2.8 = 7.2.
		position.y = mvCeiling.collider.bounds.min.y - (mvPlatformerController.controller.height * mvPlatformerController.myTransform.localScale.y + mConnectedOffset);
		// Moving by the delta through the CharacterController keeps its collision handling, unlike
		// setting the position directly.
		mvCharacterController.Move(position - base.transform.position);
		mvPlatformerController.climbSkill.SetPicksVisibility(active: true);
		FreezeCharacter();
		hidePicksUntil = 0f;
	}

	public void EndClimbing()
	{
		// Nothing is reset unless the controller reports IsControlled, so the climb can outlive a
		// call made at other times.
		if (mvPlatformerController.IsControlled())
		{
			Debug.Log("End climbing: " + System.Environment.StackTrace);
			mvCeiling = null;
			mvIsMoving = false;
			mvIsClimbing = false;
			climbStarted = float.MaxValue;
			mvPlatformerController.ResetHangTime();
			UnfreezeCharacter();
			mvPlatformerController.SetState(PlatformerController.State.Basic);
			// LateUpdate keeps the picks hidden until this time, even if other code shows them
			// earlier in the frame.
			hidePicksUntil = Time.time + 1f;
		}
	}

	private void LateUpdate()
	{
		if (Time.time < hidePicksUntil)
		{
			mvPlatformerController.climbSkill.SetPicksVisibility(active: false);
		}
	}

	private void CheckInput()
	{
		h = UniversalKey.GetAxis(GameInputs.HORIZONTAL);
		if (CheckCorrectAxisValue(h))
		{
			// A new step restarts the timer when idle or still in the first half of a step. With
			// the defaults, MoveUpdate ends a step after 0.3645 s, well under 0.75 s, so holding
			// the key restarts the step every frame and the movement never stops.
			if (!mvIsMoving || Time.time - mvMovementStart < mStepDuration * 0.5f)
			{
				mvMovementStart = Time.time;
			}
			mvIsMoving = true;
		}
	}

	private bool CheckCorrectAxisValue(float horizontalAxis)
	{
		// Input only counts when it points the way the character already faces and passes 0.5, so
		// pressing backwards does nothing while climbing.
		if ((horizontalAxis > 0.5f && mvPlatformerController.GetLookingDirection() == 1) || (horizontalAxis < -0.5f && mvPlatformerController.GetLookingDirection() == -1))
		{
			return true;
		}
		return false;
	}

	private void MoveUpdate()
	{
		// Each step moves for 0.3645 s at mAdvanceSpeed. With 1.5 that is about 0.55 units if the
		// step is not renewed.
		if (Time.time - mvMovementStart < 0.3645f)
		{
			mvCharacterController.Move(new Vector3((float)mvPlatformerController.GetLookingDirection() * Time.deltaTime * mAdvanceSpeed, 0f, 0f));
		}
		else
		{
			mvIsMoving = false;
		}
	}

	private void Reset()
	{
		if (mvIsClimbing)
		{
			EndClimbing();
		}
	}

	private void FreezeCharacter()
	{
		// The saved constraints are what UnfreezeCharacter restores, so a second freeze without an
		// unfreeze in between would overwrite them.
		mvOriginalRBConstraints = base.rigidbody.constraints;
		base.rigidbody.constraints = RigidbodyConstraints.FreezePositionY | RigidbodyConstraints.FreezePositionZ | RigidbodyConstraints.FreezeRotation;
	}

	private void UnfreezeCharacter()
	{
		base.rigidbody.constraints = mvOriginalRBConstraints;
	}

	private bool CanConnectToCeiling()
	{
		if (null == mvCeiling || !mvPlatformerController.IsJumping())
		{
			return false;
		}
		// The gap between the ceiling's underside and the character's top must lie within the min
		// and max. With 1 and 1.2, a gap of 1.1 connects and 0.9 does not.
		float distance = mvCeiling.collider.bounds.min.y - mvCharacterController.bounds.max.y;
		if (distance < mMinDistanceToConnect || distance > mMaxDistanceToConnect)
		{
			return false;
		}
		if (mvCeilingScript != null)
		{
			Vector3 position = base.transform.position;
			// If the Ceiling forbids climbing in the facing direction, the character is turned
			// round, stopped, and given a fake gesture target 4 units back. The method still
			// returns true, so the climb starts anyway.
			if (mvPlatformerController.GetLookingDirection() == 1 && !mvCeilingScript.climbRight)
			{
				base.transform.rotation = Quaternion.AngleAxis(270f, new Vector3(0f, 1f, 0f));
				mvPlatformerController.moveSkill.movementSpeed = 0f;
				mvPlatformerController.moveSkill.movementDirection = Vector3.zero;
				mvPlatformerController.moveSkill.velocity = Vector3.zero;
				position.x -= 4f;
				GestureManager.GetCurrent().FakeTargetPosition(position, base.transform.position.x);
				InputManager.GetInstance().ResetInput();
				GestureManager.GetCurrent().Reset();
			}
			else if (mvPlatformerController.GetLookingDirection() == -1 && !mvCeilingScript.climbLeft)
			{
				base.transform.rotation = Quaternion.AngleAxis(90f, new Vector3(0f, 1f, 0f));
				mvPlatformerController.moveSkill.movementSpeed = 0f;
				mvPlatformerController.moveSkill.movementDirection = Vector3.zero;
				mvPlatformerController.moveSkill.velocity = Vector3.zero;
				position.x += 4f;
				GestureManager.GetCurrent().FakeTargetPosition(position, base.transform.position.x);
				InputManager.GetInstance().ResetInput();
				GestureManager.GetCurrent().Reset();
			}
		}
		return true;
	}

	public void HandsTriggerEnter(Collider otherCollider)
	{
		if (!mvPlatformerController.climbSkill.GotPicks)
		{
			return;
		}
		if (otherCollider.GetComponent<Ceiling>() != null)
		{
			// Each new contact restarts the exit grace period used by HandsTriggerExit.
			climbStarted = Time.time;
			Debug.Log("Ceiling " + otherCollider.name);
			mvCeilingScript = otherCollider.GetComponent<Ceiling>();
			mvCeiling = otherCollider.transform;
		}
		else if (otherCollider.tag.CompareTo("Ceiling") == 0)
		{
			climbStarted = Time.time;
			Debug.Log("Found a ceiling: " + collider.name);
			mvCeiling = otherCollider.transform;
		}
	}

	public void HandsTriggerExit(Collider otherCollider)
	{
		// While climbing, exits within 2.5 s of the last contact or the climb start are ignored,
		// so trigger flicker during the snap does not drop the character.
		if (Time.time - climbStarted > 2.5f || !mvIsClimbing)
		{
			if (mvIsClimbing)
			{
				EndClimbing();
				return;
			}
			// When not climbing, the ceiling is dropped directly, skipping EndClimbing's
			// IsControlled check and state change.
			mvCeiling = null;
			mvIsMoving = false;
			mvIsClimbing = false;
		}
	}

	public void ShowCeilingClimbParticles(AnimationEvent ev)
	{
		if ((bool)mParticles)
		{
			Quaternion identity = Quaternion.identity;
			Vector3 position = base.transform.position;
			if (mvPlatformerController.GetLookingDirection() == 1)
			{
				// intParameter 0 uses the right offset and 1 the left offset. Any other value
				// spawns the particles at the pivot.
				if (ev.intParameter == 0)
				{
					position.x += mParticlesOffsetRight.x;
					position.y += mParticlesOffsetRight.y;
					position.z += mParticlesOffsetRight.z;
				}
				else if (ev.intParameter == 1)
				{
					position.x += mParticlesOffsetLeft.x;
					position.y += mParticlesOffsetLeft.y;
					position.z += mParticlesOffsetLeft.z;
				}
				Object.Instantiate(mParticles, position, identity);
			}
			else
			{
				if (ev.intParameter == 0)
				{
					// Facing left mirrors the offset in x and z and keeps y. The emitter's x
					// velocity is flipped below so the particles travel the other way.
					position.x -= mParticlesOffsetRight.x;
					position.y += mParticlesOffsetRight.y;
					position.z -= mParticlesOffsetRight.z;
				}
				else if (ev.intParameter == 1)
				{
					position.x -= mParticlesOffsetLeft.x;
					position.y += mParticlesOffsetLeft.y;
					position.z -= mParticlesOffsetLeft.z;
				}
				Transform transform = Object.Instantiate(mParticles, position, identity) as Transform;
				if ((bool)transform && (bool)transform.particleEmitter)
				{
					transform.particleEmitter.localVelocity = new Vector3(0f - transform.particleEmitter.localVelocity.x, transform.particleEmitter.localVelocity.y, transform.particleEmitter.localVelocity.z);
				}
			}
		}
		// The sound plays even when no particle prefab is assigned.
		Extentions.Play(mvPlatformerController.SfxSources.SkillSource, mvPlatformerController.CurrentTheme.CeilingClimbSounds);
	}

	public void CeilingListenerEnter(Ceiling lastCeiling)
	{
		mvLastCeilingInListener = lastCeiling;
	}

	public void CeilingListenerExit()
	{
		mvLastCeilingInListener = null;
	}

	public bool CheckCeilingTap(Ray r)
	{
		if (null == mvLastCeilingInListener)
		{
			return false;
		}
		if (!mvPlatformerController.climbSkill.GotPicks)
		{
			return false;
		}
		// Only the minimum gap is checked here. Unlike CanConnectToCeiling, there is no maximum,
		// so a tap on a distant ceiling still counts if the ray hits it within 10000 units.
		float distance = mvLastCeilingInListener.collider.bounds.min.y - mvCharacterController.bounds.max.y;
		if (distance < mMinDistanceToConnect)
		{
			return false;
		}
		RaycastHit hitInfo = default(RaycastHit);
		return mvLastCeilingInListener.collider.Raycast(r, out hitInfo, 10000f);
	}
}
