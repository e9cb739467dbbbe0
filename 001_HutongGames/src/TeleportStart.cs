/*
 * Teleport starting points: when the son stands inside one, it shows every TeleportLocation, locks
 * the camera FOV and records itself as lastStart. A mouse click on a visible location then flies
 * the son there along TeleportSpeedCurve. Trigger callbacks and character switches call Activate
 * and Deactivate, while FixedUpdate only toggles the first child's particles by distance. Every
 * instance shares static state: Teleporting, lastStart, the current location, the visited list,
 * the son's transform and the camera lock. A click during a location's WindowOfOpportunityTime
 * stops the running flight before it deactivates, which is how hops chain.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class TeleportStart : MonoBehaviour
{
	#region Inspector fields

	public float TeleportFov = 1.2f;
	public float FlyTime = 1;

    public GameObject ExitFX;
	public SoundSamples TravelSamples;

	/// <summary>
	/// Children other than the one named TeleportStartPortalFX; TriggerStartFX turns them on and
	/// off together.
	/// </summary>
	private List<GameObject> ParticleEmitters;
	public AnimationCurve TeleportSpeedCurve;
	public TeleportLocation Next;

	public float CameraOffsetDamping = 0.05f;

	/// <summary>
	/// Radius for the first child's particles and for activation at switch time; Activate itself
	/// uses the trigger sphere's radius.
	/// </summary>
	public float AcivationRadius = 2f;
	#endregion

	#region Properties
    /// <summary>
    /// True from the start of a flight until its window ends and Deactivate runs; PixelRevealOrb
    /// ignores triggers while it is set.
    /// </summary>
    public static bool Teleporting { get; private set; }
	#endregion

	#region Methods

    public static event Action<TeleportStart> OnEnter;
    public static event Action<TeleportStart> OnExit;


	IEnumerator Start ()
    {
		ParticleEmitters = new List<GameObject>();
		for (int i = 0; i < transform.childCount; ++i)
        {
			var p = transform.GetChild(i);
			
			if(!p.name.Equals("TeleportStartPortalFX"))
				ParticleEmitters.Add(p.gameObject);
			}

        // Waits for the son to exist before caching its transform and subscribing to switches.
        while (!PlatformerController.GetSon())
        {
            yield return 0;
        }

        // sonTransform is static and shared by all starts; FixedUpdate does nothing until it is
        // set.
        sonTransform = PlatformerController.GetSon().myTransform;
        SwitchSensitiveManager.OnCharacterSwitch += OnCharSwitch;
    }

    void OnDestroy()
    {
        SwitchSensitiveManager.OnCharacterSwitch -= OnCharSwitch;
    }

    void OnCharSwitch(bool father)
    {
        // Switching to the father hides locations and raises OnExit, but leaves isWithinArea and
        // the camera lock as they are.
        if (father)
        {
                transform.GetChild(0).particleSystem.Stop();
            TeleportLocation.SetLocationsActive(false);
            if (OnExit != null)
            {
                OnExit(this);
            }
        }
        else if (sonTransform && Vector3.Distance(sonTransform.position, transform.position) < AcivationRadius)
        {
                transform.GetChild(0).particleSystem.Play();
            if (isWithinArea)
            {
                Activate();
            }
        }
    }

	void Update()
    {
		// Only the start that activated last answers clicks, and only in click mode rather than
		// jump mode.
		if (sonIsActive () && lastStart == this && !TeleportSkill.TeleportWithJump && Input.GetMouseButtonDown (0) && !PlatformerController.GetSon().IsDead())
		{
			teleportToNearLocation ();
			HUDManager.HideArrowImmediately ();
		}
	}

	void teleportToNearLocation ()
	{
		TeleportLocation loc = TeleportLocation.GetLocationInPosition (InputManager.WorldMousePosition);
		TeleportTo (loc);
	}

	public void TeleportTo (TeleportLocation loc)
	{
		// Rejects a location on this start's own object, hidden locations, and clicks while a
		// flight is moving.
		if (loc != null && loc.gameObject != gameObject && !loc.IsHidden && !moving)
		{
			// Stops coroutines on every start, which also cancels one waiting out its window so
			// that its Deactivate never runs; moving is cleared only on this instance.
			StopAllCoroutinesInAllTeleportStart();

            isActive = false;

                transform.GetChild(0).particleSystem.Stop();

            PixelRevealOrb.DeactivateAllOrbs();

            // The coroutine runs up to its first yield before SetState, so the teleport form and
            // the Teleporting flag are set first.
            StartCoroutine(moveCharacterToTeleport(loc));
            PlatformerController.GetSon().SetState(PlatformerController.State.PixelFlight);
		}
	}

    private void StopAllCoroutinesInAllTeleportStart()
    {
        moving = false;
        foreach (TeleportStart ts in Resources.FindObjectsOfTypeAll(typeof(TeleportStart)))
        {
            ts.StopAllCoroutines();
        }
    }

	void FixedUpdate()
    {
        if (!sonTransform)
        {
            return;
        }
        // Only the portal particles follow distance here; full activation comes from the triggers.
        if (Vector3.Distance(sonTransform.position, transform.position) < AcivationRadius)
        {
            if (!isActive && !Teleporting && PlatformerController.GetSon().IsControlled())
            {
                isActive = true;
                    transform.GetChild(0).particleSystem.Play();
            }
        }
        else if (isActive)
        {
            isActive = false;
                transform.GetChild(0).particleSystem.Stop();
        }
	}

    private IEnumerator moveCharacterToTeleport(TeleportLocation loc)
    {
        if (moving)
        {
            yield break;
        }

        Teleporting = true;
		loc.OnClick ();
        moving = true;

        var pc = PlatformerController.GetSon();

        turnTowardsEndObject(pc, loc);

        if (!Visited.Contains(loc))
        {
            Visited.Add(loc);
        }
        // Visited holds distinct locations since the last Deactivate; reaching 7 reports the
        // achievement, and again on each later hop.
        if (Visited.Count >= 7)
        {
            Achievements.Report(Achievements.Achievement.Teleports, 100);
        }

		pc.teleportSkill.SwitchToTeleportForm();
		pc.moveSkill.IsFloating = true;
		pc.moveSkill.StopSlidingImmediately();
		
		// Flips the son when its facing disagrees with the target's side: looking left with the
		// target to the right gives false != true, so it turns.
		if (pc.GetLookingDirection() >0 != pc.myTransform.position.x < loc.transform.position.x)
			pc.myTransform.forward = -pc.myTransform.forward ;
        
		var startPos = pc.myTransform.position;
		var endPos = loc.transform.position;

        var startTime = Time.time;
        var endTime = startTime + FlyTime;
        // Forces the first key to value 0 and the second to 1, keeping their times, so the lerp
        // starts at startPos and reaches endPos at the second key's time; the curve needs at least
        // two keys.
        Keyframe kf = TeleportSpeedCurve[0];
        kf.value = 0f;
        TeleportSpeedCurve.MoveKey(0, kf);
        kf = TeleportSpeedCurve[1];
        kf.value = 1;
        TeleportSpeedCurve.MoveKey(1, kf);
		// On a chained hop the exit effect comes from loc's TeleportStart and spawns at the
		// previous location, where the travel sound also plays; on the first hop the sound plays
		// from this start.
		if(currentTeleportLoc)
		{
            var currentStart = loc.GetComponent<TeleportStart>();
			if( currentStart.ExitFX )
                Instantiate(currentStart.ExitFX, currentTeleportLoc.transform.position, Quaternion.identity);
			
			currentTeleportLoc.audio.Play (TravelSamples);
		}
		else
		{
			audio.Play(TravelSamples);
		}
        while (Time.time < endTime)
        {
            float time = Mathf.Clamp01((Time.time - startTime) / FlyTime);
			pc.myTransform.position = Vector3.Lerp(startPos, endPos, TeleportSpeedCurve.Evaluate(time));
            // IsFloating is set again every frame of the flight.
            pc.moveSkill.IsFloating = true;
			yield return new WaitForEndOfFrame();
		}

        // Advances the skill's pointer along the chain of Next links.
        pc.teleportSkill.NextLocation = pc.teleportSkill.NextLocation.Next;
        // moving is cleared before the window so that a click during it passes TeleportTo's guard.
        moving = false;
		currentTeleportLoc = loc;
        // If no click arrives within the window, Deactivate returns the son to normal form.
        yield return new WaitForSeconds(loc.WindowOfOpportunityTime);
        pc.moveSkill.IsFloating = false;
        Deactivate();
        Teleporting = false;
    }

    private void turnTowardsEndObject(PlatformerController pc, TeleportLocation loc)
    {
    }

    bool sonIsActive()
	{
		return PlatformerController.GetControlled () == PlatformerController.GetSon () && PlatformerController.GetSon () != null && ! PlatformerController.GetSon().IsDead(); 
	}

	private bool clickingOnSon()
	{
		return collider.bounds.Contains (InputManager.WorldMousePosition);
	}

	/// <summary>
	/// Set by Activate and cleared by Deactivate; per instance, unlike the statics below.
	/// </summary>
	bool isWithinArea;
	static TeleportStart lastStart;
	static TeleportLocation currentTeleportLoc;
	static List<TeleportLocation> Visited = new List<TeleportLocation>();
	static Transform sonTransform;
	bool moving;
	bool isActive;
    void Activate()
    {
        // The son must be 0.1 inside the trigger sphere, or nothing happens and OnTriggerStay
        // retries each physics step; this needs a SphereCollider on this object.
        if (Physics.CheckSphere(transform.position, ((SphereCollider)this.collider).radius - 0.1f, 1 << LayerMask.NameToLayer("Players")))
        {
			TeleportLocation.SetLocationsActive(true);
            if (OnEnter != null)
            {
                OnEnter(this);
            }
            PlatformerController.GetSon().IsStandingInTeleport = true;
            
            // The lock is static and is released only in Deactivate's non-nested branch.
            cameraLock = SingletonMonoBehaviour<CameraFovAnimator>.Instance.LockChanges();
            SingletonMonoBehaviour<CameraFovAnimator>.Instance.SetFovImmediate(TeleportFov);
            TriggerStartFX(true);

            Vector2 offset = Vector2.zero;
            // The camera offset keeps the default vertical part and zeroes the horizontal one.
            offset.y = CameraController.GetDefaultOffset().y;
            CameraController.UseCustomOffset(true, offset, CameraOffsetDamping);

            lastStart = this;
            isWithinArea = true;
            PlatformerController.GetSon().teleportSkill.NextLocation = Next;
            PlatformerController.GetSon().teleportSkill.CurrentStart = this;
            if (TeleportSkill.TeleportWithJump)
            {
                HUDManager.ShowTeleportVisuals(1);
            }
        }
    }

	private void TriggerStartFX(bool enable)
	{
		if (ParticleEmitters != null)
		{
			foreach (var p in ParticleEmitters) 
			{
				p.SetActive (enable);
			}
		}
	}

	private void OnTriggerEnter(Collider col)
    {
		// Starts that are also locations activate only when the son enters airborne; plain starts
		// activate on entry or, through OnTriggerStay, on any later step.
		if (enabled 
			&& !isWithinArea && isSon (col) && shouldEnableTeleport(col.GetComponent<PlatformerController>()))
        {
			Activate();
		}
	}

	private void OnTriggerStay (Collider col)
    {
		if ( !isWithinArea && isSon (col) && !GetComponent<TeleportLocation>())
        {
			Activate();
		}
	}

	private void OnTriggerExit (Collider col)
    {
		if (isSon (col) && !GetComponent<TeleportLocation>())
        {
			Deactivate();
		}
	}

	void Deactivate()
    {
		// Subtracting Vector3.down puts the origin one unit above the son, and the one-unit upward
		// ray looks for another plain start there.
		Ray ray = new Ray(PlatformerController.GetSon().myTransform.position - Vector3.down
		                  , Vector3.up);
        var rh = Physics.RaycastAll(ray, 1f);
        bool isInNestedTeleport = false;
        foreach (var hit in rh)
        {
            if (hit.collider.GetComponent<TeleportStart>() && !hit.collider.GetComponent<TeleportLocation>())
            {
                isInNestedTeleport = true;
            }
        }
        // Leaving always returns the son to normal form and ends the visited run; inside a nested
        // start, the camera lock, location visibility and lastStart are left to that start.
        isWithinArea = false;
        var pc = PlatformerController.GetSon();
		pc.teleportSkill.SwitchToNormalForm (true);
        pc.teleportSkill.FallingFromTeleport = true;
        pc.SetState(PlatformerController.State.Basic);
        Visited.Clear();

		currentTeleportLoc = null;
        if (!isInNestedTeleport)
        {
            lastStart = null;
            TeleportLocation.SetLocationsActive(false);
            if (OnExit != null)
            {
                OnExit(this);
            }
            pc.IsStandingInTeleport = false;
            TriggerStartFX(false);

            SingletonMonoBehaviour<CameraFovAnimator>.Instance.UnlockChanges(cameraLock);

            CameraController.UseDefaultOffset(true, CameraOffsetDamping);
        }
        HUDManager.HideJumpVisuals(1);
	}

	private bool isSon(Collider col)
    {
		if (!(col is CharacterController))
        {
			return false;
		}
		PlatformerController pc = col.GetComponent<PlatformerController>();
		// Accepts the son when it is controlled or its main orb is being dragged, and never while
		// floating, so flights do not trip the triggers.
		return pc && pc.IsSon() && (pc.IsControlled() || pc.revealSkill.GetMainOrb().IsDragging()) && !pc.moveSkill.IsFloating;
	}

    static CameraLock cameraLock;

    private bool shouldEnableTeleport(PlatformerController pc)
    {
        // Plain starts always qualify; a start carrying a TeleportLocation qualifies only while
        // the son is off the ground.
        return GetComponent<TeleportLocation>() == null || !pc.IsGrounded();
    }

    void OnDrawGizmosSelected()
    {
        if (Next != null)
        {
            Gizmos.color = Color.red;
            DrawArrow(transform.position, Next.transform.position, 1);
        }
    }

    void DrawArrow(Vector3 p0, Vector3 p1, float size)
    {
        Vector2 dir = ((Vector2)(p0 - p1)).normalized * size;
        Vector2 left = new Vector2(p1.x + (dir.x*Mathf.Cos(30 * Mathf.Deg2Rad) + dir.y * -Mathf.Sin(30 * Mathf.Deg2Rad))
                                    , p1.y + (dir.x * Mathf.Sin(30 * Mathf.Deg2Rad) + dir.y * Mathf.Cos(30 * Mathf.Deg2Rad)));
        Vector2 right = new Vector2(p1.x + (dir.x * Mathf.Cos(-30 * Mathf.Deg2Rad) + dir.y * -Mathf.Sin(-30 * Mathf.Deg2Rad))
                                    , p1.y + (dir.x * Mathf.Sin(-30 * Mathf.Deg2Rad) + dir.y * Mathf.Cos(-30 * Mathf.Deg2Rad)));

        Gizmos.DrawLine(p0, p1);
        Gizmos.DrawLine(p1, left);
        Gizmos.DrawLine(p1, right);
    }
	#endregion
}
