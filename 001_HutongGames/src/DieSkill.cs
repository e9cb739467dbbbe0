/*
 * Runs a character's death and revival. Die marks the controller dead once per life, bumps a
 * persisted death count, hands the rest to DeathManager along with the other character, and may
 * flash lightning. CreateRagdoll spawns a replacement body posed from the live rig, and ResetJoint
 * rebuilds its joints when needed. EnteredCaltaLor shrinks the CharacterController and saves its
 * old size, which GetAlive or FastGetAlive later restore. AliveProcess plays the stand-up,
 * notifies queued revive listeners, then releases control. Start caches the controllers and spawn
 * point that every later method relies on.
 */
using System;
using System.Collections;

using UnityEngine;

public class DieSkill : MonoBehaviour 
{
	/// <summary>
	/// Ragdoll instance built by CreateRagdoll; DestroyRagdoll destroys it, so it must be called
	/// after a CreateRagdoll.
	/// </summary>
	private Transform dead;
	private GameObject hiddenPlatform;

	public Transform deadReplacement;
    public Transform pullableReplacement;
    public Transform particlesFromPullable;

    // Optional: a transform to copy relative joint transforms from...
	public Transform copyTransformsRoot;

	public AudioClip dieSound;
	
	public Thunderstorm LightningPrefab;

    public EvlalixParticleSystem flightDeathFx;

	// PARAMS!
    public float waitForParticles = 0.5f;
    public float maxVelocity = 14.0f;
    public float maxMass = 10.0f;
    public float particlesTimeFromPullable = 1.0f;
    public float waitFromPullable = 1.0f;

    public float m_AfterReviveWaitTime = 0.8f;

    public float deathReactionTime = 7.0f;
    public float deathReactionFadeDelay = 7.0f;
    public float deathNoReactionFadeDelay = 5.0f;

	private SpawnPoint spawnPoint;
	private CharacterController cController;
	private PlatformerController pController;

    /// <summary>
    /// NonSerialized: Unity neither saves nor shows this, so each instance starts false.
    /// </summary>
    [NonSerialized]
    public bool ragdollPullMode = false;
    
    // Lightning...
    public float ShakeTime = 5.5f;
    public float ShakeWidth = 5.0f;
    public float ShakeFrequency = 1.0f;
    public float ShakeDecay = 120.0f;
    public bool LightningFlashOnDeath = true;
    
    private float previousDepth = 0.0f;
    
    /// <summary>
    /// Transforms told "CharacterRevived" once the stand-up finishes; duplicates are kept and each
    /// entry gets its own message.
    /// </summary>
    private ArrayList m_ReviveListener = new ArrayList();
    
    /// <summary>
    /// While true, CanBePulled returns false even for a dead character.
    /// </summary>
    private bool isOnCaltaLor = false;

    /// <summary>
    /// Null until EnteredCaltaLor runs on a parented character; the restore steps in GetAlive and
    /// FastGetAlive are skipped while it is null.
    /// </summary>
    private CharacterControllerConfig m_CharacterControllerConfig;

    /// <summary>
    /// Set by ShowFlightDeathFx and cleared by the effect's completion callback; the coroutine
    /// polls it every frame.
    /// </summary>
    private bool isPlayingFlightDeathFx;

    /// <summary>
    /// Capsule size saved by EnteredCaltaLor before it shrinks the controller. GetAlive and
    /// FastGetAlive restore from it, and it is only taken there.
    /// </summary>
    public class CharacterControllerConfig
    {
        public CharacterControllerConfig(float height, float radius, Vector3 center)
        {
            m_Height = height;
            m_Radius = radius;
            m_Center = center;
        }

        public float m_Height;
        public float m_Radius;
        public Vector3 m_Center;
    }
	
	/// <summary>
	/// A missing component is only logged. The methods below dereference pController and
	/// cController without checks, so both must exist.
	/// </summary>
	private void Start()
	{
		this.cController = this.GetComponent<CharacterController>();
		this.pController = this.GetComponent<PlatformerController>();
		if(!this.pController)
			Debug.Log("[WARNING] PlatformerController is null on DieSkill");
		
		if(!this.cController)
			Debug.Log("[WARNING] CharacterController is null on DieSkill");
			
		if(this.pController)
			this.spawnPoint = this.pController.spawnPoint;
		
		if(!this.spawnPoint)
			Debug.Log("[WARNING] SpawnPoint is null on DieSkill");

        if (this.flightDeathFx != null)
            flightDeathFx.gameObject.SetActive(false);
	}
	
