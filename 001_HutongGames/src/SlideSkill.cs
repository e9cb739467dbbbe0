/*
 * Moves a character along a slope: each frame it loses speed going uphill and gains speed going
 * downhill, capped at a top speed. SetSkills must run first, since it binds the controllers and
 * MoveSkill's SlideData. UpdateAngle records the slope from a collision hit, and Slide reads it. A
 * single child particle instance emits only while the character slides downhill.
 */
using UnityEngine;

public class SlideSkill : MonoBehaviour {
	#region Attributes
	public float		SlidingOffsetHeight = -0.028f;
	/// <summary>
	/// Multipliers set through SetFactor, where 0 maps to 1.
	/// </summary>
	private float		factorUp = 1f;
	private float		factorDown = 1f;
	private MoveSkill	moveSkill;
	private PlatformerController pController;
	private CharacterController	controller;
	private MoveSkill.SlideData	slide;
	private Transform	particlesInstance;
	private bool		goingUp = true;
	[System.NonSerialized]
	public float	iceStartTime;
	[System.NonSerialized]
	public float	previousSlidingAngle, slidingAngle;
	[System.NonSerialized]
	public Vector3	slidingNormal;
	#endregion

	#region Helpers
	////////////////////
	public void SetSkills(CharacterController _controller, PlatformerController _pController,
		MoveSkill _moveSkill)
	{
		controller = _controller;
		pController = _pController;
		moveSkill = _moveSkill;
		slide = moveSkill.slide;
	}
	////////////////////
	public void SetStartTime() {
		iceStartTime = Time.time;
	}
	////////////////////
	public void UpdateAngle(ControllerColliderHit hit) {
		previousSlidingAngle = slidingAngle;
		// The angle between the hit normal and up: 0 on flat ground, 30 on a 30° slope.
		slidingAngle = Vector3.Angle (hit.normal, new Vector3(0, 1, 0));
		slidingNormal = hit.normal;
	}
	////////////////////
	float	GetSpeedUp(float increment) {
		return (increment * Time.deltaTime * slide.speedAntiSlideModifier * factorUp);
	}
	////////////////////
	float GetSpeedDown(float increment, float movementSpeed) {
		// Below speed 3, factorDown is ignored, so a slow start accelerates at the base rate.
		if (movementSpeed < 3)
			return (increment * Time.deltaTime * slide.speedSlideModifier * (100));
		return (increment * Time.deltaTime * slide.speedSlideModifier * factorDown * (100));
	}
	////////////////////
	/// <summary>
	/// One step on the slide: going uphill loses speed until the character turns downhill, going
	/// downhill gains speed, the steeper the faster, up to topSlideSpeed.
	/// </summary>
	public void		Slide(ref float hangTime, ref Vector3 movementDirection, ref float movementSpeed) {
		// A normal leaning toward +x means the slope descends toward +x. On a 30° slope, increment
		// is sin 30° = 0.5.
		float downhill = slidingNormal.x < 0 ? -1f : 1f;
		float increment = Mathf.Sin(slidingAngle * Mathf.Deg2Rad);
		// At zero speed the character is never going uphill, so it turns and starts down the
		// slope.
		goingUp = movementSpeed > 0 && Mathf.Sign(movementDirection.x) != downhill;
		if (goingUp) {
			movementSpeed = Mathf.Max(0, movementSpeed - GetSpeedUp(increment));
		} else {
			movementDirection = new Vector3(downhill, 0, 0);
			movementSpeed = Mathf.Min(slide.topSlideSpeed, movementSpeed + GetSpeedDown(increment, movementSpeed));
		}
		// Counts airborne time and resets it to 0 on contact with the ground.
		hangTime = controller.isGrounded ? 0 : hangTime + Time.deltaTime;
	}
	////////////////////
	public void		ShowSlideParticles(Transform particles) {
		// Only one instance exists. It is created with emission off, and a later call turns
		// emission on while going downhill.
		if (particlesInstance) {
			if (!goingUp)
				particlesInstance.particleEmitter.emit = true;
			return ;
		}
		if (particles) {
			bool	rightDirection = transform.rotation.eulerAngles.y > 80 && transform.rotation.eulerAngles.y <100;
			float	angle = rightDirection ? 0 : 180;
			particlesInstance = Instantiate (particles, transform.position, Quaternion.AngleAxis (angle, new Vector3 (0, 1, 0))) as Transform;
			particlesInstance.parent = transform;
			particlesInstance.particleEmitter.emit = false;
		}
	}
	////////////////////
	public void		HideSlideParticles() {
		if (particlesInstance) {
			Destroy (particlesInstance.gameObject);
			particlesInstance = null;
		}
	}
	////////////////////
	public void		StopSlideParticles() {
		if (particlesInstance) {
			particlesInstance.particleEmitter.emit = false;
		}
	}
	////////////////////
	public void 	SetFactor(float _factorUp, float _factorDown) {
		if (_factorDown != 0)
			factorDown = _factorDown;
		else
			factorDown = 1;
		if (_factorUp != 0)
			factorUp = _factorUp;
		else
			factorUp = 1;
	}
	////////////////////
	public bool		MustPlaySound(){
		return (!goingUp);
	}
	#endregion
}
