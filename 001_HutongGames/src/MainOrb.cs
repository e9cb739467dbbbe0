using System;
using UnityEngine;
using System.Collections;

public class MainOrb : MonoBehaviour
{
	public float thumbstickDragSpeed = 10f; // Determined how fast the orb moves when dragging with thumbsticks/gamepads/keyboard
	public float FollowSpeed = 1f; 								// Determines how quickly the orb "down-keys" to its position on the next platform
	public float ActivationSpeed = 2f; 							// Determines how quickly the orb "up-keys" from its current IdlePosition to come in contact with the player
	public float ReleaseTime = 1f; 								// This is a grace period after the orb's activation to OnMouseUp... In cases where the player relinquishes control of the orb when they are not directly over the line...
	                                                             //    ...This will allow them to release it's control for ReleaseTime seconds
	public float MouseInterceptRange = 0.2f; 					// Determines how close the mouse needs to be to "touch" the orb to pick it up
	public float FlySpeed = 2f;									// Determines how quickly the orb "traverses" towards the location of the mouse
	public bool CharacterShouldFollow = true;					// Determines if the character the player is controlling should follow them while they control the orb
	public float TimeBeforeRunback = 2f;
	public float RunbackSpeed = 4f;								// Determines how quickly the orb "runs" back the an OrbPosition
	public bool CanBeInteractedWith = true;						// If this boolean is false, the player will not be able to "pick up" the orb
	
	public float IdleMovementSpeed = 1f; 						// speed at which the orb "bobs" around while waiting to contact the player
	public float IdleMovementRandomness = 0.1f; 				// determines how random the bobbing motion is
	public float ScaleUpFactor = 1.5f; 							// determines how large to "grow" the orb when it is activated
	public float PulseFXScaleUp = 2f; 							// Determines how much the pulse particles grow when the orb is activated
	public float IdlePulseRate = 1f; 							// how often to pulse when idle
	public float ActivePulseRate = 0.2f; 						// how often to pulse when "dragging"
	public Color IdleColor = Color.white; 						// determines the orb's color when it is "idle"
	public Color ActiveColor = Color.white; 					// determines the orb's color when it is "dragging" -- this is usually set on the lantern itself
	
	public SoundSamples ActiveSound; 							// the sound of the lantern "Active" -- it's fading in
	
	public GameObject PixelRevealGlow; 							// Should be the gameobject attached to the "reveal glow" orb object -- this determines the pixel drop rate and pixel radius
	public GameObject PixelRevealEffectPrefab;					// Reference to the prefab that spawns where the orb's activation event "below" the orb ... Generates a reveal pulse and a burst of pixel particles
	public GameObject RevealPulseFX;							// Reference to the explosion fx played on the HUD behind the "Hidden Treasure" button
	public SoundSamples RevealPulseAudio;						// Sound Samples class containing reference to the "Hidden Treasure" button explosion sound effects.
	public RevealCameraZoom CameraZoom;							// Gets a reference to the camera zoom so that it commences when the orb is activated... Last minute addition.
	
	public RevealCharacterFollow FatherFollow;
	public RevealCharacterFollow SonFollow;

	public bool UseCustomPlayerOffset;
	public Vector3 CustomPlayerOffset;
	
	public bool InvokeEvents = false;
	