	/// <summary>
	/// noJoints is true while pushing, waiting for push input, or rolling, and it makes
	/// CopyTransformsRecurse rebuild the non-fixed joints. The pose source is copyTransformsRoot if
	/// set, otherwise the first child. During a direction switch no pose is copied: the ragdoll
	/// spawns at the pivot node with the yaw negated (yaw 90 becomes -90). The root body inherits
	/// the controller's velocity, so the fall keeps its momentum.
	/// </summary>
	public Transform CreateRagdoll()
	{
        bool noJoints = false;
        if (this.pController.pushSkill)
        {
            if (this.pController.pushSkill.currentMode == CharacterPushSkill.PushMode.Push ||
                this.pController.pushSkill.currentMode == CharacterPushSkill.PushMode.WaitForInput)
            {
                noJoints = true;
            }
        }
        if (this.pController.IsRolling())
        {
            noJoints = true;
        }
        if (!this.copyTransformsRoot)
        {
            if (!this.pController.moveSkill.IsSwitchingDirection)
            {
                this.dead = (Transform)Instantiate(this.deadReplacement, this.transform.GetChild(0).transform.position, this.transform.GetChild(0).transform.rotation);
                this.CopyTransformsRecurse(this.transform.GetChild(0).transform, this.dead, noJoints);
            }
            else
            {
                this.dead = (Transform)Instantiate(this.deadReplacement, this.pController.GetPivotNodePosition(), Quaternion.Euler(this.pController.myTransform.rotation.eulerAngles.x, -this.pController.myTransform.rotation.eulerAngles.y, this.pController.myTransform.rotation.eulerAngles.z));
            }
        }
        else
        {
            if (!this.pController.moveSkill.IsSwitchingDirection)
            {
                this.dead = (Transform)Instantiate(this.deadReplacement, this.copyTransformsRoot.position, this.copyTransformsRoot.rotation);
                this.CopyTransformsRecurse(this.copyTransformsRoot, this.dead, noJoints);
            }
            else
            {
                this.dead = (Transform)Instantiate(this.deadReplacement, this.pController.GetPivotNodePosition(), Quaternion.Euler(this.pController.myTransform.rotation.eulerAngles.x, -this.pController.myTransform.rotation.eulerAngles.y, this.pController.myTransform.rotation.eulerAngles.z));
            }
        }
        
        if (this.dead.rigidbody)
        {
            this.dead.rigidbody.velocity = this.cController.velocity;
        }
        
        return this.dead;
	}
	
	public void DestroyRagdoll()
	{
		Destroy(this.dead.gameObject);
	}

    /// <summary>
    /// Returns this character's own transform instead of a new object.
    /// </summary>
    public Transform CreatePullableRagdoll(Vector3 position)
    {
        return this.transform;
    }

    public void DestroyPullableRagdoll()
    {
    }
	
	/// <summary>
	/// Disables the collider, hides the character through the controller and freezes movement so
	/// the hidden body stays put.
	/// </summary>
	public void HideCharacter()
	{
		this.collider.enabled = false;

		this.pController.Hide();

		this.pController.moveSkill.FreezeCharacter();
	}

    /// <summary>
    /// Coroutine that ends at once if no effect is assigned. Otherwise it activates the effect,
    /// plays it and keeps yielding until OnFlightFxComplete clears the flag, then deactivates it.
    /// </summary>
    public IEnumerator ShowFlightDeathFx()
    {
        if (this.flightDeathFx == null)
            yield break;

        this.isPlayingFlightDeathFx = true;
        this.flightDeathFx.gameObject.SetActive(true);
        this.flightDeathFx.PlayWithCallback(OnFlightFxComplete);

        while (this.isPlayingFlightDeathFx)
            yield return null;

        this.flightDeathFx.gameObject.SetActive(false);
    }

    private void OnFlightFxComplete()
    {
        this.isPlayingFlightDeathFx = false;
    }
	
	/// <summary>
	/// Makes the collider solid, restores previousDepth and re-enables the first renderer found in
	/// the children. With respawn true it also moves to the spawn point, which Start must have
	/// found.
	/// </summary>
	public void ShowCharacter(bool respawn)
	{
		this.collider.isTrigger = false;
        this.pController.SetCharacterDepth(this.previousDepth);
        if (GetComponentInChildren<Renderer>())
        {
		    GetComponentInChildren<Renderer>().enabled = true;
        }
		Destroy(this.hiddenPlatform);
		
		if(respawn)
			this.transform.position = this.spawnPoint.GetSpawnPointPosition();
	}
	
