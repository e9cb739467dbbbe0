/*
 * Runs the AI for one zombie enemy. Init waits for MainFlow.Initialized and then starts
 * SeekPlayers, a loop that handles the current state each pass: Idle, Patrol, Chasing, Fight or
 * Attack. Sight comes from raycasts toward the son and father characters. Physics callbacks and
 * LateUpdate interrupt the loop by turning the zombie, idling it or putting it into Falling. While
 * chasing, the zombie's hierarchy moves to a layer that ignores barriers, and nearby zombies
 * registered in a shared static list are alerted. Die records the zombie's ID in a persisted JSON
 * list used for achievements.
 */
using UnityEngine;
using System.Collections.Generic;
using MiniJSON;

public class Zombie : Enemy {
	/// <summary>
	/// These layers are compared as raw numbers with GameObject.layer values in CheckPathBlocked,
	/// IsPlayer and LateUpdate, while other layers are looked up by name.
	/// </summary>
	private const int BarrierLayer = 24;
	private const int DadLayer = 10;
	private const int SonLayer = 26;
	private const int IgnoreOwnBarrierLayer = 29;

	/// <summary>
	/// Backing field. Write through targetPlayer so that clearing a target also runs the IsInDanger
	/// bookkeeping.
	/// </summary>
	protected PlatformerController _targetPlayer;

	/// <summary>
	/// Length of every sight ray, and the starting best distance in CheckSight.
	/// </summary>
	public float sightDistance = 5;
	public float runAnimSpeed = 1;
	public float walkAnimSpeed = 1;
	public float minWalkTime = 1;
	public float maxWalkTime = 5;
	public float minIdleTime = 1;
	public float maxIdleTime = 5;
	public float runSpeed = 1;
	public float walkSpeed = 1;
	/// <summary>
	/// Chasing switches to Fight below this distance, and Fight falls back to chasing above this
	/// plus 0.5. Twice this value is also the near range that sight checks accept without a clear
	/// ray.
	/// </summary>
	public float attackDistance = 2;
	/// <summary>
	/// DealDamage hits only players closer than this.
	/// </summary>
	public float attackDamageRange = 1;
	/// <summary>
	/// A player behind the zombie still counts as seen when the ray hit is nearer than this.
	/// </summary>
	public float seeBehindDistance = 4;
	public float minAttackInterval = 0.5f;
	public float maxAttackInterval = 1f;
	/// <summary>
	/// After the target is lost from sight, the chase goes on for a random time in this range
	/// before the zombie idles.
	/// </summary>
	public float minRunTimeAtLostSight = 1;
	public float maxRunTimeAtLostSight = 5;
	public int attackDamage = 40;
	public LayerMask seeableLayers;
	public LayerMask collisionLayers;
	public float lethalFallHeight = 5;
	public Vector3 eyeOffset;
	public Vector3 walkCollisionCheckOffset;
	public Transform CTRL_ALL;
	public GameObject DieParticleFX;
	/// <summary>
	/// Minimum seconds spent in the prepare phase of Punch before the punch animation starts.
	/// </summary>
	public float prepareForAttack = 3;
	public GameObject HitImpactParticle;
	public Vector3 HitImpactOffset;
	public float HitImpactTime;
	public AudioClip AttackSound;
	public AudioClip AttackImpactSound;
	public AudioClip AwareSound;
	public AudioClip[] FootSounds;

	public bool IgnoreBarriersWhileChasing = true;
	/// <summary>
	/// Radius within which ChasePlayer alerts other subscribed zombies.
	/// </summary>
	public float WarnRange = 5;
	/// <summary>
	/// ChasePlayer sets blockChasingUntil to Time.time plus this when the path toward the player is
	/// blocked.
	/// </summary>
	public float BlockedPathBufferTime = 5;

	/// <summary>
	/// walkTime and idleTime go up by 0.1 on each SeekPlayers pass, matching its 0.1-second waits.
	/// They are compared with random limits drawn from the min/max fields.
	/// </summary>
	protected float walkTime;
	protected float nextWalkTime;
	protected float nextAttackTime;
	protected float idleTime;
	protected float nextIdleTime;
	protected float lostSightRunTime;
	protected float nextLostSightRunTime;
	protected Vector3 lastGroundedPosition;
	/// <summary>
	/// Set when an obstacle should not cause an immediate turn. The next end of idling then walks
	/// the opposite way.
	/// </summary>
	protected bool turnAfterIdle;
	protected float lastTimeOfSight;
	protected GameObject handsTrigger;
	protected bool awareSoundPlayed;
	protected float blockChasingUntil;
	protected AudioSource footSource;
	protected AudioSource speechSource;

	/// <summary>
	/// Shared by every Zombie. Entries are added in Init and removed in OnDestroy, and the list is
	/// used for warnings and for deciding when a player stops being in danger.
	/// </summary>
	private static List<Zombie> warnSubscriptions = new List<Zombie>();

	/// <summary>
	/// Built in Init from the level index, the object name and a System.Random seeded from
	/// position. The same spawn position therefore gives the same ID. For example, position (2, 3)
	/// gives seed CeilToInt(600) = 600.
	/// </summary>
	private string ID;