	protected Transform myTransform;
	protected PlatformerController player;   
	protected OrbPosition lastClosestOrb;
	protected OrbPosition runBackToOrb;
	protected float lastOrbInterceptTime;
	protected GameObject pixelRevealEffect;

	
	bool _isActive = false;
	/// <summary>
	/// Changes happen only on a real transition. Every multiply by PulseFXScaleUp then has one
	/// matching divide, so the sizes return to their start. For example, 1 becomes 2 and then 1
	/// again. Repeated sets would compound the sizes instead.
	/// </summary>
	protected bool isActive { get{ return _isActive; } set{
			if (_isActive != value) {
				_isActive = value;
				
				if (value == true) {
					//"activate" the orb
					if(CanBeInteractedWith)
						iTween.ScaleTo (PixelRevealGlow, Vector3.one * ScaleUpFactor, 0.5f);
					
					particleSystem.startSize *= PulseFXScaleUp;

					// this just drops a multiplier on the pixel reveal fx (so they fly further) when the orb is activated
					if((RevealSkill) && (RevealSkill.HaloParticles) )
					{
						RevealSkill.HaloParticles.startSize *=  PulseFXScaleUp;
					}
					
					//fade in active sound, fade out "idle sound"
					iTween.AudioTo (gameObject, 1f, 1f, 1f);
					
					if(IdleParticles)
						IdleParticles.Stop (false);

					// This clears the flag so the ReleaseTime grace window applies again after a
					// fresh activation.
					wasDragged = false;
				
				}else{
					//"Deactivate"
					iTween.ScaleTo (PixelRevealGlow, Vector3.one * 1f, 0.5f);

					particleSystem.startSize /=  PulseFXScaleUp;

					if((RevealSkill) && (RevealSkill.HaloParticles) )
					{
						RevealSkill.HaloParticles.startSize /=  PulseFXScaleUp;
					}
					
					//fade out active sound, fade in "idle sound"
					iTween.AudioTo (gameObject, 0f, 1f, 1f);
					
					if(IdleParticles)
						IdleParticles.Play (false);
				}
			} 
		} 
	}
	protected bool dragging = false;
	protected bool inRunback = false;
	protected bool wasDragged = false;
	
	protected OrbPosition activePosition;

	protected Vector3 idleMovement;
	
	protected UnityEngine.AudioSource pulseAudio;

	public PixelRevealSkill RevealSkill { get; set; }
	
	public static Action<OrbPosition> OnEnter;
	public static Action<OrbPosition> OnExit; 
	
	public ParticleSystem IdleParticles;

	protected Vector3 orbJoyWorldPosition = Vector3.zero;
	protected Vector2 orbJoystickPosition = Vector2.zero;

	protected bool reactToPositions = true;

	int fingerID = -1;
	
	Vector3 auxVector = Vector3.zero;
	Vector3 auxInputVector = Vector3.zero;

	protected virtual void Start()
	{
		myTransform = transform;
		
		// RevealSkill must be assigned before Start runs.
		player = RevealSkill.GetComponent<PlatformerController>();
		
		spawnPixelRevealObj();
		//bind character switch
		SwitchSensitiveManager.OnCharacterSwitch += OnControlSwitch;
		
		SonFollow.init(PlatformerController.GetSon().followSkill);
		FatherFollow.init(PlatformerController.GetFather().followSkill);
		
		// Initialize reveal range collider
		SphereCollider sc = gameObject.AddComponent<SphereCollider>();
		sc.isTrigger = true;
		sc.radius = MouseInterceptRange;
		
		// Initialize Pulse audio source
		GameObject go = new GameObject("PulseAudio");
		go.transform.parent = this.transform;
		go.transform.localPosition = Vector3.zero;
		pulseAudio = go.AddComponent<AudioSource>();
        
		pulseAudio.CopyFrom(this.audio);
    }


	public bool IsDragging()
	{
		return dragging;
    }
	
	/// <summary>
	/// Unbind listener if destroyed
	/// </summary>
	protected void OnDestroy()
	{
		SwitchSensitiveManager.OnCharacterSwitch -= OnControlSwitch;
	}
	
	/// <summary>
	/// On character control switch -- father or son
	/// </summary>
	/// <param name='father'>
	/// Bool indicates if father is currently controlling
	/// </param>
	protected void OnControlSwitch(bool father) {
		if (father) {
			//if controlling father desactivate orb
			isActive = false;
			
			dragging = false;
			inRunback = false;
			
			// This ends any RunBack in progress, matching inRunback being cleared.
			StopAllCoroutines();
		}
	}
	