	public void MoveToSpawnPoint()
	{
		this.transform.position = this.spawnPoint.GetSpawnPointPosition();
	}
	
	/// <summary>
	/// Copies world position and rotation from src to dst, then recurses into every dst child that
	/// has a src child of the same name. Unmatched children keep the prefab's pose. Non-kinematic
	/// bodies take the controller's velocity.
	/// </summary>
	public void CopyTransformsRecurse(Transform src, Transform dst, bool noJoints)
	{
		dst.position = src.position;
		dst.rotation = src.rotation;
		Joint ctrJoints = dst.GetComponent<Joint>();
		if(ctrJoints && noJoints)
			this.ResetJoint(ctrJoints);
		
		if(dst.rigidbody && !dst.rigidbody.isKinematic)
		{
			dst.rigidbody.velocity = this.cController.velocity;
		}
		
		foreach (Transform child in dst)
		{
			// Find matches a direct child by name, so the two hierarchies must use the same names
			// level by level.
			Transform curChild = src.Find(child.name);

			if(curChild)
				this.CopyTransformsRecurse(curChild, child, noJoints);
		}
	}
	
	/// <summary>
	/// Every joint except FixedJoint is destroyed and replaced with a fresh one of the same type.
	/// Destroy only takes effect at the end of the frame, so the old joint's settings can still be
	/// read and copied below. Settings not copied take the new component's defaults.
	/// </summary>
	private void ResetJoint(Joint j)
	{
		if(!(j is FixedJoint))
			Destroy(j);
		
		if(j is CharacterJoint)
		{
			CharacterJoint oldJoint = j as CharacterJoint;
			CharacterJoint newJoint = j.gameObject.AddComponent<CharacterJoint>();
			
			// Anchor configuration...
			newJoint.anchor = oldJoint.anchor;
			newJoint.axis = oldJoint.axis;
			newJoint.breakForce = oldJoint.breakForce;
			newJoint.breakTorque = oldJoint.breakTorque;
			newJoint.connectedBody = oldJoint.connectedBody;

			// Joint rotation...
			newJoint.highTwistLimit = oldJoint.highTwistLimit;
			newJoint.lowTwistLimit = oldJoint.lowTwistLimit;
			newJoint.rotationDrive = oldJoint.rotationDrive;
			newJoint.swing1Limit = oldJoint.swing1Limit;
			newJoint.swing2Limit = oldJoint.swing2Limit;
			newJoint.swingAxis  = oldJoint.swingAxis;
		}
		else if(j is ConfigurableJoint)
		{
			ConfigurableJoint oldJoint = j as ConfigurableJoint;
			ConfigurableJoint newJoint = j.gameObject.AddComponent<ConfigurableJoint>();
			
			// Anchor configuration...
			newJoint.anchor = oldJoint.anchor;
			newJoint.angularXDrive = oldJoint.angularXDrive;
			newJoint.angularXMotion = oldJoint.angularXMotion;
			newJoint.angularYLimit  = oldJoint.angularYLimit;
			newJoint.angularYMotion = oldJoint.angularYMotion;
			newJoint.angularYZDrive = oldJoint.angularYZDrive;
			newJoint.angularZLimit = oldJoint.angularZLimit;
			newJoint.angularZMotion = oldJoint.angularZMotion;
			newJoint.axis = oldJoint.axis;
			newJoint.configuredInWorldSpace = oldJoint.configuredInWorldSpace;
			newJoint.connectedBody = oldJoint.connectedBody;

			// Joint rotation...
			newJoint.highAngularXLimit = oldJoint.highAngularXLimit;
			newJoint.linearLimit = oldJoint.linearLimit;
			newJoint.lowAngularXLimit = oldJoint.lowAngularXLimit;
            newJoint.secondaryAxis = oldJoint.secondaryAxis;

			newJoint.xDrive = oldJoint.xDrive;
			newJoint.xMotion = oldJoint.xMotion;
			newJoint.yDrive = oldJoint.yDrive;
			newJoint.yMotion = oldJoint.yMotion;
			newJoint.zDrive = oldJoint.zDrive;
			newJoint.zMotion = oldJoint.zMotion;
		}
		else if(j is HingeJoint)
		{
			HingeJoint oldJoint = j as HingeJoint;
			HingeJoint newJoint = j.gameObject.AddComponent<HingeJoint>();
			
			// Anchor configuration...
			newJoint.anchor = oldJoint.anchor;
			newJoint.axis = oldJoint.axis;
			newJoint.connectedBody = oldJoint.connectedBody;

			// Joint rotation...
			newJoint.limits = oldJoint.limits;
			newJoint.useLimits = oldJoint.useLimits;
		}
	}
	
