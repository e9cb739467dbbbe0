/*
 * Runs a per-frame push state machine for the father character. checkForTarget casts 0.5 units
 * forward on the Entities layer for a taller, unblocked Pushable and, when input points at it,
 * jumps to WaitForInput. From there, input toward the block enters Push, which moves the character
 * and block by the same step. Releasing the input returns to waiting, and the opposite input or a
 * timeout calls Reset. offsetController keeps a small gap between character and block in every
 * state but CheckForTarget.
 */
using UnityEngine;

public class CharacterPushSkill : MonoBehaviour
{
	public enum PushMode
	{
		CheckForTarget,
		WalkToPushBlock,
		Prepare,
		Push,
		WaitForInput
	}

	private float _waitElapsedTime;

	private float _pushElapsedTime;

	public float waitTime = 5f;

	public float pushTime = 2f;

	public float pushSpeed = 1f;

	private PushMode mode;

	private PlatformerController _pController;

	private CharacterController _characterController;

	private Pushable _target;

	private int skipFrames;

	private RaycastHit _hit;

	private float offsetRight = 0.15f;

	private float offsetLeft = 0.2f;

	public PushMode currentMode
	{
		get
		{
			return mode;
		}
	}

	private void Start()
	{
		_pController = PlatformerController.GetFather();
		_characterController = _pController.GetComponent<CharacterController>();
	}

	private void Update()
	{
		switch (mode)
		{
		case PushMode.CheckForTarget:
			checkForTarget();
			break;
		case PushMode.WalkToPushBlock:
			walkToPushBlock();
			break;
		case PushMode.Prepare:
			prepare();
			break;
		case PushMode.WaitForInput:
			waitForInput();
			break;
		case PushMode.Push:
			push();
			break;
		}
		// A target that becomes blocked in the facing direction ends pushing at any stage.
		if (_target != null && _target.isBlocked(_pController.GetLookingDirection()))
		{
			Reset();
		}
	}

	private void checkForTarget()
	{
		if (!_pController.IsGrounded())
		{
			return;
		}
		int layerMask = 1 << LayerMask.NameToLayer("Entities");
		// The ray starts one unit above the pivot. The block's top must also be above the
		// character's top, so low objects are ignored.
		if (_pController.IsGrounded() && !_pController.moveSkill.IsSwitchingDirection && Physics.Raycast(_pController.transform.position + Vector3.up, _pController.transform.forward, out _hit, 0.5f, layerMask) && _hit.collider.tag == "Pushable")
		{
			_target = _hit.collider.transform.GetComponent<Pushable>();
			if (_target != null && _hit.collider.bounds.max.y > _characterController.bounds.max.y && !_target.isBlocked(_pController.GetLookingDirection()))
			{
				Joystick movementJoystick = TouchscreenInput.GetMovementJoystick();
				bool pressingRight = UniversalInput.key.D || movementJoystick.Value.x > 0f;
				bool pressingLeft = UniversalInput.key.A || movementJoystick.Value.x < 0f;
				float pushX = getPushDirection().x;
				if ((pushX > 0f && pressingRight) || (pushX < 0f && pressingLeft))
				{
					// prepare moves straight to WaitForInput and starts the wait timer.
					prepare();
				}
			}
			else
			{
				_target = null;
			}
		}
	}

	private void walkToPushBlock()
	{
		if (_pController.GetState() != PlatformerController.State.Basic)
		{
			Reset();
			return;
		}
		GestureManager.enabled = false;
		if (!_pController.IsMoving() && getTargetDistance() <= 0f)
		{
			mode = PushMode.Prepare;
			return;
		}
		if (!_pController.IsMoving())
		{
			skipFrames--;
			if (skipFrames < 0)
			{
				Reset();
			}
		}
	}

	private void prepare()
	{
		mode = PushMode.WaitForInput;
		// With waitTime 5, the push is abandoned after 5 s without input toward the block.
		_waitElapsedTime = waitTime;
		offsetController();
	}

	private void waitForInput()
	{
		_waitElapsedTime -= Time.deltaTime;
		if (_waitElapsedTime < 0f)
		{
			Reset();
		}
		else if (_pController.IsControlled() && !_pController.IsRolling())
		{
			_pController.animation.CrossFade("pushIdle", 0.2f);
			_target.Unblock();
			float pushX = getPushDirection().x;
			Joystick movementJoystick = TouchscreenInput.GetMovementJoystick();
			if (UniversalInputManager.CurrentInputType != UniversalInputManager.InputType.Keyboard)
			{
				// On touch or joystick input, moving toward the block starts pushing and any
				// sideways input away from it resets. Keyboard input only checks the key toward
				// the block.
				if ((pushX > 0f && movementJoystick.Value.x > 0f) || (pushX < 0f && movementJoystick.Value.x < 0f))
				{
					switchToPush();
				}
				else if (movementJoystick.Value.x != 0f)
				{
					Reset();
					return;
				}
			}
			else if ((pushX > 0f && UniversalInput.key.D) || (pushX < 0f && UniversalInput.key.A))
			{
				switchToPush();
			}
			offsetController();
		}
	}

