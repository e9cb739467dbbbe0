/*
 * Makes orbs that light up when a character carrying a PixelRevealSkill is within ActivationRange,
 * that the son can drag with the mouse, and that drift back home afterwards. Trigger callbacks,
 * character switches and RunBack call Activate and Deactivate. These share the static ActiveOrbs
 * count and use each orb's glow object as its counted marker, so the global GlowEffect turns off
 * when the last orb goes dark. A mouse press starts a drag that LateUpdate follows. Release starts
 * the RunBack coroutine, and ReleaseOrb restores input, follow settings and camera. While active,
 * each orb competes in Update for the son's closest-orb slot.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class PixelRevealOrb : MonoBehaviour
{
	#region Inspector fields

    public GameObject PixelRevealEffectPrefab;
	/// <summary>
	/// Radius of the trigger sphere added in Start; a character with the reveal skill inside it
	/// activates the orb.
	/// </summary>
	public float ActivationRange = 2f;
	/// <summary>
	/// World-space distance from the orb's centre within which a mouse press, projected to the
	/// orb's depth, starts a drag.
	/// </summary>
	public float MouseInterceptRange = 0.2f;
	public float FlySpeed = 2f;
	public bool CharacterShouldFollow = false;
	/// <summary>
	/// Seconds a released orb stays put before RunBack moves it home; TimeStuckWhenSwitching takes
	/// its place when the drag ends through a character switch.
	/// </summary>
	public float TimeBeforeRunback = 2f;
    public float TimeStuckWhenSwitching = 8f;
	public float RunbackSpeed = 4f;
    public float IdleMovementRadius = 1f;
    public GameObject InactiveParticleEmitter;
    public GameObject PixelRevealGlow;

    public RevealCharacterFollow FatherFollow;
    public RevealCharacterFollow SonFollow;
    public RevealCameraZoom CameraZoom;

    public AudioClip ActiveSound;
    #endregion

    #region Fields

    private GameObject pixelRevealEffect;
	private PlatformerController platController;

	/// <summary>
	/// Home position captured in Start; RunBack returns here and idle wandering is pulled back
	/// toward it.
	/// </summary>
	private Vector3 originalPos;
	private bool dragging = false;
	private bool isActive = false;
    /// <summary>
    /// Set by Deactivate even while dragging, so a RunBack that finishes later still deactivates
    /// the orb.
    /// </summary>
    private bool didLeavePlayerArea = false;
    private bool inRunback = false;
    /// <summary>
    /// True from drag start until RunBack reaches home; while it or inRunback is set, Deactivate
    /// keeps isActive, so the orb can still be grabbed again.
    /// </summary>
    private bool fxActive = false;
    /// <summary>
    /// Tracks whether a skilled character is inside the trigger, so character switches and RunBack
    /// can activate or deactivate without a new trigger event.
    /// </summary>
    private bool isFenlerixInArea = false;

    private float stuckTime;

    private Vector3 idleMovement;

    #endregion

    #region Properties
    /// <summary>
    /// Set only for the duration of a drag on an orb with CharacterShouldFollow, and null
    /// otherwise.
    /// </summary>
    public static PlatformerController CharactersFollowing { get; private set; }
    public static PixelRevealOrb OrbFollowed { get; private set; }
    #endregion

	#region Methods

    /// <summary>
    /// Number of orbs whose glow is on; Activate increments only when the glow was off, so an orb
    /// is counted once.
    /// </summary>
    public static int ActiveOrbs { get; set; }
    /// <summary>
    /// Start adds each orb here and nothing removes them, so destroyed orbs stay listed; Activate
    /// and Deactivate guard against those.
    /// </summary>
    private static List<PixelRevealOrb> allOrbs = new List<PixelRevealOrb>();

	private void Start () 
    {
		 // The trigger sphere drives OnTriggerStay and OnTriggerExit.
		 var sphere = gameObject.AddComponent<SphereCollider> ();
		sphere.isTrigger = true;
        sphere.radius = ActivationRange;

        originalPos = transform.position;

		platController = PlatformerController.GetSon ();

		spawnPixelRevealObj ();
		PixelRevealGlow.SetActive(false);

        SwitchSensitiveManager.OnCharacterSwitch += OnControlSwitch;

        // The loop starts at volume 0 so Activate can play it silently; OnMouseDown fades it up
        // and ReleaseOrb fades it down.
        gameObject.AddComponent<AudioSource>();
        audio.clip = ActiveSound;
        audio.loop = true;
        audio.volume = 0;

        // Caches each character's current FarSpeed so reset can restore it after a drag.
        SonFollow.init(PlatformerController.GetSon().followSkill);
        FatherFollow.init(PlatformerController.GetFather().followSkill);

        particleSystem.Stop(false);

        allOrbs.Add(this);
	}

    /// <summary>
    /// Deactivate leaves dragged orbs and orbs still returning partly active, so this does not
    /// fully shut every orb.
    /// </summary>
    public static void DeactivateAllOrbs()
    {
        foreach (var orb in allOrbs)
        {
            orb.Deactivate();
        }
    }

	private void spawnPixelRevealObj ()
    {
        // The reveal effect is a child of the orb so it travels with it while dragged; it stays
        // stopped until a drag begins.
        pixelRevealEffect = Instantiate(PixelRevealEffectPrefab, transform.position, Quaternion.identity) as GameObject;
        pixelRevealEffect.particleSystem.Stop(false);
		pixelRevealEffect.transform.parent = transform;
        pixelRevealEffect.transform.rotation = Quaternion.Euler(90, 0, 0);
	}

    private void OnMouseDown()
    {
        // Only the son can drag orbs.
        if (!PlatformerController.GetSon().IsControlled())
        {
            return;
        }

        // The z passed is the orb's depth from the camera, so the mouse point lands on the orb's
        // plane before the distance test.
        Vector3 pos = Camera.main.ScreenToWorldPoint(new Vector3(Input.mousePosition.x, Input.mousePosition.y, transform.position.z - Camera.main.transform.position.z));
        if (isActive && Vector3.Distance(pos, transform.position) < MouseInterceptRange)
        {
            dragging = true;
            // Player input is disabled while dragging; RunBack turns it back on a frame after
            // release.
            InputManager.GetInstance().SetStatus(false);
            stuckTime = TimeBeforeRunback;

            iTween.AudioTo(gameObject, 1, 1, 1);
            // Cancels a pending RunBack, so grabbing an orb during its wait or return leaves it
            // where it is.
            StopAllCoroutines();
            fxActive = true;
            pixelRevealEffect.particleSystem.Play(false);

            if (CharacterShouldFollow)
            {
                CharactersFollowing = platController;
                OrbFollowed = this;

                // The son is locked onto the orb as follow target and made uncontrollable;
                // ReleaseOrb undoes each of these steps.
                platController.LockFollowChanges();
                platController.followSkill.SetTarget(transform);
                platController.SetOrbFollow(true);
                platController.SetControllable(false, true);
                platController.followSkill.UnBlock();

                SonFollow.Set(PlatformerController.GetSon().followSkill);
                FatherFollow.Set(PlatformerController.GetFather().followSkill);
                CameraZoom.active();
            }
        }
    }

    private void OnDestroy()
    {
        SwitchSensitiveManager.OnCharacterSwitch -= OnControlSwitch;
    }

    /// <summary>
    /// When father is true, the orb goes dark unless it is returning home; otherwise it lights
    /// again if a skilled character is still in range.
    /// </summary>
    private void OnControlSwitch(bool father)
    {
        if (father)
        {
            if (isFenlerixInArea && !inRunback)
            {
                Deactivate();
            }
        }
        else
        {
            if (isFenlerixInArea)
            {
                Activate();
            }
        }
    }

	private void OnMouseUp()
    {
		if (isActive && dragging)
        {
            // RunBack is started before ReleaseOrb and uses the stuckTime set at drag start or by
            // a switch in LateUpdate.
            StartCoroutine(RunBack());
			ReleaseOrb();
		}
	}

	private void ReleaseOrb()
    {
		dragging = false;
		iTween.AudioTo(gameObject, 0, 1, 1);
		if (CharacterShouldFollow)
        {
			CharactersFollowing = null;
            OrbFollowed = null;

            SonFollow.reset(PlatformerController.GetSon().followSkill);
            FatherFollow.reset(PlatformerController.GetFather().followSkill);

            // The son's follow target goes back to the father's transform.
            platController.followSkill.SetTarget(PlatformerController.GetFather().myTransform);

            CameraZoom.deactive();

            platController.UnlockFollowChanges();
            platController.SetControllable(true, true);
       }
        GestureManager.GetCurrent().Reset();
	}

	private void OnTriggerStay (Collider col)
    {
		// The area flag is set whether or not activation happened, so a later switch to the son
		// can activate the orb.
		if (!isActive && hasSkill(col))
        {
            if (shouldActivate)
            {
                Activate();
            }
            isFenlerixInArea = true;
        }
	}

	private void OnTriggerExit (Collider col)
    {
        if (hasSkill(col))
		{
			// Leaving always clears the area flag, even mid-drag, where Deactivate only records
			// that the area was left.
			Deactivate();
            isFenlerixInArea = false;
        }
	}

	private void Activate()
    {
		// Unity's overloaded bool check makes !this true for destroyed orbs still held in allOrbs.
		if (!this || !particleSystem)
        {
			return;
		}
        didLeavePlayerArea = false;
        audio.Play();
        if (!isActive)
        {
            isActive = true;
        }
        // The glow doubles as the counted flag: repeated Activate calls while it is on leave
        // ActiveOrbs unchanged.
        if (!PixelRevealGlow.activeSelf)
        {
            ActiveOrbs++;
        }
        GlowEffect.Instance.enabled = true;
        particleSystem.Play(false);
        InactiveParticleEmitter.SetActive(false);
        PixelRevealGlow.SetActive(true);
	}

	private void Deactivate()
    {
		if (!this || !particleSystem)
        {
			return;
		}
        didLeavePlayerArea = true;
		if (isActive && !dragging)
        {
			particleSystem.Stop(false);
            PixelRevealGlow.SetActive(false);
            // Clamp stops the count going below zero: with ActiveOrbs 0, Clamp(-1, 0, 0) gives 0.
            ActiveOrbs = Mathf.Clamp(ActiveOrbs - 1, 0, ActiveOrbs);
            if (ActiveOrbs == 0)
            {
                GlowEffect.Instance.enabled = false;
                // Resetting to MaxValue lets the next active orb claim the slot in Update.
                PlatformerController.GetSon().revealSkill.ClosestOrbDistance = float.MaxValue;
            }
            // While the effect runs or the orb returns, it stays active and shows the inactive
            // emitter; RunBack calls Deactivate again once home.
            if (!fxActive && !inRunback)
            {
                isActive = false;
            }
            else
            {
                InactiveParticleEmitter.SetActive(true);
            }
        }
    }

    private IEnumerator RunBack()
    {
        // Input comes back one frame after release.
        yield return 0;
        InputManager.GetInstance().SetStatus(true);
        inRunback = true;
        yield return new WaitForSeconds(stuckTime);
        Vector3 startPos = transform.position;
        float maxDist = Vector3.Distance(startPos, originalPos);
        float t = 0;
        float dist;
        // Lerp with t at 1 or more lands on originalPos, so the loop ends; a start already within
        // 0.05 skips it.
        while ((dist = Vector3.Distance(transform.position, originalPos)) > 0.05f)
        {
            float v;
            // v is the distance to the nearer end divided by maxDist, so it rises from 0 to 0.5 at
            // the midpoint and falls back, and the 0.1 floor keeps the orb moving. With maxDist 4
            // and RunbackSpeed 4, t grows by 0.1 x deltaTime at the start and 0.6 x deltaTime at
            // the midpoint.
            if (maxDist - dist > dist)
            {
                v = dist / maxDist;
            }
            else
            {
                v = ((maxDist - dist) / maxDist);
            }
            t += Time.deltaTime * RunbackSpeed / maxDist * (v + 0.1f);
            transform.position = Vector3.Lerp(startPos, originalPos, t);
            yield return 0;
        }
        // The effect and flags reset here, and a deactivation left pending by leaving the area is
        // applied.
        if (dist < 0.3f)
        {
            pixelRevealEffect.particleSystem.Stop(false);
            fxActive = false;
            inRunback = false;
            if (didLeavePlayerArea)
            {
                Deactivate();
            }
        }
        transform.position = originalPos;

        // Lights the orb again when the son is back in control within range.
        if (isFenlerixInArea && PlatformerController.GetSon().IsControlled())
        {
            Activate();
        }
    }

    private bool hasSkill(Collider col)
    {
        // Ignores every collider during a teleport, so flights through the sphere do not toggle
        // the orb.
        return col is CharacterController && col.GetComponent<PixelRevealSkill>() && !TeleportStart.Teleporting;
    }

    private bool shouldActivate
    {
        get
        {
            // Checks the currently controlled character, not the one in the trigger.
            return PlatformerController.GetControlled().GetComponent<PixelRevealSkill>();
        }
    }

    private void LateUpdate()
    {
        if (dragging)
        {
            Vector2 pos = Input.mousePosition;
            // The mouse is clamped to the screen so the orb cannot be dragged out of view.
            pos.x = Mathf.Clamp(pos.x, 0.0f, Screen.width);
            pos.y = Mathf.Clamp(pos.y, 0.0f, Screen.height);
            Vector3 worldPos = Camera.main.ScreenToWorldPoint(new Vector3(pos.x, pos.y, transform.position.z - Camera.main.transform.position.z));

            // Moves a FlySpeed x deltaTime fraction of the remaining gap each frame, so the orb
            // trails the cursor.
            transform.position = Vector3.Lerp(transform.position, worldPos, Time.deltaTime * FlySpeed);

            // Switching mid-drag releases the orb with the longer TimeStuckWhenSwitching wait,
            // then hands control over.
            if (UniversalInput.key.down.Switch)
            {
                stuckTime = TimeStuckWhenSwitching;
                OnMouseUp();
                PlatformerController.SwitchCharactersControl();
            }
        }
        else if (!inRunback)
        {
            // Idle drift moves at half a unit per second along idleMovement, a unit vector nudged
            // each frame by a random direction.
            transform.position += (idleMovement * Time.deltaTime * 0.5f);

            var displace = Random.onUnitSphere;
            var dist = transform.position - originalPos;

            // Outside IdleMovementRadius, a nudge pointing outward is flipped inward, so the orb
            // wanders back toward originalPos.
            if (dist.magnitude > IdleMovementRadius && Vector3.Dot(dist, displace) > 0)
            {
                displace = -displace;
            }

            // Zeroing z keeps the drift in the XY plane.
            displace.z = 0;
            idleMovement += displace;
            idleMovement.Normalize();
        }
    }

    private void Update()
    {
        if (isActive)
        {
            var son = PlatformerController.GetSon();
            float d = Vector2.Distance(transform.position, son.myTransform.position);
            // The orb already holding the slot rewrites its distance every frame, even as it
            // grows; another orb takes over only when strictly closer. Distance uses XY only.
            if (d < son.revealSkill.ClosestOrbDistance || son.revealSkill.ClosestOrb == this)
            {
                son.revealSkill.ClosestOrbDistance = d;
                son.revealSkill.ClosestOrb = this;
            }
        }
    }

    #endregion

}

/// <summary>
/// Follow ranges and far speed applied to one character's follow skill during a drag; init saves
/// the original FarSpeed and reset puts it back.
/// </summary>
[System.Serializable]
public class RevealCharacterFollow
{
    public float farSpeed = 1.0f;
    public float MaxFollowRange = 7.0f;
    public float MinFollowRange = 4.0f;
    private float saveFarSpeed;

    /// <summary>
    /// A null follow skill leaves saveFarSpeed at 0, which reset would then apply.
    /// </summary>
    public void init(FollowSkill _FollowSkill)
    {
        if (_FollowSkill)
        {
            saveFarSpeed = _FollowSkill.FarSpeed;
        }
    }

    public void Set(FollowSkill _FollowSkill)
    {
        _FollowSkill.SetMinMaxDistances(MinFollowRange, MaxFollowRange);
        _FollowSkill.FarSpeed = farSpeed;
    }

    public void reset(FollowSkill _FollowSkill)
    {
        _FollowSkill.ResetMinMaxDistances();
        _FollowSkill.FarSpeed = saveFarSpeed;
    }

}

/// <summary>
/// Camera zoom for a drag: active locks the FOV animator and sets the zoom, and deactive unlocks it
/// with the lock taken in active.
/// </summary>
[System.Serializable]
public class RevealCameraZoom
{
    public float ZoomLevel;
    public float Damping;

    private CameraLock cLock;

    public void active()
    {
        // Zero or negative inspector values fall back to the animator's defaults.
        float endZoom = ZoomLevel > 0 ? ZoomLevel :
                                   SingletonMonoBehaviour<CameraFovAnimator>.Instance.DefaultFov;
        float damping = Damping > 0 ? Damping :
                                   SingletonMonoBehaviour<CameraFovAnimator>.Instance.DefaultDamping;

        cLock = SingletonMonoBehaviour<CameraFovAnimator>.Instance.LockChanges();
        SingletonMonoBehaviour<CameraFovAnimator>.Instance.SetFovAndDampingImmediate(endZoom, damping);
    }

    public void deactive()
    {
        SingletonMonoBehaviour<CameraFovAnimator>.Instance.UnlockChanges(cLock);
        // Keeps the current FOV and changes only damping, using Damping as set even when it is 0.
        SingletonMonoBehaviour<CameraFovAnimator>.Instance.SetFovAndDamping(SingletonMonoBehaviour<CameraFovAnimator>.Instance.GetFOV(), Damping);
    }
}
