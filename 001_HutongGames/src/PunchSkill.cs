/*
 * Lets the currently controlled character punch the nearest damageable object in front of it.
 * CustomUpdate is called from outside. It asks GetCloserDestroyable for a target inside an overlap
 * sphere, filtered by CorrectPosition on facing and height. A normal punch sends "ApplyDamage"
 * with a PunchData. Targets flagged onlySuperPunch need a charged power punch, which ends in the
 * WaitForPowerPunch coroutine that propels the object. ReadConfig must run before CustomUpdate,
 * because it assigns pController. Commit and rollback callbacks registered with LevelManager save
 * and restore the power-up flag.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class PunchSkill : MonoBehaviour
{

    #region Attributes

	public float			damage = 10;						/* Degats van generes par la skill */
	public float			timeBetweenPunch = 0.1f;			/* Temps entre les differents punch */
	public float			punchMinHeight = 0.6f;				/* Hauteur a laquelle il est possible de punch l'element (min) */
	public float			punchMaxHeight = 0.8f;				/* Hauteur a laquelle il est possible de punch l'element (max) */
	public float			punchSphereRadius = 0.94f;			/* Distance a laquelle on puis punch les elements */	
	public Transform		sparkParticle;						/* Particules a afficher lors d'un punch d'un element normal */
	public float			propelForwardTime = 1f;				/* Temps apres lequel l'element punch avance */
	public Transform		powerPunchParticles;				/* Particules a afficher lors du pouvoir de pouvoir de punch */ 
	public AudioClip		punchSound;							/* Son a jouer lors du punch d'un element normal */
	public Transform		mPowerUpParticleEmitter;
	public float			mPropelForwardWaitTime = 0.054f;

	public float			minSuperPunchTime = 0.75f;
	public SoundSamples 	PowerUpSound;
	public SoundSamples 	PowerPunchSound;
	/// <summary>
	/// Time.time of the last normal punch. It is set in Awake, so the first punch also waits
	/// timeBetweenPunch.
	/// </summary>
	private float 			time;
	
	/// <summary>
	/// Snapshot of powerUpObtained taken on commit and restored on rollback.
	/// </summary>
	private bool            mvPowerUpCommitted = false;
    /// <summary>
    /// Value that Reset restores damage to; only ReadConfig assigns it.
    /// </summary>
    private float           startDamage;
	/// <summary>
	/// When false, GetCloserDestroyable skips colliders tagged "Pushable". The value also travels
	/// as PunchData.powered.
	/// </summary>
	private bool			powerUpObtained = true;
	private Transform		instantiated;
	/// <summary>
	/// Current target, refreshed by CustomUpdate; WaitForPowerPunch propels it and then clears it.
	/// </summary>
	private GameObject		propeledObject;
	private PlatformerController pController;
	private PlatformerPlayerAnimation ppAnimation;
	private CharacterController cController;

	/// <summary>
	/// Last normal-punch target, recorded only when sparkParticle is set; ShowPunchParticles reads
	/// it.
	/// </summary>
	private GameObject 		mvLastPunched;
	/// <summary>
	/// True while WaitForPowerPunch runs; blocks a second power punch and makes isPunching return
	/// true.
	/// </summary>
	private bool			mvPowerPunchCoroutineOn = false;

	/// <summary>
	/// Height of the overlap sphere centre above the transform; ReadConfig sets it to half the
	/// character height.
	/// </summary>
	private float			halfHeight = 0.5f;
	public float			PowerPunchWaitTime = 1f;

	/// <summary>
	/// 0 means no charge yet, a positive value is the charge start time, and -1 means released; a
	/// new charge may start whenever it is 0 or less.
	/// </summary>
	private float			powerPunchStart = 0;
	/// <summary>
	/// Slot 0 holds the target's Destroyable and slot 1 its DestroyableJoints. GetCloserDestroyable
	/// fills them only when it picks a target, and IsSuperPunch reads them.
	/// </summary>
	private MonoBehaviour[] 	destroyableRefs = new MonoBehaviour[2];
    private float lastPunchTime = 0;

    #endregion

    public class PunchData
    {
        public bool powered;
        public float damage = 1f;

        public PunchData(float d, bool p)
        {
            damage = d;
            powered = p;
        }

    }

    
    /// <summary>
    /// The component starts disabled, but coroutines keep running on a disabled MonoBehaviour, so
    /// the callback registration still completes.
    /// </summary>
    void Awake()
    {
        time = Time.time;
		ppAnimation = GetComponent<PlatformerPlayerAnimation>();
		cController = GetComponent<CharacterController>();
        StartCoroutine("CallbacksRegister");
        enabled = false;
    }

    /// <summary>
    /// Polls once per frame until LevelManager exists, then registers the commit and rollback
    /// callbacks.
    /// </summary>
    IEnumerator CallbacksRegister()
    {
        while (LevelManager.GetInstance() == null)
        {
            yield return null;
        }
        LevelManager.GetInstance().RegisterCallBack(CommitCallback, RollbackCallback);
    }

    public static bool Enabled = true;

    /* Corrige la position pour qu'elle soit sur la boite sur laquelle on va punch */
    bool	CorrectPosition(Collider c)
    {
		// Possibility to punch when player is faced with box
		bool	rightDirection = transform.rotation.eulerAngles.y > 80 && transform.rotation.eulerAngles.y <100;
		// Rejects targets behind the player. For example, a player at x=5 facing right with a box
		// at x=4 gives deltaX=1>0, so the result is false.
		float deltaX = transform.position.x - c.transform.position.x;
		if (deltaX > 0 && rightDirection || deltaX < 0 && !rightDirection)
			return false;

		// Possibility for punch to take box height on account
		BoxCollider bc = c.gameObject.GetComponent<BoxCollider>();
			// Only BoxColliders can pass. The box must overlap the band [y+punchMinHeight,
			// y+punchMaxHeight]. With 0.6 and 0.8 scaled by height 1.88 the band is [1.128,
			// 1.504], so a box spanning 0 to 1.2 above the player's y passes.
			if(bc != null)
			{
				float	maxValueBox;
				float	minValueBox;

				maxValueBox = bc.bounds.max.y;
				minValueBox = bc.bounds.min.y;
					if(maxValueBox >= this.transform.position.y + this.punchMinHeight)
					{
						if(minValueBox <= this.transform.position.y + this.punchMaxHeight)
						return true;
					}
			}
		return false;
    }

    public void	CustomUpdate()
    {
        // Once the state becomes PowerPunch, as set below, every call returns here until the
        // controller's state is Basic again.
        if(!pController.canControl || pController.GetState() != PlatformerController.State.Basic)
            return;
		
		if(PlatformerController.GetControlled() != pController)
			return;
		
		GameObject closerDestroyable = GetCloserDestroyable(destroyableRefs);

        // The second argument is true when a punch landed within the last second.
        if(closerDestroyable == null || pController.moveSkill.IsSwitchingDirection)
            HUDManager.HidePunchVisuals(1.0f, Time.time - lastPunchTime < 1f);

        // Punch visuals are shown only on the change from no target to a target.
        if (closerDestroyable != propeledObject)
        {
            if (propeledObject == null)
                HUDManager.ShowPunchVisuals(1.0f);
            propeledObject = closerDestroyable;
        }
        // A normal punch fires on the HUD button or ACTION, unless the stored refs mark the target
        // as super-punch-only.
        if ((HUDManager.PunchButtonPressed || InputManager.GetInstance().GetButtonDown(InputManager.Button.ACTION)) && !IsSuperPunch(destroyableRefs))
        {
            lastPunchTime = Time.time;
            NormalPunch();
        }

        // A power punch runs in three stages. A HUD press while idle, on a super-punch target,
        // starts the charge. Once more than PowerPunchWaitTime has passed, the coroutine starts.
        // For example, with a wait of 1 and a charge at t=10, it fires on the first call after
        // t=11.
        if (powerUpObtained)
        {

            /*Punch*/
            if ((HUDManager.PunchButtonPressed) && IsSuperPunch(destroyableRefs) && powerPunchStart <= 0 && !mvPowerPunchCoroutineOn && pController.animationManager.CurrentStateName.ToString().ToLower().Contains("idle"))
            {
                lastPunchTime = Time.time;
                powerPunchStart = Time.time;
                AudioManager.PlaySound(PowerUpSound, "PowerPunch", 0, 0, 0, true, false);
                if (propeledObject)
                {
                    pController.animationManager.PushEvent(CharacterAnimationManager.AnimEvent.PowerPunchStart);
                    PlatformerController.SetSwitchingBlock(true, false);
                    this.pController.SetState(PlatformerController.State.PowerPunch);
                }

            }
            else if(powerPunchStart > 0 && Time.time - powerPunchStart > PowerPunchWaitTime)
            {
                // Setting -1 keeps this elapsed-time branch from firing again and allows a later
                // charge.
                powerPunchStart = -1;
                Debug.Log("Power punch up");
                if (mvPowerPunchCoroutineOn)
                    return;
                
                // If the target vanished during the charge, the punch is cancelled and switching
                // is unblocked.
                if (!propeledObject)
                {
                    PlatformerController.SetSwitchingBlock(false, false);
                    propeledObject = null;
                    pController.animationManager.PushEvent(CharacterAnimationManager.AnimEvent.PowerPunchCancel);
                    return;
                }
                this.pController.SetState(PlatformerController.State.PowerPunch);
                // The object is propelled left when the controller's x direction is negative.
                StartCoroutine(WaitForPowerPunch(this.pController.GetDirection().x < 0));
            }
            else if (InputManager.GetInstance().GetButton(InputManager.Button.POWER_PUNCH) && cController.isGrounded)
            {
                // Holding POWER_PUNCH on the ground enters PowerPunch state even without a target.
                this.pController.SetState(PlatformerController.State.PowerPunch);
            }
        }
    }

    public void playSuperPunchSound()
    {
        pController.SfxSources.SkillSource.Play(pController.CurrentTheme.SuperPunchSounds);
    }

	/* Coroutine of SuperPunch : Punch -> waitForSeconds (End of attack animation) -> Propel the box forward*/
	IEnumerator	WaitForPowerPunch(bool propelLeft)
	{
        mvPowerPunchCoroutineOn = true;
		// The wait lets the hit animation reach impact before the object moves.
		pController.animationManager.PushEvent(CharacterAnimationManager.AnimEvent.PowerPunchHit);
		yield return new WaitForSeconds(mPropelForwardWaitTime);

		// The target may have been destroyed during the wait; Unity's null check catches that.
		if (!propeledObject)
		{
			PlatformerController.SetSwitchingBlock(false, false);
			mvPowerPunchCoroutineOn = false;
			yield break;
		}

		AudioManager.PlaySoundAt(PowerPunchSound.GetNext(), 1, audio, "PowerPunch", transform);

		if (powerPunchParticles)
			ShowPowerUpParticles(propeledObject);
		PropelForward(propelLeft);
		// The fixed 0.5 s wait happens only when the power-punch animation is longer than 0.35 s.
		float timeToWait = ppAnimation.GetPowerPunchLength() - 0.35f;
		if (timeToWait > 0)
			yield return new WaitForSeconds(0.5f);

		if (!propeledObject)
		{
			PlatformerController.SetSwitchingBlock(false, false);
			mvPowerPunchCoroutineOn = false;
			yield break;
		}
		Destroyable d = propeledObject.GetComponent<Destroyable> ();

		// Turns off the power-up emitter after 2 seconds.
		StartCoroutine("StopEmit", 2f);
        // For flagged targets, input is disabled while the camera follows the object for
        // secondsToFollow; after that, input and the camera return to the character.
        if (d != null && d.cameraShouldFollowOnSuperPunch)
        {
            InputManager.GetInstance().SetStatus(false);
            CameraController.GetInstance().ChangeCameraScrolling(CameraController.ScrollingType.TransformType, CameraController.TargetMode.Target, d.transform, true);
            yield return new WaitForSeconds(d.secondsToFollow);
            InputManager.GetInstance().SetStatus(true);
            CameraController.GetInstance().SwitchToCharacter(pController);
        }
        // Every path that gets this far ends with the power-up restored and switching unblocked.
        InputManager.GetInstance().Reset();
        PlatformerController.SetSwitchingBlock(false, false);
		propeledObject = null;
        mvPowerPunchCoroutineOn = false;
        powerUpObtained = true;
    }

    public bool CanPunch()
    {
        // Uses the target cached by the last CustomUpdate rather than running a new query.
        return (propeledObject != null) && !pController.moveSkill.IsSwitchingDirection;
    }
	public bool CanSuperPunch()
	{
		// Runs a fresh query into a local array, so destroyableRefs stays untouched.
		MonoBehaviour[] refs = new MonoBehaviour[2];
		GameObject closeDestroyable = GetCloserDestroyable(refs);
		return closeDestroyable && IsSuperPunch(refs);
	}

    /* Fonction appelee en debut de fonction update si on veut faire un punch normal 
     * (difference entre normal punch et super punch) */
    public void	NormalPunch()
    {
        if (pController.IsRolling())
            return;
		GameObject	closerDestroyable = GetCloserDestroyable(false);
		// Rate limit: with timeBetweenPunch 0.1 and the last punch at 5.00, a press at 5.05 is
		// ignored and a press at 5.10 lands.
		if (closerDestroyable != null && Time.time - time >= timeBetweenPunch)
		{
			Destroyable		destro = closerDestroyable.GetComponent<Destroyable>();
			// A Destroyable flagged onlySuperPunch absorbs the press without effect.
			if (destro != null && destro.onlySuperPunch)
				return;
			if (sparkParticle != null)
				mvLastPunched = closerDestroyable;
			pController.SfxSources.SkillSource.Play(pController.CurrentTheme.PunchSounds);

			PunchData data = new PunchData (damage, this.powerUpObtained);
			pController.animationManager.PushEvent (CharacterAnimationManager.AnimEvent.Punch);
			// Damage is applied first, so the life check below sees the result of this hit.
			closerDestroyable.SendMessage ("ApplyDamage", data);
			// If this hit killed the target while the follow skill was blocked, the follow skill
			// is unblocked.
			if (closerDestroyable.GetComponent<Destroyable> () != null
				&& closerDestroyable.GetComponent<Destroyable> ().life <= 0
				// destroyable is dead, and player is followed by an element
				&& pController.followSkill.BlockStatus ())
				pController.followSkill.UnBlock ();

			time = Time.time;
		}
    }

	public bool isPunching()
	{
		// Returns true once timeBetweenPunch has passed since the last normal punch, or while a
		// power punch runs.
		return (Time.time - time >= timeBetweenPunch || mvPowerPunchCoroutineOn);
	}

    private void	PropelForward(bool propelLeft)
    {
        if(propeledObject == null)
            return;
		Destroyable d = propeledObject.GetComponent<Destroyable>();
		if (d)
		{
			d.PropelForward(propelLeft);
		}
    }

	private IEnumerator PowerPunch(GameObject destroyable, PunchData punchData)
	{
		pController.animationManager.PushEvent(CharacterAnimationManager.AnimEvent.PowerPunchStart);
		destroyable.SendMessage ("ApplyDamage", punchData);
		yield return null;
	}
	
	/// <summary>
	/// Without an emitter it ends at once, without waiting.
	/// </summary>
	IEnumerator	StopEmit(float waitTime)
	{
		if (mPowerUpParticleEmitter) {
			yield return new WaitForSeconds(waitTime);
			mPowerUpParticleEmitter.particleEmitter.emit = false;
		}
	}

    /* Recupere le plus proche destroyable suceptible d'etre punch (a l'interieur du rayon) */
    public GameObject	GetCloserDestroyable(MonoBehaviour[] refs)
    {
		// The sphere is centred at mid-body, halfHeight above the transform.
		Vector3 center = transform.position;
		center.y += halfHeight;

        Collider[] cols = Physics.OverlapSphere(center, punchSphereRadius);
        // Distance is measured on x only. A strict < keeps the first of two equally close
        // candidates.
        float closerDist = 100;
        GameObject closerObject = null;

		        foreach (Collider collider in cols)
				{
						if (Mathf.Abs (collider.transform.position.x - transform.position.x) < closerDist)
						{
								// Pushable objects become targets only while the power-up is held.
								if ((collider.tag != "Pushable" || this.powerUpObtained))
								{
										Destroyable destroyable = collider.GetComponent<Destroyable> ();
										DestroyableJoints destroyableJoints = collider.GetComponent<DestroyableJoints> ();
										// A candidate needs a living Destroyable or a
										// DestroyableJoints that has not executed.
										if ((destroyable != null && destroyable.life > 0) || (destroyableJoints != null && !destroyableJoints.WasExecuted()))
										{
												// Le collider est plus proche que les precedents
												if (CorrectPosition (collider))
												{
														closerDist = Mathf.Abs (collider.transform.position.x - transform.position.x);
														closerObject = collider.gameObject;
														// refs is overwritten only by an accepted candidate;
														// when nothing qualifies, it keeps its previous
														// contents.
														if (refs != null)
														{
																refs [0] = destroyable;
																refs [1] = destroyableJoints;
														}
												}
										}
								}
						}
				}
        return closerObject;
    }

	public GameObject	GetCloserDestroyable(bool superPunch)
	{
		MonoBehaviour[] refs = new MonoBehaviour[2];
		GameObject		closerObject = GetCloserDestroyable(refs);
		if (!closerObject)
			return null;
		// With superPunch true, only a super-punch-only target is returned; with false, any target
		// is returned.
		if ((superPunch && IsSuperPunch(refs)) || !superPunch)
			return closerObject;
		return null;
	}

	public bool IsSuperPunch(MonoBehaviour[] refs)
	{
		// Either component's flag is enough; a missing component fails Unity's boolean test.
		return (refs [0] && (refs [0] as Destroyable).onlySuperPunch)
			|| (refs [1] && (refs [1] as DestroyableJoints).onlySuperPunch);
	}

	public void		ShowPunchParticles()
	{
		if (sparkParticle == null)
			return;
	
		Vector3 position = transform.position;
		Quaternion rotation = new Quaternion(0,0,0,0);
		// Sparks appear at the box face toward the player: the max-x face when the player faces
		// left, the min-x face when facing right.
		if (mvLastPunched.GetComponent<BoxCollider>()) {
			BoxCollider bc = mvLastPunched.GetComponent<BoxCollider> ();
			if (transform.rotation.eulerAngles.y <= 80 || transform.rotation.eulerAngles.y >= 100) {
				position.x = bc.bounds.max.x;
				rotation.y = -0.7f;
			} else {
				position.x = bc.bounds.min.x;
			}
		} else {
			if (transform.rotation.eulerAngles.y <= 80 || transform.rotation.eulerAngles.y >= 100) {
				position.x -= 0.62f;
				rotation.y = -0.7f;
			} else {
				position.x += 0.62f;
			}
		}
		// Raised by 1.2 units and shifted by 1 unit in -z.
		position.y += 1.2f;
		position.z -= 1;
		Instantiate (sparkParticle, position, rotation);
	}

	private	void		ShowPowerUpParticles(GameObject propelled)
	{
		Vector3 position = transform.position;
		Quaternion rotation = new Quaternion(0,0,0,0);
		if (propelled != null && propelled.GetComponent<BoxCollider>()) {
			BoxCollider bc = propelled.GetComponent<BoxCollider> ();
			// Facing comes from GetLookingDirection, where 1 means +x, rather than from the yaw
			// used for normal sparks.
			if (pController.GetLookingDirection () == 1) {
				position.x = bc.bounds.min.x;

			} else {
				position.x = bc.bounds.max.x;
				rotation.y = -0.7f;
			}
		} else {
			if (pController.GetLookingDirection () == 1) {
				position.x += 0.62f;
				
			} else {
				position.x -= 0.62f;
				rotation.y = -0.7f;
			}
		}
		position.y += 1.2f;
		position.z-=3;
		Instantiate (powerPunchParticles, position, rotation);
	}

    public void PowerUp(Vector2 setup)
    {
        // The setup argument is ignored.
        SetPowerUp(true); 
    }

    public void SetPowerUp(bool hasPowerUp)
    {
        powerUpObtained = hasPowerUp;
		// Keeps the emitter in step with the flag.
		if (mPowerUpParticleEmitter != null)
			mPowerUpParticleEmitter.particleEmitter.emit = hasPowerUp;
    }

    private void	ShowPowerUpIndication()
    {
    }

	public void	Reset()
	{
        mvPowerPunchCoroutineOn = false;
		propeledObject = null;
		// Restores damage to the configured value; startDamage keeps its field default of 0 if
		// ReadConfig never ran.
		damage = startDamage;
		if (instantiated != null)
			Destroy(instantiated.gameObject);
	}

	public void	ReadConfig(PlatformerController c, ConfigReader cr)
	{
		pController = c;
		// A null reader returns before the ConfigurationManager values are read and before the
		// heights are scaled.
		if (cr == null)
			return;
		if (cr.IsPresent("damage"))
			startDamage = damage = cr.GetFloatValue("damage");
		if (cr.IsPresent("timeBetweenPunch"))
			timeBetweenPunch = cr.GetFloatValue("timeBetweenPunch");
		if (cr.IsPresent("punchMinHeight"))
			punchMinHeight = cr.GetFloatValue("punchMinHeight");
		if (cr.IsPresent("punchMaxHeight"))
			punchMaxHeight = cr.GetFloatValue("punchMaxHeight");
		float height = 1.88f;
		if (cr.IsPresent("height"))
			height = cr.GetFloatValue("height");

		ConfigurationManager configManager = ConfigurationManager.GetInstance();
		ConfigurationManager.ConfigurationName configName = ConfigurationManager.ConfigurationName.FatherElement;
		// The ConfigurationManager values override the reader's values, except for damage itself,
		// which keeps the reader's value until Reset.
		startDamage = (float)configManager.GetAttribute(configName, "Punch skill", "Damage");
		timeBetweenPunch = (float)configManager.GetAttribute(configName, "Punch skill", "Time between punch");
		punchMinHeight = (float)configManager.GetAttribute(configName, "Punch skill", "Punch min height");
		punchMaxHeight = (float)configManager.GetAttribute(configName, "Punch skill", "Punch max height");
		propelForwardTime = (float)configManager.GetAttribute(configName, "Punch skill", "Propel forward time");


		// With height 1.88, halfHeight is 0.94 and a minimum height of 0.6 becomes 1.128.
		halfHeight = height * 0.5f;

		punchMinHeight *= height;
		punchMaxHeight *= height;
	}


    public void CommitCallback()
    {
        mvPowerUpCommitted = powerUpObtained;
    }

    public void RollbackCallback()
    {
		// Clears the flag only; a coroutine that is already running continues.
		mvPowerPunchCoroutineOn = false;
        this.SetPowerUp(mvPowerUpCommitted);
    }

}