	/// <summary>
	/// Initialize Pixel Reveal GameObject
	/// </summary>
	protected void spawnPixelRevealObj() {
		pixelRevealEffect = Instantiate(PixelRevealEffectPrefab, transform.position, Quaternion.identity) as GameObject;
		// The reveal effect stays stopped until a drag starts or the orb nears an auto-emission
		// position.
		pixelRevealEffect.particleSystem.Stop(false);
		pixelRevealEffect.transform.parent = transform;
		pixelRevealEffect.transform.rotation = Quaternion.Euler(90, 0, 0);
	}
	
	protected void OnMouseDown()
	{
		TouchDown();
		
	}
	
	protected void TouchDown() {
		
		if(!CanBeInteractedWith)
			return;
		
		if(PlatformerController.GetControlled().IsFather() && GetClosestOrbToPlayer() != null)
			HUDManager.Singleton.SwitchTapHint.particleSystem.Emit(1);
		
		// The tap hint above may still fire for the father. Dragging needs this orb's player to be
		// controlled.
		if (!player.IsControlled())
			return;
		
		// if the orb is active, i.e. within distance of the character, set the dragging to "true" -- send out reveal particles, etc...
		if (isActive && GetClosestOrbToPlayer() != null) {
			
			dragging = true;

			
			// --- INPUT MANAGER ---
			InputManager.GetInstance().SetStatus(false);
			
			// --------------------
			
			StopAllCoroutines();
			
			// configure visuals while dragging
			pixelRevealEffect.particleSystem.Play(false);
			HUDManager.HideSwitchVisuals(1f);
			// configure sounds while dragging
			AudioManager.PlaySound( ActiveSound, "OrbActive", 1f, 0, 0, true, false, audio);
			pulseAudio.Play(RevealPulseAudio);
			wasDragged = true;

			if(CharacterShouldFollow)
			{
				player.LockFollowChanges();
				player.followSkill.SetTarget(transform);
				player.SetOrbFollow(true);  //sets the player to follow the orb
				// Control is handed back in ReleaseOrb, which also pairs UnlockFollowChanges with
				// LockFollowChanges.
				player.SetControllable(false, true);
				player.followSkill.UnBlock();
				SonFollow.Set(PlatformerController.GetSon().followSkill);
				FatherFollow.Set(PlatformerController.GetFather().followSkill);
				
				CameraZoom.active();
			}
		}
	}
	
	protected void OnMouseUp()
	{
		TouchUp();
	}
	
	protected void TouchUp()	{
		
		if (CanBeInteractedWith && isActive) {
			if (dragging) {
				// if the orb is being let go within range of an orb position element (i.e. a cursor has intercepted it) run back to the closest orb...
				if(GetClosestOrbToPlayer() != null) {
					// StartCoroutine runs RunBack up to its first yield right away, so it copies
					// lastClosestOrb into runBackToOrb before the lines below clear it. Keep this
					// call ahead of them.
					StartCoroutine(RunBack ());
				} 
				// ... and release the orb
				HUDManager.ShowSwitchVisuals(1f, true);
				AudioManager.FadeOutLayer("OrbActive", 1f);
				ReleaseOrb();
				lastClosestOrb = null;
				// Negative infinity closes the grace window, so the orb drops straight to idle.
				lastOrbInterceptTime = float.NegativeInfinity;
			}
		}
	}
	
	/// <summary>
	/// Stop tap warning by disabling orb
	/// </summary>
	public void Disable()
	{
		reactToPositions = false;
		// Any drag in progress is ended through the normal release path.
		OnMouseUp();
	}
	
