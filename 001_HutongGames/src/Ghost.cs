/*
 * Ghost enemy that the player damages by holding a tap on it, and that flees and fades away once
 * near the father or an active repel trigger. Each Update does the camera switch and the flee
 * check, then tap input, hit handling and the base update unless fleeing. A static count and, for
 * spawned ghosts, the GhostSpawner list track living ghosts. When count drops to zero at a
 * non-spawned ghost's death with blockCameraSwitching set, the switching block is lifted. While a
 * spawned ghost is being hit, its target character loses player control.
 */
using UnityEngine;
using System.Collections;

public class Ghost : DistanceEnemy {

    [HideInInspector]
    public bool createdBySpawner = false;
    public bool blockCameraSwitching = false;

    public bool deathByFather = true;
    public float deathByFatherDistance = 2.0f;
    public bool switchCameraOn = true;

    public float gettingHitRadius = 2.0f;

    public GameObject AttackVisualFX;
    public float FXScaleFullhealthMin = 0.5f;
    public float FXScaleFullhealthMax = 0.7f;
    public float FXScaleLowhealthMin = 1f;
    public float FXScaleLowhealthMax = 1.5f;
    public float FXOpacityFullhealthMin = 0.3f;
    public float FXOpacityFullhealthMax = 0.7f;
    public float FXOpacityLowhealthMin = 0.5f;
    public float FXOpacityLowealthMax = 1.0f;
    public bool FXAnimateScale = false;
    public bool FXAnimateOpacity = false;
    public AnimationCurve FXStrengthCurve = AnimationCurve.Linear(0, 0, 1, 1);

    public float FXPulseFullhealthFrq = 1.0f;
    public float FXPulseLowhealthFrq = 3.0f;
    public AnimationCurve FXFrequencyCurve = AnimationCurve.Linear(0, 0, 1, 1);

    public float FXFadeOutTime = 1.0f;
    public bool DeathByRepellant = false;
    public float DeathByRepellantDistance = 10.0f;

	private float fadeOutTime = 5;
    private bool startFadeOut = false;

    public float RunAwaySpeedMultipier = 2.0f;

    public static int count = 0;

    private GameObject attackVisualFX;
    private bool startHitting = false;

    private Transform fadeOutFrom;

    protected override void Start() {

        count++;
		
		if(createdBySpawner)
			GhostSpawner.AddGhost(this);

        base.Start();
    }

	protected override void Update () {
        if (HUDManager.Paused)
            return;

        // When the target is dead, both the shared count and the spawner list are reset, and no
        // camera switch is done that frame.
        if (getCharacterTarget().IsDead())
        {
            Ghost.count = 0;       
            GhostSpawner.Ghosts.Clear();
        }
        else
        {
            switchCameraController();
        }

        moveAway();

        // A fleeing ghost ignores taps and skips the base update. If it was being hit, control is
        // handed back to the target once.
        if (startFadeOut)
        {
            if (startHitting && createdBySpawner)
            {
                startHitting = false;
                getCharacterTarget().SetControllable(true, true);
            }
            return;
        }

        checkInput();
        gotHit();

        base.Update();
    }

    protected override void DoAttackVisuals()
    {
        if (!attackVisualFX)
            attackVisualFX = Instantiate(AttackVisualFX) as GameObject;

        Transform fx = attackVisualFX.transform;

        fx.transform.position = characterTarget.myTransform.position + Vector3.up + Vector3.back * 4;
        fx.transform.up = Camera.main.transform.position - attackVisualFX.transform.position;

        float lifes = characterTarget.health.GetLifes();
        // danger is 0 at full health and 1 at zero lives. With maxLifes 3 and 1 life left it is
        // about 0.67.
        float danger = Mathf.InverseLerp(characterTarget.health.maxLifes, 0, lifes);
        float strength = FXStrengthCurve.Evaluate(danger);
        float freq = Mathf.Lerp(FXPulseFullhealthFrq, FXPulseLowhealthFrq, FXFrequencyCurve.Evaluate(danger));

        // The cosine runs from -1 to 1, but Mathf.Lerp clamps its factor, so for the negative half
        // of each pulse the value sits at the minimum.
        float scale = Mathf.Cos(2 * Mathf.PI * Time.time * freq);

        if (FXAnimateScale)
        {
            float minA = Mathf.Lerp(FXScaleFullhealthMin, FXScaleLowhealthMin, strength);
            float maxA = Mathf.Lerp(FXScaleFullhealthMax, FXScaleLowhealthMax, strength);
            fx.localScale = Vector3.one * Mathf.Lerp(minA, maxA, scale);
        }

        if (FXAnimateOpacity)
        {
            float minA = Mathf.Lerp(FXOpacityFullhealthMin, FXOpacityLowhealthMin, strength);
            float maxA = Mathf.Lerp(FXOpacityFullhealthMax, FXOpacityLowealthMax, strength);
            SetFXAlpha(Mathf.Lerp(minA, maxA, scale));
        }
    }

    protected override void OnTargetDeath()
    {
        if (attackVisualFX && attackVisualFX.particleSystem)
        {
            attackVisualFX.particleSystem.Stop(true);
        }
        Object.DestroyObject(attackVisualFX, 2.0f);

    }

