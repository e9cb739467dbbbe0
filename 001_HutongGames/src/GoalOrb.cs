/*
 * An orb from a list of goals that registers itself with GoalManager in Start. It adds a trigger
 * sphere sized from MouseInterceptRange and its x scale, and builds a child "PulseAudio" source
 * copied from its own audio. It is collected once, when a collider named "SonCollider" enters: it
 * plays and fades sounds, shrinks its parent to zero over one second, swaps effects and reports to
 * GoalManager. LateUpdate raises OnExit/OnEnter when the closest orb position changes and toggles
 * pixel-reveal emission by distance. It then either pulls toward the active position with active
 * colours or drifts around its start point with idle colours.
 */
using UnityEngine;

public class GoalOrb : MainOrb {

	public EvlalixParticleSystem fxCollect; 
    public GameObject fxInfected;
	public bool isCollected {get; protected set;}

	public AudioSource collectedSound;
	public AudioSource ambientSound;
	
	protected override void Start () {
		fxCollect.gameObject.SetActive(false);
		// targetPosition is fixed to the placed position, so idle follow in LateUpdate keeps
		// drifting back here, plus CustomPlayerOffset when that is enabled.
		targetPosition = transform.position;
		myTransform = transform;
		spawnPixelRevealObj ();
	    SwitchSensitiveManager.OnCharacterSwitch += OnControlSwitch;
	    SphereCollider VacuumCollider = gameObject.AddComponent<SphereCollider>();
        VacuumCollider.isTrigger = true;
        // The range is scaled by the x scale: for example, MouseInterceptRange 2 with a local x
        // scale of 1.5 gives a radius of 3.
        VacuumCollider.radius = MouseInterceptRange * transform.localScale.x;

        GameObject pluse = new GameObject("PulseAudio");
        pluse.transform.parent = this.transform;
        pluse.transform.localPosition = Vector3.zero;
        pulseAudio = pluse.AddComponent<AudioSource>();
        pulseAudio.CopyFrom(audio);

        GoalManager.sharedManager().RegisterGoal(this);
	}

	void OnTriggerEnter(Collider col){		
        // The isCollected flag makes collection run once, even if the collider enters again.
        if (isCollected) return;
        if (col.name != "SonCollider") return;

        isCollected = true;
        if (collectedSound != null) collectedSound.Play();

        iTween.ScaleTo(gameObject.transform.parent.gameObject, Vector3.zero, 1.0f);

        iTween.AudioTo(ambientSound.gameObject, iTween.Hash("audiosource", ambientSound, "time", ambientSoundfadeOut, "volume", 0));

        // remainingGoals is read before CollectGoal below. When it is 1, the fade uses
        // finalCollectSoundfadeOut; otherwise a fade happens only when collectSoundfadeOut is
        // positive.
        if (collectedSound != null && GoalManager.sharedManager().remainingGoals == 1)
        {
            iTween.AudioTo(collectedSound.gameObject, iTween.Hash("audiosource", collectedSound, "time", finalCollectSoundfadeOut, "volume", 0));
        }
        else if( collectedSound != null && collectSoundfadeOut > 0)
        {
            iTween.AudioTo(collectedSound.gameObject, iTween.Hash("audiosource", collectedSound, "time", collectSoundfadeOut, "volume", 0));
        }
        fxCollect.gameObject.SetActive(true);
        fxCollect.Play();
        fxInfected.SetActive(false);
        GoalManager.sharedManager().CollectGoal(this);


	    Debug.Log("ONTRIGGER ENTER  " + col.name);
	}

	private Vector3 targetPosition = Vector3.zero;

    public float ambientSoundfadeOut = 0.3f;
    public float finalCollectSoundfadeOut = 0.5f;
    /// <summary>
    /// The default of -1 means that for goals other than the last, collectedSound plays out without
    /// a fade.
    /// </summary>
    public float collectSoundfadeOut = -1;


	protected override void Update () {
	    
		
	}

	protected override void LateUpdate () {
	    
		OrbPosition closestOrbPos = GetClosestOrbPosition();

		// Events fire only when the closest position changes: exit for the old one first, then
		// enter for the new one. Null positions are skipped.
		if (InvokeEvents && activePosition != closestOrbPos){
			
			if (activePosition&&OnExit!=null){
				OnExit(activePosition);
			}

			if (closestOrbPos&&OnEnter!=null){
				OnEnter(closestOrbPos);
			}
		}

		activePosition = closestOrbPos;

		if (lastClosestOrb!=null&&lastClosestOrb.ActivateParticleEmission){
			float dis = Vector3.Distance(transform.position, lastClosestOrb.Position);
			
			// A distance exactly equal to AutoEmissionRange neither plays nor stops the effect, so
			// emission keeps its current state.
			if (dis < lastClosestOrb.AutoEmissionRange){
			    pixelRevealEffect.particleSystem.Play(false);
			}	else if (dis > lastClosestOrb.AutoEmissionRange&&pixelRevealEffect.particleSystem.isPlaying){
			    pixelRevealEffect.particleSystem.Stop(false);
			}
		} 

		if(dragging == false && inRunback ==false){ //Idle and normal follow
			//Check if there is a position available to activate
			if(closestOrbPos){
				isActive = true;
				
				GetComponent<ParticleSystem>().startLifetime = ActivePulseRate;
	            GetComponent<ParticleSystem>().startColor = ActiveColor;

                if (RevealSkill && RevealSkill.HaloParticles)
                {
	                RevealSkill.HaloParticles.startLifetime = ActivePulseRate;
	                RevealSkill.HaloParticles.startColor = ActiveColor;
	            }

				// The lerp factor moves the orb a fraction of the remaining gap each frame:
				// ActivationSpeed 5 at 0.02 s per frame covers 10% of the distance.
				myTransform.position = Vector3.Lerp(myTransform.position, closestOrbPos.Position , Time.deltaTime * ActivationSpeed);
			} else {
				isActive = false;
				
				GetComponent<ParticleSystem>().startLifetime = IdlePulseRate;
	            GetComponent<ParticleSystem>().startColor = IdleColor;

                if (RevealSkill && RevealSkill.HaloParticles)
                {
	                RevealSkill.HaloParticles.startLifetime = IdlePulseRate;
	                RevealSkill.HaloParticles.startColor = IdleColor;
	            }

				if(UseCustomPlayerOffset){
					myTransform.position = Vector3.Lerp(myTransform.position, targetPosition+ CustomPlayerOffset, Time.deltaTime * FollowSpeed);
				} else {
					myTransform.position = Vector3.Lerp(myTransform.position, targetPosition , Time.deltaTime * FollowSpeed);
				}

	            // A random direction, flattened to the XY plane, is blended into idleMovement and
	            // renormalized. IdleMovementRandomness therefore sets how quickly the wander
	            // heading turns, and IdleMovementSpeed sets how fast it moves.
	            Vector3 randomDir = Random.onUnitSphere;
	            randomDir.z = 0;
	            randomDir.Normalize();
				idleMovement +=randomDir * IdleMovementRandomness;
				idleMovement.Normalize();
				myTransform.position += idleMovement *  Time.deltaTime * IdleMovementSpeed;
			}
		} else {
			if(GetClosestOrbToPlayer() ==null){
				//This will stop the run back when small things happen for some reasons
				inRunback = false;
			}
		}
	}
}