	/// <summary>
	/// Free PixelReveal Orb
	/// </summary>
	protected void ReleaseOrb() {
		dragging = false;

		if(CharacterShouldFollow)
		{
			SonFollow.reset(PlatformerController.GetSon().followSkill);
			FatherFollow.reset(PlatformerController.GetFather().followSkill);
			
			player.followSkill.SetTarget(PlatformerController.GetFather().myTransform);
			CameraZoom.deactive();
			player.UnlockFollowChanges();
			
			player.SetControllable(true, true);
		}
		
		//---------INPUT MANAGER INTEGRATION-------
		GestureManager.GetCurrent().Reset();
		InputManager.GetInstance().SetStatus(true);
		//-----------------------------------------
		pixelRevealEffect.particleSystem.Stop(false);
	}
	
	/// <summary>
	/// Returns the orb back to an OrbPosition element it is close to
	/// </summary>
	/// <returns>Intreated coroutine to return orb</returns>
	
	protected IEnumerator RunBack() {
		if (lastClosestOrb) {
			runBackToOrb = lastClosestOrb;
			inRunback = true;

			Vector3 startPos = myTransform.position;
			float targetDist = Vector3.Distance(startPos, runBackToOrb.Position);
			float t = 0;
			float curDist = 0;
			float ease = 0;

			while ((curDist = Vector3.Distance(transform.position, runBackToOrb.Position)) > 0.05f) {
				// Ease grows with the distance from the nearer end and peaks at 0.5 halfway. The
				// added 0.1 keeps t moving at the start and end. With targetDist 4, travelling 1
				// or 3 gives ease 0.25 + 0.1 = 0.35.
				if(targetDist-curDist > curDist)
					ease = curDist/targetDist;
				else
					ease = (targetDist-curDist)/targetDist;

				ease += 0.1f;
				// The step is divided by targetDist, so RunbackSpeed acts in world units per
				// second. This never divides by zero, because the loop only runs while the
				// distance exceeds 0.05.
				t += Time.deltaTime*RunbackSpeed/targetDist * ease;
				Vector3 pos = Vector3.Lerp(startPos, runBackToOrb.Position, t);
				pos.z = 0;
				myTransform.position = pos;
				yield return 0;
				// If the player walks out of this position's range, the run-back stops. The
				// intercept time is also set so no grace window remains.
				if(GetClosestOrbToPlayer() != runBackToOrb)
				{
					inRunback = false;
					lastOrbInterceptTime = float.NegativeInfinity;
					yield break;
				}
			}
			inRunback = false;
			myTransform.position = runBackToOrb.Position;
			
			// Arrival restarts the ReleaseTime grace window in GetClosestOrbPosition.
			lastOrbInterceptTime = Time.time;
		}
	}
	
	protected virtual void Update()
	{
		if(!IsDragging()){
			// An axis past 0.5 or a held mouse button starts a drag. The virtual stick cursor is
			// seeded from the orb's screen position, so stick motion starts where the orb is.
			if(Mathf.Abs(UniversalKey.GetAxis(GameInputs.ORB_HORIZONTAL)) >= 0.5f || Mathf.Abs(UniversalKey.GetAxis(GameInputs.ORB_VERTICAL)) >= 0.5f || Input.GetMouseButton(0)){
				orbJoyWorldPosition = transform.position;
				auxVector = Camera.main.WorldToScreenPoint(orbJoyWorldPosition);
				orbJoystickPosition.Set(auxVector.x, auxVector.y);
				TouchDown();
			}
		}
		else{
			// Release needs both axes under 0.5 and the mouse button up.
			if(Mathf.Abs(UniversalKey.GetAxis(GameInputs.ORB_HORIZONTAL)) < 0.5f && Mathf.Abs(UniversalKey.GetAxis(GameInputs.ORB_VERTICAL)) < 0.5f && !Input.GetMouseButton(0)){
				TouchUp();
			}
		}

		if(IsDragging() && !Input.GetMouseButton(0))
		{
			auxInputVector.Set(UniversalKey.GetAxis(GameInputs.ORB_HORIZONTAL), UniversalKey.GetAxis(GameInputs.ORB_VERTICAL), 0);
			// The stick moves a world-space cursor at thumbstickDragSpeed units per second. An
			// axis of 1, a speed of 10 and a delta of 0.02 move it 0.2 units. It is kept in screen
			// coordinates because InputPos returns screen space.
			orbJoyWorldPosition += auxInputVector * thumbstickDragSpeed*Time.deltaTime;
			orbJoystickPosition = Camera.main.WorldToScreenPoint(orbJoyWorldPosition);
		}
	}
	
