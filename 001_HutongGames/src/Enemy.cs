/*
 * Base enemy behaviour: holds life, damage and timing settings, picks the father or son character
 * as target, and tracks an AI state whose every change is passed to OnSwitchState. It moves the
 * body through a CharacterController or, without one, a Rigidbody. Start must run before the
 * movement and animation helpers, because it fetches the controllers, fills currentLife and picks
 * the target. Skills wrap their work in StartSkill and EndSkill so that the earlier state comes
 * back afterwards.
 */
using UnityEngine;

public class Enemy : CustomMonoBehaviour
{
    public SoundSamples takeDamageSound;
    public SoundSamples hitTargetSound;
	public SoundSamples dieSound;
	
    public enum Target
    {
        Father,
        Son,
        None,
        Auto
    }
    public Target target = Target.Son;
    public float speed = 150;
    public float life = 10;
    public float attackPower = 1;
	protected eState _state;
    public float damage = 5;
    public float waitTimeAfterHittingTarget = 2;
    public float waitTimeAfterGettingHit = 1.5f;

	protected eState state
	{
		get {
			return _state;
		}
		// Every assignment calls OnSwitchState after the field is stored, even when the value is
		// unchanged, so overrides already see the new state.
		set {
			eState prev = _state;
			_state = value;
			if (this.tag == "DEBUG")
			{
				Log.Print(this, _state.ToString());
			}
			OnSwitchState(prev, _state);
		}
	}

    [System.NonSerialized]
    public float currentLife;
    [System.NonSerialized]
    public float elapsedTimeAfterHittingTarget;
    [System.NonSerialized]
    public float elapsedTimeAfterGettingHit;

    protected PlatformerController characterFather;
    protected PlatformerController characterSon;
    protected PlatformerController characterTarget;
    public enum eState
    {
        Idle, 
        Patrol,  
        Chasing, 
        PerformingSkill, 
        Fight,
        Attack, 
        Falling,
		DashPrepare,
    }

    public CharacterController characterController {get; private set;}
    public AIAnimationController animationController {get; private set;}

    protected Vector3 velocity;

    int _facingDirection;
    public int facingDirection 
    {
        get {
            return _facingDirection;
        }
        protected set {
            _facingDirection = value;
            if (tag.Equals("DEBUG"))
            {
                Log.Print(this, "FACINGDIRECTION:" + value);
            }
        }
    }

    protected eState stateBeforeSkill;

    protected string lastSkill;

    protected virtual void Start() {
        animationController = GetComponent<AIAnimationController>();

        // Facing becomes the sign of forward x: 1 for right, -1 for anything else, including
        // exactly zero.
        facingDirection = transform.forward.x > 0 ?  1 : -1;
        currentLife = life;

        elapsedTimeAfterHittingTarget = waitTimeAfterHittingTarget;
        elapsedTimeAfterGettingHit = waitTimeAfterGettingHit;

        characterFather = PlatformerController.GetFather();
        characterSon = PlatformerController.GetSon();
        // Runs before characterController is fetched and uses only the two player references taken
        // just above.
        targetCharacterSelection();

        characterController = GetComponent<CharacterController>();
    }

    public void SetState(eState newState)
    {
        state = newState;
    }
    public eState GetState()
    {
        return state;
    }
    protected virtual void OnSwitchState(eState oldState, eState newState)
    {
    }
    public virtual void StartSkill()
    {
        // A second StartSkill before EndSkill would store PerformingSkill itself as the state to
        // return to.
        stateBeforeSkill = state;
        
        state = eState.PerformingSkill;
    }

    public virtual void EndSkill(string skill)
    {
        state = stateBeforeSkill;
        lastSkill = skill;
    }
    public void PlayAnim(AIAnimationController.Anims anim, AIAnimationController.PlayType playType = AIAnimationController.PlayType.CrossFade)
    {
        PlayAnim(anim, 1f, playType);
    }
    public void PlayAnim(AIAnimationController.Anims anim, float _speed, AIAnimationController.PlayType playType = AIAnimationController.PlayType.CrossFade)
    {
        animationController.Play(anim, playType, _speed);
    }

    protected virtual void Update () {

        // SimpleMove reads velocity as units per second and adds gravity, so a zero velocity skips
        // the call entirely.
        if(velocity != Vector3.zero) {
            characterController.SimpleMove(velocity);
        }
    }

    public void SetVelocity(Vector3 newVelocity)
    {
        this.velocity = newVelocity;
    }
   
    void cameraSwitchControl() {

        if (!characterTarget.IsControlled()) {
            Log.Print(this, "switch");
            characterTarget.SwitchControl();
        }

    }

    /// <summary>
    /// Auto and None leave characterTarget unchanged, which is null if nothing set it earlier.
    /// </summary>
    public void targetCharacterSelection() {
        switch (target){
            case Target.Father :
            characterTarget = characterFather;
            break;

            case Target.Son :
            characterTarget = characterSon;
            break;

            case Target.None: break;
        }
    }

    public void takeDamage() {

        currentLife -= damage;

        // Death needs life below zero, not at zero: with life 10 and damage 5, the first hit
        // leaves 5 and the second leaves 0, both only playing the hurt sound, and the third, at
        // -5, kills.
        if (currentLife < 0) {

            Die();
            destroySelf();

        } else {
            audio.clip = takeDamageSound.GetNext();
            audio.Play();
        }

    }

	public virtual void Die() {
		AudioManager.PlaySoundAt(dieSound.GetNext(), dieSound.Volume, audio, "Death", transform);
	}

    public bool readyToDestroy() {
        return currentLife < 0;
    }

    public virtual void destroySelf() {
        Object.Destroy(gameObject);
    }

    public void move(Vector3 _direction) {

        if (characterController != null) {
            // Here speed is scaled by frame time, unlike the per-second velocity in Update. The
            // Rigidbody fallback uses an acceleration force that ignores mass.
            characterController.SimpleMove(_direction * speed * Time.deltaTime);        
        } else {
            rigidbody.AddForce(_direction * speed * Time.deltaTime,ForceMode.Acceleration);
        }

    }

    public void translate(Vector3 _direction) {

        transform.position += _direction * speed * Time.deltaTime;

    }

}