	private void switchToPush()
	{
		mode = PushMode.Push;
		_pushElapsedTime = pushTime;
		offsetController();
	}

	private void push()
	{
		_pushElapsedTime -= Time.deltaTime;
		float pushX = getPushDirection().x;
		Joystick movementJoystick = TouchscreenInput.GetMovementJoystick();
		if ((UniversalInputManager.CurrentInputType != UniversalInputManager.InputType.Keyboard && ((pushX > 0f && movementJoystick.Value.x <= 0f) || (pushX < 0f && movementJoystick.Value.x >= 0f))) || (UniversalInputManager.CurrentInputType == UniversalInputManager.InputType.Keyboard && ((pushX > 0f && !UniversalInput.key.D) || (pushX < 0f && !UniversalInput.key.A))))
		{
			// The joystick is read even on keyboard. A nonzero value here means the stick points
			// away, which resets. Otherwise the push pauses back into WaitForInput with a fresh
			// timer.
			if (movementJoystick.Value.x != 0f)
			{
				Reset();
				return;
			}
			_pController.SfxSources.SkillSource.Stop();
			mode = PushMode.WaitForInput;
			_waitElapsedTime = waitTime;
			_pController.platformerPlayerAnimation.StopPush();
		}
		else
		{
			_pController.platformerPlayerAnimation.StartPush();
			_pController.animation.CrossFade("pushWalk", 0.4f);
			// Character and block move the same distance per frame. pushSpeed 1 at a 0.02 s frame
			// gives 0.02 units.
			_characterController.Move(getPushDirection() * Time.deltaTime * pushSpeed);
			_target.push(getPushDirection() * Time.deltaTime * pushSpeed);
			offsetController();
		}
	}

	private float getTargetDistance()
	{
		BoxCollider component = _target.GetComponent<BoxCollider>();
		Vector3 position = _target.transform.position;
		Vector3 position2 = _pController.transform.position;
		position.y = position2.y;
		position.z = position2.z;
		float margin = 0.5f;
		// Horizontal distance minus half the block's scaled width minus a 0.5 margin. Block at x
		// 3, player at x 1, width 1 gives 2 - 0.5 - 0.5 = 1.
		return Vector3.Distance(position, position2) - component.size.x * _target.transform.localScale.x / 2f - margin;
	}

	private void offsetController()
	{
		Vector3 pushDirection = getPushDirection();
		float offset = offsetRight;
		if (pushDirection.x < 0f)
		{
			offset = offsetLeft;
		}
		// If closer than the allowed gap (0.15 right, 0.2 left), the character is pushed back by
		// the shortfall. A distance of 0.05 pushing right moves it back 0.1.
		if (getTargetDistance() < offset)
		{
			_pController.transform.position -= (offset - getTargetDistance()) * pushDirection;
		}
	}

	private Vector3 getPushDirection()
	{
		if (_target == null)
		{
			return _pController.GetDirection();
		}
		Vector3 position = _target.transform.position;
		Vector3 position2 = _pController.transform.position;
		position.y = position2.y;
		position.z = position2.z;
		// With y and z flattened, this is a unit vector along x toward the block.
		return (position - position2).normalized;
	}

	public void Reset()
	{
		mode = PushMode.CheckForTarget;
		GestureManager.enabled = true;
		if (_pController.GetState() == PlatformerController.State.Push)
		{
			_pController.SetState(PlatformerController.State.Basic);
		}
		if (_pController.animation.IsPlaying("pushWalk") || _pController.animation.IsPlaying("pushIdle"))
		{
			// playIdle runs before the target is cleared, so the idle facing still comes from the
			// block's side.
			playIdle();
		}
		_pController.platformerPlayerAnimation.StopPush();
		_pController.SfxSources.SkillSource.Stop();
		_target = null;
	}

	public Pushable GetPushable()
	{
		return _target;
	}

	public void playIdle()
	{
		float pushX = getPushDirection().x;
		if (pushX > 0f)
		{
			_pController.animation.CrossFade("idle", 0.3f);
		}
		else
		{
			_pController.animation.CrossFade("idleLeft", 0.3f);
		}
	}
}