	/// <summary>
	/// Returns the coordenates of the orbs current position (where to draw it).
	/// </summary>
	/// <value>
	/// Input/Joystick position
	/// </value>
	protected Vector2 InputPos {
		get {
			// Here any nonzero axis selects the stick cursor, not the 0.5 threshold. A held mouse
			// button always takes priority.
			if(IsDragging() && (UniversalKey.GetAxis(GameInputs.ORB_HORIZONTAL) != 0 || UniversalKey.GetAxis(GameInputs.ORB_VERTICAL) != 0) && !Input.GetMouseButton(0)){
				return orbJoystickPosition;
			}
			else
				return Input.mousePosition;
		}
	}
	
	
	protected virtual void LateUpdate() {

		OrbPosition activeOrb = GetClosestOrbPosition();
		if(InvokeEvents && activeOrb != activePosition)
		{
			if(activePosition && OnExit != null)
				OnExit(activePosition);
			
			if(activeOrb && OnEnter != null)
				OnEnter(activeOrb);
		}
		// This is tracked even with InvokeEvents off, so turning events on later does not fire an
		// exit for a stale position.
		activePosition = activeOrb;

		if ((lastClosestOrb != null) && lastClosestOrb.ActivateParticleEmission) {

			float diff = Vector3.Distance(transform.position, lastClosestOrb.Position);
			// Distances exactly equal to AutoEmissionRange leave the emitter as it is.
			if(diff < lastClosestOrb.AutoEmissionRange) {
				pixelRevealEffect.particleSystem.Play(false);
			}
			else if (diff > lastClosestOrb.AutoEmissionRange && pixelRevealEffect.particleSystem.isPlaying) {
				pixelRevealEffect.particleSystem.Stop(false);
			}
		}		
		// If the orb is being released, or "running back" to the last closests OrbPosition element -- if the mouse is still down, this is delayed by the ReleaseTime variable, and therefore the dragging still = true
		// If the orb is in runback though do nothing...
		if (!dragging && !inRunback) {
			
			if (activeOrb) {
				// The orb still flies to the position when this player is not controlled, but it
				// only activates for the controlled one.
				if (player.IsControlled()) {
					isActive = true;
				}
				GetComponent<ParticleSystem>().startLifetime = ActivePulseRate;
				GetComponent<ParticleSystem>().startColor = ActiveColor;
				
				// the halo particles follow the same pulse settings
				if((RevealSkill) && (RevealSkill.HaloParticles) )
				{
					RevealSkill.HaloParticles.startLifetime = ActivePulseRate;
					RevealSkill.HaloParticles.startColor = ActiveColor;
				}
				
				// Each frame this covers Time.deltaTime * ActivationSpeed of the remaining gap. At
				// 60 fps with speed 2 that is about 3.3%.
				myTransform.position = Vector3.Lerp(myTransform.position, activeOrb.Position, Time.deltaTime * ActivationSpeed);
			}
			else {
				isActive = false;
				
				GetComponent<ParticleSystem>().startLifetime = IdlePulseRate;
				GetComponent<ParticleSystem>().startColor = IdleColor;
				
				if((RevealSkill) && (RevealSkill.HaloParticles) )
				{
					RevealSkill.HaloParticles.startLifetime = IdlePulseRate;
					RevealSkill.HaloParticles.startColor = IdleColor;
				}
				
				if (UseCustomPlayerOffset) {
					myTransform.position = Vector3.Lerp(myTransform.position, RevealSkill.Player.myTransform.position + CustomPlayerOffset, Time.deltaTime * FollowSpeed);
				} else {
					myTransform.position = Vector3.Lerp(myTransform.position, RevealSkill.MainOrbTargetPosition, Time.deltaTime * FollowSpeed);
				}
				
				//jitter code for the idle orb, simple randomization of the movement vector between a given duration there is a movement vector blend by a level of percentage
				var perturb = UnityEngine.Random.onUnitSphere;
				// Dropping z keeps the jitter in the 2D plane. Normalising restores unit length
				// after z is removed.
				perturb.z = 0;
				perturb.Normalize();
				idleMovement += perturb * IdleMovementRandomness;
				// idleMovement stays unit length, so each step is IdleMovementSpeed * deltaTime.
				// With IdleMovementRandomness 0 it stays zero and the orb does not bob.
				idleMovement.Normalize();
				myTransform.position += idleMovement * Time.deltaTime * IdleMovementSpeed;
				//jitter code
			}
			
		}
		else if (dragging) {
			Vector2 mousePos = InputPos;
			// The cursor is clamped to the screen so the orb cannot be dragged off-view. The depth
			// is the orb's z distance from the camera, so the target stays at the orb's depth.
			mousePos.x = Mathf.Clamp(mousePos.x, 0, Screen.width);
			mousePos.y = Mathf.Clamp(mousePos.y, 0, Screen.height);
			Vector3 targetPos = Camera.main.ScreenToWorldPoint(new Vector3(mousePos.x, mousePos.y, transform.position.z - Camera.main.transform.position.z));
			
			if (GetClosestOrbToPlayer() != null) {
				myTransform.position = Vector3.Lerp(myTransform.position, targetPos, Time.deltaTime * FlySpeed);
			} else {
				// The player has left every ActivationRange, so the drag is forced to end.
				lastClosestOrb = null;
				OnMouseUp();
            }
		}
		else if (GetClosestOrbToPlayer() == null) {
			// While not dragging, a run-back flag is dropped once no position is in range.
			inRunback = false;
		}
	}
	