	/// <summary>
	/// Seconds spent ungrounded. The zombie enters Falling only past 0.1 s, so brief airborne
	/// frames are ignored.
	/// </summary>
	private float inAirTime;
	protected bool wasGrounded = true;

	/// <summary>
	/// Assigned to velocity whenever horizontal motion stops (Init, Idle, Fight), leaving only a
	/// downward component.
	/// </summary>
	protected readonly Vector3 GRAVITY = new Vector3(0, -1, 0);

	/// <summary>
	/// When the target is cleared, IsInDanger is reset on the old target only if no other
	/// subscribed zombie still targets it. For example, if two zombies chase the father and one
	/// drops him, the flag stays set; it is reset when the second one drops him. Switching to a
	/// different non-null player leaves the old flag untouched.
	/// </summary>
	protected PlatformerController targetPlayer {
		get { return _targetPlayer; }
		set {
			if (_targetPlayer != value) {
				if (value == null && _targetPlayer) {
					bool otherWarners = false;
					for (int i = 0; i < warnSubscriptions.Count && !otherWarners; ++i) {
						if (warnSubscriptions[i] != this && warnSubscriptions[i].targetPlayer == _targetPlayer) {
							otherWarners = true;
						}
					}
					if (!otherWarners) {
						_targetPlayer.IsInDanger = false;
					}
				}
				_targetPlayer = value;
			}
		}
	}

	/// <summary>
	/// Stored as a JSON array string under "EnemiesKilled", and "[]" gives an empty list. Each get
	/// parses a fresh list, so changes must be assigned back, as Die does.
	/// </summary>
	static List<object> EnemiesKilled {
		get {
			return (List<object>)Json.Deserialize(OneGamePrefab.Get<string>("EnemiesKilled", "[]"));
		}
		set {
			OneGamePrefab.Set<string>("EnemiesKilled", Json.Serialize(value), true);
		}
	}

	/// <summary>
	/// StartCoroutine runs Init right away until its first yield.
	/// </summary>
	protected override void Start() {
		base.Start();
		StartCoroutine(Init());

		footSource = AddSource("FootSource");
		speechSource = AddSource("SpeechSource");
	}

    /// <summary>
    /// Creates a child object at the zombie's origin carrying a new AudioSource whose settings are
    /// copied from the object's own audio source. Footsteps and speech then play on separate
    /// sources and do not cut each other off.
    /// </summary>
    private AudioSource AddSource(string sourceName) {
        AudioSource source;
        GameObject go;

        go = new GameObject(sourceName);
        go.transform.parent = transform;
        go.transform.localPosition = Vector3.zero;
        go.transform.localRotation = Quaternion.identity;

        source = go.AddComponent<AudioSource>();
        source.CopyFrom(audio);

        return source;
    }

	/// <summary>
	/// Yields one frame at a time until MainFlow.Initialized is true, then sets up ID, registration
	/// and the hands trigger before starting SeekPlayers.
	/// </summary>
	System.Collections.IEnumerator Init() {
		while (!MainFlow.Initialized) {
			yield return 0;
		}
		velocity = GRAVITY;
		System.Random rnd = new System.Random(Mathf.CeilToInt(transform.position.x * transform.position.y * 100));
		ID = Application.loadedLevel + "_" + name + " " + rnd.Next(100000000);
		lastGroundedPosition = transform.position;
        warnSubscriptions.Add(this);
		handsTrigger = transform.Find ("Hands").gameObject;

		StartCoroutine(SeekPlayers());

		if (!audio) {
			gameObject.AddComponent<AudioSource>();
		}
	}

	public GameObject GetHandsTrigger() {
		return handsTrigger;
	}

	void OnDestroy() {
		warnSubscriptions.Remove(this);
	}