    /// <summary>
    /// The position argument is not read. Unlike GetAlive, this does not check isDead or restore
    /// the capsule size before starting AliveProcess.
    /// </summary>
    public void GetAliveFromPullableRagdoll(Vector3 position)
    {
        this.DestroyPullableRagdoll();

        this.StartCoroutine(this.AliveProcess());
    }

	/// <summary>
	/// The count is stored through OneGamePrefab under one key and reads 0 before the first death.
	/// </summary>
	public static int TotalDeaths
	{
		get
		{
			return OneGamePrefab.Get<int>("TotalDeaths", 0);
		}
		set
		{
			OneGamePrefab.Set<int>("TotalDeaths", value, true);
		}
	}
    
    public void Die()
	{
        // Reset on every call, even when the character is already dead.
        LevelChangeCaveTrigger.NoDeathCounter = 0;

		// Guards against counting or processing the same death twice.
		if(!this.pController.isDead)
		{
            DieSkill.TotalDeaths = DieSkill.TotalDeaths + 1;

            GestureManager.SwitchToBasic();
            
            // The other character is the son when this is the father; in every other case it is
            // the father.
            PlatformerController otherCharacter = (this.pController == PlatformerController.GetFather()) ? PlatformerController.GetSon() : PlatformerController.GetFather();
            DeathManager.GetInstance().StartDieProcess(this.pController, this, otherCharacter);
            this.pController.isDead = true;
        	if(this.LightningFlashOnDeath)
            {
				// With a prefab assigned, a new copy is instantiated; otherwise an existing
				// Thunderstorm in the scene is used. If neither exists, no flash happens.
				Thunderstorm light = this.LightningPrefab;
				if(!light)
				{
                	light = (Thunderstorm)FindObjectOfType(typeof(Thunderstorm));
				}
				else 
				{
					light = (Thunderstorm)Instantiate(light);
				}
	            if(light)
	            {
	                light.Flash(true);
	            }
            }
            
            PlatformerController.InvokeDeathEvent();
        }
	}

    /// <summary>
    /// The flag is always set. The listener, the StopPulling message to the parent and the capsule
    /// shrink happen only while the character has a parent. The size is saved first so it can be
    /// restored on revival.
    /// </summary>
    public void EnteredCaltaLor(Transform reviveListener)
    {        
        this.isOnCaltaLor = true;
	    if(this.transform.parent)
	    {
            if (reviveListener)
            {
                m_ReviveListener.Add(reviveListener);
            }

            this.transform.parent.SendMessage("StopPulling");

            this.m_CharacterControllerConfig = new CharacterControllerConfig(this.cController.height, this.cController.radius, this.cController.center);
            this.cController.height = 0.05f;
            this.cController.radius = 0.06f;
            this.cController.center = new Vector3(0.0f, 0.02f, -0.08f);
	    }
    }
    
    public void AddReviveListener(Transform reviveListener)
    {
        if (reviveListener)
        {
            m_ReviveListener.Add(reviveListener);
        }
    }
    
    public void ExitCaltaLor()
    {
        this.isOnCaltaLor = false;
    }
    
    public bool CanBePulled()
    {
        return this.pController.isDead && !isOnCaltaLor;
    }
    
    /// <summary>
    /// Does nothing unless the character is dead. The saved config is not cleared, so every later
    /// revival restores the same size.
    /// </summary>
    public void GetAlive()
    {
        if (!this.pController.isDead)
            return;

        if (this.m_CharacterControllerConfig != null)
        {
            this.cController.height = this.m_CharacterControllerConfig.m_Height;
            this.cController.radius = this.m_CharacterControllerConfig.m_Radius;
            this.cController.center = this.m_CharacterControllerConfig.m_Center;
        }

        this.StartCoroutine(this.AliveProcess());
    }