	/// <summary>
	/// Gets the current OrbPosition -- either from within range of the MainOrb, or within the sticky drag range (how far from the orb's position the mouse needs to go to release control)
	/// </summary>
	/// <returns>
	/// The closest OrbPosition to the player's cursor
	/// </returns>
	protected OrbPosition GetClosestOrbPosition() {

		// Disable turns this off, so the orb falls back to following the player.
		if(!reactToPositions)
			return null;

		OrbPosition closest = GetClosestOrbToPlayer();

		if (closest != null) {
			lastClosestOrb = closest;
			lastOrbInterceptTime = Time.time;
		} else if ((Time.time < (lastOrbInterceptTime + ReleaseTime) && !wasDragged)) {
			return lastClosestOrb;
		}
		

		return closest;
	}
	
	/// <summary>
	/// Returns the oboslute closest orb position
	/// </summary>
	/// <returns>
	/// The closest orb to player, can return null...
	/// </returns>
	protected OrbPosition GetClosestOrbToPlayer() {

		// The list is null until an OrbPosition starts, and again after any one is destroyed.
		if(OrbPosition.OrbPositions == null)
			return null;

		OrbPosition closest = null;
		float closestRange = float.MaxValue;
		foreach (OrbPosition position in OrbPosition.OrbPositions) {
			float distance = Vector3.Distance(player.myTransform.position, position.Position);
			// Distance is measured from the player, not the cursor. A position must be strictly
			// inside its own ActivationRange. On a tie the first in the list wins.
			if (distance < position.ActivationRange && distance < closestRange) {
				closestRange = distance;
				closest = position;
			}
		}

		return (closest);

	}

}