	/// <summary>
	/// The state blocks below are separate ifs. A state change made inside one block can run a
	/// later block in the same pass; for example, Idle switching to Patrol also runs the Patrol
	/// block after its wait. Idle and Patrol wait 0.1 s per pass, and the other states wait one
	/// frame.
	/// </summary>
	protected virtual System.Collections.IEnumerator SeekPlayers() {
		yield return 0;
		// Player references are fetched once, one frame after the loop starts.
		characterSon = PlatformerController.GetSon();
		characterFather = PlatformerController.GetFather();

		Walk(facingDirection);
		state = eState.Patrol;

		while (true) {
			// Only a chasing zombie looks back, so a patrolling one notices players behind it only
			// within seeBehindDistance.
			PlatformerController sight = CheckSight(state == eState.Chasing);

			if (state == eState.Idle) {
				if (sight != null) {
					StartCoroutine(ChasePlayer(sight));
				}

				// When idling ends, the zombie tries the direction chosen by turnAfterIdle. If
				// that is blocked it tries the other side and flips the flag. If both are blocked
				// it stays idle, and the timer resets for another random wait.
				if (idleTime > nextIdleTime) {
					bool canWalk = !CheckPathBlocked(true, false, turnAfterIdle);
					if (!canWalk && !CheckPathBlocked(true, false, !turnAfterIdle)) {
						canWalk = true;
						turnAfterIdle = !turnAfterIdle;
					}

					if (canWalk) {
						state = eState.Patrol;
						if (this.tag.Equals("DEBUG")) {
							Log.Print(this, "PATROLLING << turn:" + turnAfterIdle + " direction:" + facingDirection);
						}
						if (turnAfterIdle) {
							Walk(-facingDirection);
						} else {
							Walk(facingDirection);
						}
					}
					turnAfterIdle = false;
					nextIdleTime = Random.Range(minIdleTime, maxIdleTime);
					idleTime = 0;
				}

				idleTime = idleTime + 0.1f;
				yield return new WaitForSeconds(0.1f);
			}

			if (state == eState.Patrol) {
				if (sight != null) {
					StartCoroutine(ChasePlayer(sight));
				} else {
					if (walkTime > nextWalkTime) {
						Idle();
					}
					walkTime = walkTime + 0.1f;
				}

				yield return new WaitForSeconds(0.1f);
			}

			// Computed after the Idle and Patrol blocks, because those may just have started a
			// chase and set targetPlayer.
			bool inSight = targetPlayer
				&& isPlayerInSight(targetPlayer, state == eState.Chasing);

			if (state == eState.Chasing) {
				// CheckSight returns the nearest visible player, so a different player in sight
				// takes over the chase.
				if (sight && sight != targetPlayer) {
					StartCoroutine(ChasePlayer(sight));
				} else {
					if (!inSight) {
						// lostSightRunTime is reset only in ChasePlayer, so regaining sight
						// briefly does not restart the count.
						if (lostSightRunTime > nextLostSightRunTime) {
							Idle();
							targetPlayer.IsInDanger = false;
						}
						lostSightRunTime += Time.deltaTime;
					}
					// Fight starts only on the ground.
					if (TargetDistance < attackDistance && characterController.isGrounded) {
						Fight();
					}
					// targetElevation is NaN without a target, and NaN < 2 is false, so the zombie
					// does not turn then.
					if (inSight && targetElevation < 2) {
						FaceTarget();
					}
				}

				yield return 0;
			}

			if (state == eState.Fight) {
				// The extra 0.5 gives hysteresis. With attackDistance 2, fighting starts below 2
				// and ends only above 2.5.
				if (TargetDistance > attackDistance + 0.5f || targetPlayer.isDead) {
					if (inSight) {
						StartCoroutine(ChasePlayer(targetPlayer));
					} else {
						Idle();
						targetPlayer.IsInDanger = false;
					}
				} else if (Time.time > nextAttackTime && targetElevation < 2 && characterController.isGrounded) {
					// Each attack waits a random interval between minAttackInterval and
					// maxAttackInterval.
					nextAttackTime = Time.time + Random.Range(minAttackInterval, maxAttackInterval);
					StartCoroutine(Punch());
				}
				if (targetElevation < 2) {
					FaceTarget();
				}

				yield return 0;
			}

			if (state == eState.Attack) {
				FaceTarget();

				yield return 0;
			}

			// Skills, dashes and falls are driven elsewhere, so the loop only waits a frame.
			if (state == eState.PerformingSkill || state == eState.DashPrepare || state == eState.Falling) {
				yield return 0;
			}
		}
	}

	public void PlayAttackSound() {
		speechSource.Play(AttackSound);
	}

	/// <summary>
	/// Plays at most once in this zombie's lifetime; the flag is never reset.
	/// </summary>
	public void PlayAwareSound() {
		if (!awareSoundPlayed) {
			speechSource.Play(AwareSound);
		}
        awareSoundPlayed = true;
	}

	/// <summary>
	/// The integer overload of Random.Range excludes the upper bound, so any clip in FootSounds can
	/// be chosen.
	/// </summary>
	public void PlayFootSound() {
		footSource.Play(FootSounds[Random.Range(0, FootSounds.Length)]);
	}

	/// <summary>
	/// After a skill, the chase resumes if the state is still Chasing, and the control node is
	/// reset one frame later.
	/// </summary>
	public override void EndSkill (string skill) {
		base.EndSkill (skill);
		if (tag == "DEBUG") 
			Log.Print(this, "CHASING?{0}", state == eState.Chasing);
		if (state == eState.Chasing) {
			StartCoroutine(ChasePlayer(targetPlayer));
		}
		StartCoroutine (WaitAndResetControlNode ());
	}

	/// <summary>
	/// Puts CTRL_ALL back at its parent's origin one frame after the skill ends.
	/// </summary>
	System.Collections.IEnumerator WaitAndResetControlNode() {
		yield return 0;
		if (tag == "DEBUG") 
			Log.Print(this, "Reset Control Node");
		CTRL_ALL.localPosition = Vector3.zero;
	}