    /// <summary>
    /// Instant revival with no isDead check, animation or character blocking. It applies the fixed
    /// position shift at once, this time with a small y part. If both characters can be controlled,
    /// this one gives up control.
    /// </summary>
    public void FastGetAlive()
    {
        if (this.m_CharacterControllerConfig != null)
        {
            this.cController.height = this.m_CharacterControllerConfig.m_Height;
            this.cController.radius = this.m_CharacterControllerConfig.m_Radius;
            this.cController.center = this.m_CharacterControllerConfig.m_Center;
        }
        
        this.transform.position -= new Vector3(1.6423f, 0.0151959f, 0.0f);

        this.GetComponent<PlatformerPlayerAnimation>().enabled = true;
        this.pController.isDead = false;
        
		if (PlatformerController.GetSon().canControl && PlatformerController.GetFather().canControl)
		{
            this.pController.canControl = false;
		}
    }
    
    
    /// <summary>
    /// Switching and both characters stay blocked until the end. standup uses ClampForever so its
    /// last pose holds during the wait. Listeners are notified only after the clip's full length.
    /// </summary>
    private IEnumerator AliveProcess()
    {       
        PlatformerController.SetSwitchingBlock(true, false);

        PlatformerController.BlockCharacters(true);

        this.animation["standup"].wrapMode = WrapMode.ClampForever;
        this.animation.Play("standup");
        this.transform.position -= new Vector3(1.6423f, 0.0f, 0.0f);
        
        yield return new WaitForSeconds(this.animation["standup"].length);
        
        // Listeners are cleared after each revival; one added twice before it is notified twice then.
        if(this.m_ReviveListener.Count > 0)
        {
            for (int i = 0; i < m_ReviveListener.Count; ++i)
            {
                ((Transform)m_ReviveListener[i]).SendMessage("CharacterRevived");
            }
            this.m_ReviveListener.Clear();
        }
        
        this.animation.CrossFade("idle", 0.4f);

        yield return new WaitForSeconds(this.m_AfterReviveWaitTime);

        // Turns the father to face left (270° about Y) when the son is further left than this
        // character.
        if (PlatformerController.GetSon().myTransform.position.x < transform.position.x)
        {            
            PlatformerController.GetFather().animation.CrossFade("idleLeft", 0.4f);
            PlatformerController.GetFather().SetDirection(new Vector3(-1.0f, 0.0f, 0.0f));
            PlatformerController.GetFather().myTransform.rotation = Quaternion.AngleAxis(270, new Vector3(0, 1, 0));
       }

        // isDead is cleared only here, so CanBePulled and GetAlive still treat the character as
        // dead for the whole stand-up.
        this.GetComponent<PlatformerPlayerAnimation>().enabled = true;
        this.pController.isDead = false;

		if (PlatformerController.GetSon().canControl && PlatformerController.GetFather().canControl)
		{
            this.pController.canControl = false;
		}

        PlatformerController.SetSwitchingBlock(false, false);
        
        PlatformerController.BlockCharacters(false);
    }
    
    /// <summary>
    /// Resets each optional skill that is present; moveSkill is assumed present. On death, any clip
    /// on the own AudioSource is stopped and cleared before the die sound plays through the shout
    /// source.
    /// </summary>
    public void ResetSkills(bool dead)
    {
        if(this.pController.pushSkill)
    		this.pController.pushSkill.Reset();
    		
    	if(this.pController.hoistSkill)
    		this.pController.hoistSkill.Reset();
    		
    	if(this.pController.punchSkill)
    		this.pController.punchSkill.Reset();
    		
    	if(this.pController.followSkill)
    		this.pController.followSkill.Reset();
    		
    	if(this.pController.climbSkill)
    		this.pController.climbSkill.Reset();
        
        if(this.pController.mvDieOnDistance)
            this.pController.mvDieOnDistance.Reset(false);
            
        this.pController.moveSkill.Reset();
        
        if(dead)
        {
        	if(this.audio.clip != null)
        	{
        		this.audio.Stop();
        		this.audio.loop = false;
        		this.audio.clip = null;
        	}
            this.pController.SfxSources.ShoutSource.Play(this.dieSound);
        }
    }
    
    /// <summary>
    /// A null reader is ignored, and keys that are absent keep their inspector values.
    /// </summary>
    public void ReadConfig(ConfigReader cr)
    {
        if (cr == null)
            return;
        
        if (cr.IsPresent("waitForParticles"))
        {
            waitForParticles = cr.GetFloatValue("waitForParticles");
        }
        
        if (cr.IsPresent("maxVelocity"))
        {
            maxVelocity = cr.GetFloatValue("maxVelocity");
        }
        
        if (cr.IsPresent("maxMass"))
        {
            maxMass = cr.GetFloatValue("maxMass");
        }
    }
}