    IEnumerator FadeOutFX()
    {
        float start = Time.time;
        float ratio = 0;
        // ratio climbs from 0 to 1 over FXFadeOutTime seconds, so alpha falls linearly from 1.
        while((ratio = Mathf.InverseLerp(0, FXFadeOutTime, Time.time - start)) < 1)
        {
            SetFXAlpha(1-ratio);
            yield return 0;
        }
    }

    void SetFXAlpha(float a)
    {
        Material m = attackVisualFX.renderer.material;
        Color c = m.GetColor("_TintColor");
        c.a = a;
        m.SetColor("_TintColor", c);
    }

    void checkInput()
    {
        Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
        Vector3 position = ray.origin;
        // The mouse ray origin is flattened to z 0 and then measured against the ghost's position.
        position.z = 0;
        if(GestureManager.GetCurrent().TapDown(0) && Vector3.Distance(position,this.transform.position) < gettingHitRadius)
        {
            startHitting = true;
        }
        else if(GestureManager.GetCurrent().TapUp(0) && startHitting)
        {
            startHitting = false;
            Debug.Log(getCharacterTarget().GetState());
        }
    }

    void gotHit() {
        // canAttack is set back to true every frame and cleared only while the tap is held.
        canAttack = true;
        if (startHitting)
        {
            if (createdBySpawner)
            {
                getCharacterTarget().SetControllable(false, true);
                GestureManager.GetCurrent().Reset();
            }
            canAttack = false;
			// One hit lands per waitTimeAfterGettingHit of holding. With 1.5 s, damage 5 and life
			// 10, hits come at 1.5, 3 and 4.5 s, and the third kills. The timer is not refilled
			// when the tap ends, so held time carries over to the next tap.
			elapsedTimeAfterGettingHit -= Time.deltaTime;
       	 
			if (elapsedTimeAfterGettingHit < 0)
				{
                elapsedTimeAfterGettingHit = waitTimeAfterGettingHit;
                takeDamage();                
				// takeDamage has already called destroySelf, but Unity removes the object only at
				// the end of the frame, so this bookkeeping still runs.
				if(readyToDestroy()) {
                    count--;
					if(createdBySpawner)
					{
                        getCharacterTarget().SetControllable(true, true);
						GhostSpawner.RemoveGhost(this);				
					}
                    else if (count <= 0 && blockCameraSwitching)
                    {
                        PlatformerController.SetSwitchingBlock(false, false);
                    }
				}
            }
        }
        else if(createdBySpawner)
        {
            getCharacterTarget().SetControllable(true, true);
        }
        
    }

    void moveAway() {

        if (DeathByRepellant)
        {
            // The first trigger in range, in list order, becomes the flee origin, because later
            // triggers see startFadeOut already set. The father is checked afterwards, so any
            // trigger wins over him.
            for (int i = 0; i < GhostRepelTrigger.AllTriggers.Count; i++)
            {
                if (GhostRepelTrigger.AllTriggers[i].gameObject.activeInHierarchy &&
                   getDistance(GhostRepelTrigger.AllTriggers[i]) < DeathByRepellantDistance &&
                   !startFadeOut)
                {
                    startFadeOut = true;
                    fadeOutFrom = GhostRepelTrigger.AllTriggers[i];
                }
            }
        }

        if (deathByFather && getDistance(characterFather.myTransform) < deathByFatherDistance && !startFadeOut) {
            startFadeOut = true;
            fadeOutFrom = characterFather.myTransform;
        }
        fadeOut();
    }

    void fadeOut() {

        if (!startFadeOut)
            return;

        // fadeOutTime starts at 5, so the ghost flees for about 4 s unchanged. Over the last
        // second its alpha fades from 0.5 to 0, and it is destroyed once the timer passes zero.
        fadeOutTime -= Time.deltaTime;

        if (fadeOutTime < 1) {

            Renderer[] renderer = GetComponentsInChildren<Renderer>();
            foreach(Renderer r in renderer)
            {
                Color color = r.material.GetColor("_TintColor");
                color.a = fadeOutTime / 2;
                r.material.SetColor("_TintColor", color);
            }

        }

		if (fadeOutTime < 0) {

            destroySelf();
			count--;
			if(createdBySpawner)
				GhostSpawner.RemoveGhost(this);	
            else if (count <= 0 && blockCameraSwitching)
            {
                PlatformerController.SetSwitchingBlock(false, false);
            }

        } else {
            move(- getDirection(fadeOutFrom) * RunAwaySpeedMultipier);
        }

    }

    public void switchCameraController() {

        // Happens at most once, and only for a non-spawned ghost, because switchCamera clears
        // switchCameraOn. It switches when the camera follows the character this ghost does not
        // target.
        if (switchCameraOn && !createdBySpawner) {

            if((target == Target.Son) && CameraController.GetInstance() != null && CameraController.GetInstance().currentTargetMode == CameraController.TargetMode.Father)
            {
                switchCamera();
            }else if((target == Target.Father) && CameraController.GetInstance() != null && CameraController.GetInstance().currentTargetMode == CameraController.TargetMode.Son)
            {
                switchCamera();
            }

        }
    }

    void switchCamera()
    {
        PlatformerController.SwitchCharactersControl();
        switchCameraOn = false;
        
        if (blockCameraSwitching)
        {
            PlatformerController.SetSwitchingBlock(true, false);
        }
    }
}