	/// <summary>
	/// Returns early when already idle, so the idle timer is not restarted. It also moves z back to
	/// 0 after ChasePlayer moved it to the player's depth, and restores the normal "Zombie" layer.
	/// </summary>
	protected void Idle() {
		if (state == eState.Idle) {
			return;
		}
		transform.position = new Vector3(transform.position.x, transform.position.y, 0);
		state = eState.Idle;
		IgnoreBarrierCollision(false);
		PlayAnim(AIAnimationController.Anims.Idle, AIAnimationController.PlayType.CrossFade);
		idleTime = 0;
		nextIdleTime = Random.Range(minIdleTime, maxIdleTime);
		velocity = GRAVITY;
	}

	/// <summary>
	/// Does nothing if airborne or already attacking. It waits for both the prepare time and the
	/// prepare animation to finish, plays the punch with its hit effect, then returns to Fight.
	/// Damage is applied by DealDamage, not here.
	/// </summary>
	protected virtual System.Collections.IEnumerator Punch() {
		if (!characterController.isGrounded || state == eState.Attack) {
			yield break;
		}

		state = eState.Attack;
		PlayAttackSound();
		PlayAnim(AIAnimationController.Anims.AttackPrepare, AIAnimationController.PlayType.Play);
		float prepareEndTime = Time.time + prepareForAttack;
		while (Time.time < prepareEndTime || animation.isPlaying) {
			yield return 0;
		}
		PlayAnim(AIAnimationController.Anims.LeftPunch, AIAnimationController.PlayType.Play);
		StartCoroutine(PlayAttackFX());
		yield return new WaitForSeconds(animationController.GetAnimLength(AIAnimationController.Anims.LeftPunch));
		PlayAnim(AIAnimationController.Anims.Idle, AIAnimationController.PlayType.CrossFade);
		state = eState.Fight;
	}

	System.Collections.IEnumerator PlayAttackFX() {
		yield return new WaitForSeconds(HitImpactTime);
		if (HitImpactParticle) {
			Instantiate(HitImpactParticle, transform.TransformPoint(HitImpactOffset), Quaternion.identity);
		}
	}

	/// <summary>
	/// Rotating to -facingDirection simply flips the zombie. It does not turn in the air or during
	/// a skill.
	/// </summary>
	protected void FaceTarget() {
		if (characterController.isGrounded && !isFacingTarget && state != eState.PerformingSkill) {
			Rotate(-facingDirection);
		}
	}
	/// <summary>
	/// The XOR is true when the direction points toward the target's x. For example, facing +1 at x
	/// 3 with the target at x 5 gives true ^ false = true. Being within 0.15 on x counts as facing,
	/// so the zombie does not flip back and forth when directly over the target.
	/// </summary>
	bool isFacingTarget {
		get {
			return !targetPlayer
				|| ((facingDirection > 0 ^ transform.position.x > targetPlayer.myTransform.position.x)
				|| Mathf.Abs(transform.position.x - targetPlayer.myTransform.position.x) < 0.15f);
		}
	}
	bool isFacingPlayer(PlatformerController pc) {
		return ((facingDirection > 0 ^ transform.position.x > pc.myTransform.position.x)
			|| Mathf.Abs(transform.position.x - pc.myTransform.position.x) < 0.15f);
	}

	/// <summary>
	/// NaN without a target makes every "&lt; 2" check fail.
	/// </summary>
	float targetElevation {
		get {
			if (!targetPlayer) {
				return float.NaN;
			}
			return Mathf.Abs(targetPlayer.myTransform.position.y - transform.position.y);
		}
	}

	System.Collections.IEnumerator PlayWithDelay(AIAnimationController.Anims anim, float delay) {
		yield return new WaitForSeconds(delay);

		PlayAnim(anim, AIAnimationController.PlayType.CrossFade);
	}

	protected void Fight() {
		PlayAnim(AIAnimationController.Anims.Idle, AIAnimationController.PlayType.CrossFade);
		state = eState.Fight;
		velocity = GRAVITY;
	}

	void ShowPunchParticles() {
	}

	/// <summary>
	/// Moves the whole hierarchy between the "IgnoreBarrier" and "Zombie" layers.
	/// </summary>
	void IgnoreBarrierCollision(bool ignore) {
		if (ignore) {
			SetLayerRecursively(transform, LayerMask.NameToLayer("IgnoreBarrier"));
		} else {
			SetLayerRecursively(transform, LayerMask.NameToLayer("Zombie"));
		}
	}

