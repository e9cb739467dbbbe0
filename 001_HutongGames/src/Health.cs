/*
 * Tracks a character's fractional lives, where hits lower them and time without hits restores
 * them. Fall thresholds come from the father or son configuration. AddLifes applies every change:
 * it throttles losses, clamps the result and calls OnDeath at zero, while CustomUpdate, which an
 * owner must call, regenerates one life at a time.
 */
using UnityEngine;

public class Health
{
    public float maxLifes = 3;
    public float harmfulHeight = 10;
    public float killerHeight = 30;
    private float mvLastDecrease;
    public float minTimeBetweenDecrease = 0.5f; // 500 ms

    private PlatformerController mvPlatformerController;

    /// <summary>
    /// Seconds without a hit before regeneration begins.
    /// </summary>
    public float mvStartRecover = 14;
    private float mvLastHit;
    private float mvStartRecoverTime;
    public float mRecoverTime = 2;
    private bool mvRecoverStarted;

    private float mvCurrentLifes = 3;

    public Health(PlatformerController pController)
    {
        this.mvPlatformerController = pController;

        this.mvCurrentLifes = this.maxLifes;

        ConfigurationManager cm = ConfigurationManager.GetInstance();
        ConfigurationManager.ConfigurationName cn = ConfigurationManager.ConfigurationName.SonElement;

        if(pController.IsFather())
        {
            cn = ConfigurationManager.ConfigurationName.FatherElement;
        }

        this.harmfulHeight = (float)cm.GetAttribute(cn, "Health skill", "Harmful height");
        this.killerHeight = (float)cm.GetAttribute(cn, "Health skill", "Killer height");
    }

    public void CustomUpdate()
    {
        // Once mvStartRecover seconds have passed since the last hit, a timer starts, and after
        // mRecoverTime more seconds, lives round down and gain 1, so 1.75 becomes 2. The timer
        // then restarts on the next call, giving one life about every 2 seconds until the total
        // reaches maxLifes.
        if(this.mvCurrentLifes < this.maxLifes &&
            Time.time - this.mvLastHit > this.mvStartRecover)
        {
            if(!this.mvRecoverStarted)
            {
                this.mvStartRecoverTime = Time.time;
                this.mvRecoverStarted = true;
            }
            else
            {
                if (Time.time - this.mvStartRecoverTime > this.mRecoverTime)
                {
                    this.mvCurrentLifes = Mathf.Floor(this.mvCurrentLifes) + 1;
                    this.mvRecoverStarted = false;
                }
            }
        }
    }

    public void AddLifes(float dLifes, bool falling)
    {
        // Any loss plays the sound and restarts the recovery delay, even when it falls within
        // minTimeBetweenDecrease of the previous loss and is then ignored.
        if(dLifes < 0)
        {
            if(!!this.mvPlatformerController.mHealthLoseSound)
            {
                this.mvPlatformerController.audio.PlayOneShot(this.mvPlatformerController.mHealthLoseSound);
            }
     
            this.mvLastHit = Time.time;
            this.mvRecoverStarted = false;
            if(Time.time - this.mvLastDecrease < this.minTimeBetweenDecrease)
            {
                return;
            }

            this.mvLastDecrease = Time.time;
        }

        this.mvCurrentLifes += dLifes;
        if(this.mvCurrentLifes > this.maxLifes)
        {
            this.mvCurrentLifes = this.maxLifes;
        }
        else if(this.mvCurrentLifes <= 0)
        {
            this.mvCurrentLifes = 0;
            if (falling)
            {
                this.mvPlatformerController.OnDeath(DeathReason.Falling);
            }
            else
            {
                this.mvPlatformerController.OnDeath(DeathReason.Enemy);
            }
        }

        this.UpdateGUI(false);
    }

    public void Reset()
    {
        this.mvCurrentLifes = this.maxLifes;
        this.UpdateGUI(false);
    }

    public void UpdateGUI(bool wasCharacterSwitch)
    {
    }

    /// <summary>
    /// With the default thresholds of 10 and 30, a 12-unit fall costs 1 life, while 30 or more
    /// removes maxLifes, which is always fatal.
    /// </summary>
    public void FallHit(float height)
    {
        // Your character has suffered a fall hit
        if (height >= this.killerHeight)
        {
            this.AddLifes(-this.maxLifes, true);
        }
        else if (height >= this.harmfulHeight)
        {
            this.AddLifes(-1, true);
        }
    }

    public float GetLifes()
    {
        return this.mvCurrentLifes;
    }
}
