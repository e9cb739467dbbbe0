/*
 * Zombie variant that, after chasing for MaxChaseTime, pauses in DashPrepare facing its target,
 * then chases, idles or fights. Its eye particles and trails show only in aggressive states,
 * switched through OnSwitchState.
 */
using UnityEngine;
using System.Collections;

public class Wolf : Zombie {

	public float ChasePrepareTime = 1f;
	public float MaxChaseTime = 1f;
	
	public ParticleSystem[] EyeParticles;
	public TrailRenderer[] EyeTrails;
	
	private float lastPrepareTime;
	private float defaultEyeTrailTime;
	private float trailTarget;
	private bool fadingTrails = false;
	
	protected override void Start(){
		base.Start ();
		
		// Trails start hidden, and the first trail's time is kept as the length to restore.
		if(EyeTrails.Length > 0) defaultEyeTrailTime = EyeTrails[0].time;
		
		for(int i = 0; i < EyeTrails.Length; i++){
			EyeTrails[i].time = 0;
		}
	}
	
	protected override void Update(){
		base.Update ();
		
		// Prepare leaves Chasing at once, so it starts only once per chase stretch.
		if(state == eState.Chasing && Time.time - lastPrepareTime > MaxChaseTime){
			StartCoroutine(Prepare());
		}
	}
	
	protected override void OnSwitchState (eState oldState, eState newState)
	{
		switch(newState)
		{
		case eState.Chasing:
		case eState.Fight:
		case eState.Attack:
		case eState.DashPrepare:
			ToggleEyeParticles(true);
			break;
		default:
			ToggleEyeParticles(false);
			break;
				
		}
	}
	
	void ToggleEyeParticles(bool on){
		for(int i = 0; i < EyeParticles.Length; i++){
			if(on){
				// Every particle system starts a FadeTrails call. Only the first runs the loop,
				// and later calls just retarget it. With no particle systems, the trails never
				// change.
				StartCoroutine(FadeTrails(defaultEyeTrailTime));
				EyeParticles[i].Play(true);
			} else {
				StartCoroutine(FadeTrails(0));
				EyeParticles[i].Stop(true);
			}
		}
	}
	
	IEnumerator FadeTrails(float trailTo){
		trailTarget = trailTo;
		
		if(fadingTrails) yield break;
		
		fadingTrails = EyeTrails.Length > 0;
		
		while(fadingTrails){
			for(int i = 0; i < EyeTrails.Length; i++){
				// Only one trail is stepped per frame. The fade ends after the pass in which any
				// trail comes within 0.05 of the target.
				EyeTrails[i].time = Mathf.Lerp(EyeTrails[i].time, trailTarget, Time.deltaTime * 3f);
				
				if(Mathf.Abs(EyeTrails[i].time - trailTarget) < 0.05f) fadingTrails = false;
				
				yield return 0;								
			}
		}
	}
	
	IEnumerator Prepare(){
		state = eState.DashPrepare;
		
		velocity = GRAVITY;
		
		PlayAnim(AIAnimationController.Anims.ChasePrepare, AIAnimationController.PlayType.CrossFade);
		
		float endTime = Time.time + ChasePrepareTime;
		
		while(Time.time < endTime){
			FaceTarget();
			
			yield return 0;
		}
		
		lastPrepareTime = Time.time;
		
		if(targetPlayer && (isPlayerInSight(targetPlayer) || Time.time - lastTimeOfSight < nextLostSightRunTime)){
			state = eState.Patrol;
			StartCoroutine(ChasePlayer(targetPlayer));
		}else if (TargetDistance > attackDistance)
		{
			Idle();
		}else
		{
			Fight();
		}
		
	
		
		yield return 0;
	}
}