	/// <summary>
	/// Gives up on the chase if the player is beyond attackDistance and the path on the player's
	/// side is blocked (barriers ignored). Otherwise it takes the target and marks the player in
	/// danger. It also alerts nearby zombies that are not already chasing or busy.
	/// </summary>
	protected virtual System.Collections.IEnumerator ChasePlayer(PlatformerController pc) {
		if (state == eState.Falling || state == eState.DashPrepare || state == eState.PerformingSkill) {
			yield break;
		}
		if (tag == "DEBUG") 
			Log.Print(this, "ATTACKING THIS PLAYER: {0} DEAD: {1}", pc.name, pc.IsDead());

		if (Vector3.Distance(pc.myTransform.position, transform.position) > attackDistance 
			&& CheckPathBlocked(true, true, !isFacingPlayer(pc))) {
			blockChasingUntil = Time.time + BlockedPathBufferTime;
			yield break;
		}

		targetPlayer = pc;
		FaceTarget ();
		if (state == eState.Patrol || state == eState.Idle) {
			PlayAwareSound();
		}

		targetPlayer.IsInDanger = true;
		state = eState.Chasing;
		lastTimeOfSight = Time.time;

		// Matches the player's depth so that the zombie moves in the player's lane.
		transform.position = new Vector3(transform.position.x, transform.position.y, pc.characterDepth);
		if (TargetDistance > attackDistance) {
			Run(facingDirection);
		}
		if (IgnoreBarriersWhileChasing) {
			IgnoreBarrierCollision(true);
		}
		lostSightRunTime = 0;
		nextLostSightRunTime = Random.Range(minRunTimeAtLostSight, maxRunTimeAtLostSight);

		// Each alerted zombie sets its state to Chasing before running its own warning loop.
		// Zombies already chasing are skipped, which ends the chain of alerts.
		foreach (Zombie subscriber in warnSubscriptions) {
			if (subscriber != this && subscriber && Vector3.Distance(transform.position, subscriber.transform.position) < WarnRange
					&& subscriber.GetState() != eState.Chasing
					&& subscriber.GetState() != eState.PerformingSkill
					&& subscriber.GetState() != eState.DashPrepare) {
				// True when the subscriber faces away from the player, for example facing right
				// while standing to the right of the player, so it is turned first.
				if ((subscriber.facingDirection > 0) == (subscriber.transform
														.position.x > targetPlayer.myTransform.position.x)) {
					subscriber.Rotate(-subscriber.facingDirection);
				}
				if (subscriber.isPlayerInSight(pc, true)) {
					subscriber.StartCoroutine(subscriber.ChasePlayer(pc));
					subscriber.FaceTarget();
				}
			}
		}
		yield return 0;
	}

	void SwitchWalkDirection() {
		Walk(-facingDirection);
	}

	/// <summary>
	/// Rotate is called before velocity is set, so velocity follows the new forward direction.
	/// </summary>
	public void Walk(int direction) {
		Rotate(direction);
		PlayAnim(AIAnimationController.Anims.Walk, walkAnimSpeed, AIAnimationController.PlayType.CrossFade);
		nextWalkTime = Random.Range(minWalkTime, maxWalkTime);
		walkTime = 0;
		velocity = transform.forward * walkSpeed ;
	}

	/// <summary>
	/// Places a probe sphere of radius 0.3 at walkCollisionCheckOffset. Local z is negated when
	/// checking backwards, and with movementIntended the probe moves 0.2 further along world x in
	/// the direction of travel. For example, facing -1 and backwards gives 0.2 toward +x. Own
	/// colliders, the hands trigger and players are ignored, and barriers are ignored too when
	/// asked.
	/// </summary>
	protected bool CheckPathBlocked (bool movementIntended, bool ignoreBarriers, bool backwards) {
		Vector3 endTranslation = walkCollisionCheckOffset;
		if (backwards) {
			endTranslation.z *= -1;
		}
		Vector3 checkPosition = transform.TransformPoint(endTranslation);
		if (movementIntended) {
			checkPosition += Vector3.right * facingDirection * 0.2f * (backwards ? -1:1);
		}
		Collider[] colliders = Physics.OverlapSphere(checkPosition
		                                               , 0.3f, collisionLayers.value);

        bool blocked = false;
		foreach (Collider col in colliders) {
			// A hoistable obstacle whose hoist succeeds counts as passable, and calling Hoist
			// starts the hoist as a side effect.
			if (col.gameObject.tag == "Hoistable" && GetComponent<AIHoistSkill>().Hoist(col)) {
				return false;
			}
			if (col.gameObject != gameObject && col.gameObject != handsTrigger) {
				if (!IsPlayer(col.gameObject.layer)) {
					if(!ignoreBarriers || col.gameObject.layer != BarrierLayer) {
						if (this.tag == "DEBUG") 
							Log.Print(this, "BLOCK: {0}", col.name);
						return true;
					}
				}
			}
		}
		return blocked;
	}

	protected bool IsPlayer(int layer) {
		return layer == DadLayer
			|| layer == SonLayer;
	}

	/// <summary>
	/// float.MaxValue without a target makes every "closer than" check fail.
	/// </summary>
	protected float TargetDistance {
		get {
			if (!targetPlayer) {
				return float.MaxValue;
			}
			return Vector3.Distance(targetPlayer.transform.position, transform.position);
		}
	}

	void Run(int direction) {
		Rotate(direction);
		PlayAnim(AIAnimationController.Anims.Run, runAnimSpeed, AIAnimationController.PlayType.CrossFade);
		velocity = transform.forward * runSpeed;
	}

	/// <summary>
	/// Reacts to a wall ahead or to a blocked probe. A wall ahead is a hit whose normal, with z
	/// ignored, is mostly horizontal (|dot| &gt; 0.75) on the side the zombie faces. A blocked
	/// probe is a hit after moving more than 0.15 where CheckPathBlocked reports something,
	/// barriers ignored.
	/// </summary>
	void OnControllerColliderHit(ControllerColliderHit hit) {
		Vector3 normal = new Vector3(hit.normal.x, hit.normal.y, 0);
		if ((Mathf.Abs(Vector3.Dot(normal, Vector3.left)) > 0.75f
			&& (hit.point.x > transform.position.x) == (facingDirection > 0))
			|| (hit.moveLength > 0.15f && CheckPathBlocked(false, true, false))) {
			if (this.tag.Equals("DEBUG")) {
				Log.Print (this, "HITDIR{0}", hit.moveLength);
				Debug.DrawRay(hit.point, normal, Color.red, 1);
				Log.Print(this, "COLNAME{0}", hit.collider.name);
			}
			if (state == eState.Chasing && hit.collider.tag == "Hoistable" && GetComponent<AIHoistSkill>().Hoist(hit.collider)) {
				return;
			}
			// Obstacles other than barriers and zombies make the zombie turn at once. Those two
			// defer the turn until idling ends.
			if (state == eState.Chasing || state == eState.Patrol) {
				if (ShouldTurnBack (hit.collider)) {
					Rotate (-facingDirection);
				} else {
					turnAfterIdle = true;
				}
				Idle ();
                // The target is cleared through the property, so IsInDanger is updated.
                if (targetPlayer && !isPlayerInSight(targetPlayer)) {
                    targetPlayer = null;
                }
				if (state == eState.Chasing && IsEnemy(hit.gameObject.layer)) {
					nextIdleTime = Mathf.Infinity;
				}

			}
		}
	}

	bool IsEnemy(int layer) {
		return layer == LayerMask.NameToLayer("Zombie")
			|| layer == LayerMask.NameToLayer("EnemyNoCollision")
			|| layer == LayerMask.NameToLayer("IgnoreBarrier")
			|| layer == LayerMask.NameToLayer("Enemy");
	}

	/// <summary>
	/// Ignored during skills, dashes and attacks, or while the target is within twice
	/// attackDistance. Otherwise a Zombie found on the collider or on its root makes this zombie
	/// turn or stop, but only when the other zombie is ahead of it.
	/// </summary>
	void OnTriggerEnter(Collider col) {
		Transform rootTransform = col.transform.root;

		if (state == eState.PerformingSkill || state == eState.DashPrepare
			|| state == eState.Attack ||
			TargetDistance < attackDistance * 2) {
			return;
		}

		Zombie otherZombie;
		if ((!col.isTrigger && (otherZombie = col.collider.GetComponent<Zombie>()))
			|| (rootTransform && (otherZombie = rootTransform.GetComponent<Zombie>()))) {
			if (otherZombie && otherZombie != this) {
				if ((col.transform.position.x > transform.position.x) == (facingDirection > 0)) {
					if (this.tag.Equals("DEBUG")) {
						Log.Print(this, col.transform.root.name);
						Log.Print(this, facingDirection.ToString());
					}
					// Contact with the other zombie's hands trigger is ignored.
					if (col.gameObject.name == "Hands") {
						return;
					}
					if (ShouldTurnBack (col)) {
						Rotate(-facingDirection);
					} else {
						turnAfterIdle = true;
					}
					if (targetPlayer != null && TargetDistance < attackDistance) {
						StartCoroutine (Punch ());
					} else {
						Idle ();
					}

					if (state == eState.Chasing && IsEnemy(col.gameObject.layer)) {
						nextIdleTime = Mathf.Infinity;
					}

				}
			}
		}
	}

	/// <summary>
	/// True for every layer except "Barrier", "Zombie" and "IgnoreBarrier".
	/// </summary>
	bool ShouldTurnBack(Collider hit) {
		int layer = hit.gameObject.layer;
		return layer != LayerMask.NameToLayer("Barrier")
			&& layer != LayerMask.NameToLayer("Zombie")
			&& layer != LayerMask.NameToLayer("IgnoreBarrier");
	}

	/// <summary>
	/// Returns the nearest hit that is neither this transform nor one of its direct children. When
	/// there is none it returns false with a default hit.
	/// </summary>
	bool Raycast (Ray ray, out RaycastHit hit, float distance, int layers) {
		RaycastHit[] hits = Physics.RaycastAll (ray, distance, layers);
		bool foundCollider = false;
		float minDistance = float.MaxValue;
		hit = new RaycastHit();
		for (int i = 0; i < hits.Length; ++i) {
			if (hits[i].distance < minDistance) {
				if (hits[i].transform != transform && hits[i].transform.parent != transform) {
					hit = hits[i];
					foundCollider = true;
					minDistance = hit.distance;
				} else {
					continue;
				}
			}
		}
		return foundCollider;
	}
	/// <summary>
	/// For each living player, casts a ray from the eye, aligned to the player's z, toward a point
	/// 0.1 above the player's origin. A hit counts if it strikes that player or one of its direct
	/// children and is the nearest so far. It must also be in front of the zombie, closer than
	/// seeBehindDistance, or allowed by lookBack.
	/// </summary>
	protected PlatformerController CheckSight(bool lookBack) {
		PlatformerController[] playerControllers = new PlatformerController[]{characterSon
			, characterFather};
		RaycastHit hit;
		float minDis = sightDistance;
		PlatformerController pc = null;
		for (int i = 0; i < playerControllers.Length; ++i) {
			if (playerControllers[i] == null || playerControllers[i].IsDead()) {
				continue;
			}
			Vector3 playerPosition = playerControllers[i].myTransform.TransformPoint(0, 0.1f, 0);
			Vector3 ownPosition = transform.TransformPoint(eyeOffset);
			ownPosition.z = playerPosition.z;

			Ray ray = new Ray(ownPosition, playerPosition - ownPosition);

			if (Raycast (ray, out hit, sightDistance, seeableLayers)) {
				if ((hit.transform == playerControllers[i].myTransform || hit.transform.parent == playerControllers[i].myTransform)
					&& hit.distance < minDis
					&& (lookBack || Vector3.Dot (transform.forward, playerPosition - ownPosition) > 0 || hit.distance < seeBehindDistance)) {
					pc = playerControllers [i];
					minDis = hit.distance;
					Debug.DrawRay (ownPosition, hit.point - ownPosition, Color.cyan, 0.1f);
				} else {
					Debug.DrawRay (ownPosition, hit.point - ownPosition, Color.yellow, 0.1f);
				}
			} else {
				Debug.DrawRay (ownPosition, ray.direction * sightDistance, Color.red, 0.1f);
                // With no ray hit at all, a player within twice attackDistance is still taken, at
                // eye distance.
                if (Vector3.Distance(playerControllers[i].myTransform.position, transform.position) < attackDistance * 2) {
                    float dis = Vector3.Distance(playerPosition, ownPosition);
                    minDis = dis;
                    pc = playerControllers[i];
                }
			}
		}
		// Close range overrides ray results. For example, with attackDistance 2 and the son seen
		// at 3.5, the value 3.5 < 4 triggers a rescan, and the father at an origin distance of 1.2
		// is chosen instead.
		if (minDis < attackDistance * 2) {
			for (int i = 0; i < playerControllers.Length; ++i) {
				if (playerControllers[i].IsDead()) {
					continue;
				}
				float distance = Vector3.Distance(playerControllers[i].myTransform.position, transform.position);
				if (distance < minDis) {
					pc = playerControllers[i];
					minDis = distance;
				}
			}
		}

		if (pc != null) {
			return pc;
		} else {
			return null;
		}
	}

	/// <summary>
	/// A player within twice attackDistance horizontally and within 1 vertically counts as in sight
	/// without a ray. Otherwise the ray must hit the player's own GameObject, not a child. A
	/// rayMask of 0 means seeableLayers is used.
	/// </summary>
	protected bool isPlayerInSight(PlatformerController pc, bool checkBackwards = false, int rayMask = 0) {
		if (pc.IsDead()) {
			return false;
		}
		if (Mathf.Abs(pc.myTransform.position.x - transform.position.x) < attackDistance * 2) {
			if (Mathf.Abs(pc.myTransform.position.y - transform.position.y) < 1) {
				return true;
			}
		}
		Vector3 playerPosition = pc.myTransform.TransformPoint(0, 0.1f, 0);
		Vector3 ownPosition = transform.TransformPoint(eyeOffset);
		ownPosition.z = playerPosition.z;

		Ray ray = new Ray(ownPosition, playerPosition - ownPosition);
		RaycastHit hit;

		int layers = seeableLayers;
		if (rayMask != 0) {
			layers = rayMask;
		}
		bool playerInSight = Raycast (ray, out hit, sightDistance, layers)
			&& hit.transform.gameObject == pc.gameObject
			&& (checkBackwards || (Vector3.Dot (transform.forward, playerPosition - ownPosition) > 0 || hit.distance < seeBehindDistance));
		return playerInSight;
	}

	/// <summary>
	/// Wolf instances skip the visual flip and tilt but still update facingDirection and forward.
	/// The scale flip happens only on a real change of direction, while velocity is negated on
	/// every call.
	/// </summary>
	private void Rotate(int dir) {
		if (this.tag.Equals("DEBUG")) {
			Log.Print(this, "turn");
		}
        bool dontRotate = this is Wolf;
        if (facingDirection != dir && !dontRotate) {
			CTRL_ALL.localScale = new Vector3(-CTRL_ALL.localScale.x, CTRL_ALL.localScale.y, CTRL_ALL.localScale.z);
		}
		facingDirection = dir;
		if (dir == -1) {
			transform.forward = Vector3.left;
            if (!dontRotate) {
                CTRL_ALL.localRotation = Quaternion.Euler(0, 330, 0);
            }
		} else if (dir == 1) {
			transform.forward = Vector3.right;
            if (!dontRotate) {
                CTRL_ALL.localRotation = Quaternion.Euler(0, 30, 0);
            }
		}
		velocity *= -1;
	}

	/// <summary>
	/// The impact sound plays whether or not anyone is hit. Each player within attackDamageRange
	/// that the zombie faces takes attackDamage.
	/// </summary>
	public void DealDamage() {
		footSource.Play(AttackImpactSound);
		PlatformerController[] pcs = new PlatformerController[]{PlatformerController.GetSon()
			, PlatformerController.GetFather()};
		for (int i = 0; i < 2; ++i) {
			if (Vector3.Distance(pcs[i].myTransform.position, transform.position) < attackDamageRange && isFacingPlayer(pcs[i])) {
				pcs[i].ApplyDamage(attackDamage);
			}
		}
	}

	/// <summary>
	/// Skipped during skills. On landing, a drop from lastGroundedPosition greater than
	/// lethalFallHeight kills the zombie; for example, grounded at y 10, landing at y 4 with a
	/// limit of 5 gives 6 &gt; 5. After more than 0.1 s in the air it enters Falling once and stops
	/// colliding with characters.
	/// </summary>
	void LateUpdate() {
		if (state != eState.PerformingSkill) {
			if (characterController.isGrounded) {
				if (!wasGrounded) {
					if (lastGroundedPosition.y - transform.position.y > lethalFallHeight) {
						Die();
					}
					IgnoreCharacterCollision(false);
					Idle();
				}
                inAirTime = 0;
                wasGrounded = true;
                lastGroundedPosition = transform.position;
			} else {
				if (inAirTime > 0.1f) {
					if (wasGrounded) {
						IgnoreCharacterCollision(true);
						state = eState.Falling;
						PlayAnim(AIAnimationController.Anims.Fall, AIAnimationController.PlayType.CrossFade);
					}
					wasGrounded = false;
				}
				inAirTime += Time.deltaTime;
			}
		}
		// Reapplies the barrier-ignoring layer every frame while chasing, unless the object is
		// already on IgnoreOwnBarrierLayer.
		if (state == eState.Chasing && IgnoreBarriersWhileChasing && gameObject.layer != IgnoreOwnBarrierLayer) {
			IgnoreBarrierCollision(true);
		}
	}

	/// <summary>
	/// Turning collision back on picks whichever layer the current chase state calls for.
	/// </summary>
	void IgnoreCharacterCollision(bool ignore) {
		if (ignore) {
			SetLayerRecursively(transform, LayerMask.NameToLayer("EnemyNoCollision"));
		} else {
			IgnoreBarrierCollision(state == eState.Chasing && IgnoreBarriersWhileChasing);
		}
	}

	/// <summary>
	/// Sets the layer on this transform and then, depth first, on every descendant.
	/// </summary>
	private void SetLayerRecursively(Transform tr, int layer) {
		if (this.tag == "DEBUG" && transform == tr) {
			Log.Print(this, LayerMask.LayerToName(layer));	
		}
		tr.gameObject.layer = layer;
		for (int i = 0; i < tr.childCount; ++i) {
			SetLayerRecursively(tr.GetChild(i), layer);
		}
	}

	/// <summary>
	/// The sphere above the head is red while there is a target, and the wire sphere shows the
	/// sight range around the eye.
	/// </summary>
	void OnDrawGizmosSelected() {
		Vector3 pos = transform.position + Vector3.up * 4;
		if (targetPlayer == null) {
			Gizmos.color = Color.green;
		} else {
			Gizmos.color = Color.red;
		}
		Gizmos.DrawSphere(pos, 0.3f);
		Gizmos.color = Color.cyan;
		Gizmos.DrawSphere(transform.TransformPoint(eyeOffset), 0.1f);
		Gizmos.DrawWireSphere(transform.TransformPoint(eyeOffset), sightDistance);

		Gizmos.color = Color.green;
		Gizmos.DrawSphere(transform.TransformPoint(walkCollisionCheckOffset), 0.3f);
	}

	/// <summary>
	/// Adds this ID to the persisted list once, since duplicates are skipped. EnemySpree is
	/// reported when the list holds exactly seven IDs, giving 7 / 7 * 100 = 100, and EnemyDefeat is
	/// reported on every death. IsInDanger is reset directly, without checking other zombies.
	/// </summary>
	public override void Die () {
		List<object> killedIds = EnemiesKilled;
		if (!killedIds.Contains(ID)) {
			killedIds.Add(ID);
		}
		EnemiesKilled = killedIds;
		if (killedIds.Count == 7) {
			Achievements.Report(Achievements.Achievement.EnemySpree, Mathf.Clamp(killedIds.Count / 7f * 100, 0, 100));
		}
		base.Die ();
		Achievements.Report(Achievements.Achievement.EnemyDefeat, 100);
		if (targetPlayer) {
			targetPlayer.IsInDanger = false;
		}

		destroySelf();

		Instantiate(DieParticleFX, transform.TransformPoint(eyeOffset / 2), Quaternion.identity);
	}

	void PlayRunSound() {
		PlayFootSound();
	}
}
