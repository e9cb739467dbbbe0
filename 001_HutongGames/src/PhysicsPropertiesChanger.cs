/*
 * Changes this object's own rigidbody settings (gravity, kinematic and freeze constraints) when
 * executed, optionally after a delay and with a camera shake. Startup packs the shake settings,
 * folds the six constraint flags into one mask, and removes the component when there is no
 * rigidbody. A flag stops a second execution from starting while one is pending. Checkpoints save
 * and restore the rigidbody settings, and a rollback cancels any pending change.
 */
using System.Collections;
using UnityEngine;

public class PhysicsPropertiesChanger : AdvancedTrigger
{
    public float timeToApplyChanges;
    public bool gravity;
    public bool kinematic;
    public bool constrainXTranslation;
    public bool constrainYTranslation;
    public bool constrainZTranslation;
    public bool constrainXRotation;
    public bool constrainYRotation;
    public bool constrainZRotation;
    public bool shouldShakeCamera;
    public float shakeTime = 0.9f;
    public float shakeWidth = 0.2f;
    public float shakeFreq = 90f;
    public float shakeDecay = 5.5f;
    /// <summary>
    /// DecodeConstraints overwrites this in Startup, so the FreezeAll default is never applied.
    /// With every flag false the mask becomes None, and all freezes are lifted.
    /// </summary>
    private RigidbodyConstraints constraintsToAssign = RigidbodyConstraints.FreezeAll;
    private Rigidbody myRigidbody;
    private Vector4 cameraShakeOptions;
    private RigidbodyConstraints commitedConstraints = RigidbodyConstraints.FreezeAll;
    private bool startedCoroutine;
    private bool commitedGravity;
    private bool commitedKinematic;

    public override void EnterExecute(Collider c)
    {
        var instance = this;
        // Executions that arrive while a delayed change is still waiting are dropped, not queued.
        if (!instance.startedCoroutine)
        {
            StartCoroutine("TimedExecution");
        }
    }

    private IEnumerator TimedExecution()
    {
        startedCoroutine = true;
        if (timeToApplyChanges > 0)
        {
            yield return new WaitForSeconds(timeToApplyChanges);
        }
        if (shouldShakeCamera)
        {
            var instance = CameraShake.GetInstance();
            instance.StartShaking(cameraShakeOptions);
        }
        myRigidbody.constraints = constraintsToAssign;
        myRigidbody.useGravity = gravity;
        myRigidbody.isKinematic = kinematic;
        startedCoroutine = false;
    }

    private void OnDrawGizmos()
    {
        Gizmos.DrawIcon(transform.position, "PhysicsPropertiesChanger.tif");
    }

    public override void Startup()
    {
        myRigidbody = rigidbody;
        // Packed as width, frequency, decay and time for CameraShake.
        cameraShakeOptions = new Vector4(shakeWidth, shakeFreq, shakeDecay, shakeTime);
        DecodeConstraints();
        if (myRigidbody)
        {
            base.Startup();
        }
        else
        {
            // Without a rigidbody the component removes itself at once, and base.Startup is not
            // run.
            DestroyImmediate(this);
        }
    }

    public override void CPCommit()
    {
        base.CPCommit();
        if (myRigidbody)
        {
            commitedConstraints = myRigidbody.constraints;
            commitedGravity = myRigidbody.useGravity;
            commitedKinematic = myRigidbody.isKinematic;
        }
    }

    public override void CPRollBack()
    {
        base.CPRollBack();
        if (startedCoroutine)
        {
            // Stopping by name works because TimedExecution was started by name. The flag must be
            // cleared too, or later executions would be blocked.
            StopCoroutine("TimedExecution");
            startedCoroutine = false;
        }
        if (myRigidbody)
        {
            myRigidbody.constraints = commitedConstraints;
            myRigidbody.useGravity = commitedGravity;
            myRigidbody.isKinematic = commitedKinematic;
        }
    }

    private void DecodeConstraints()
    {
        // Example: with constrainXTranslation and constrainZRotation set, the mask is
        // FreezePositionX | FreezeRotationZ.
        constraintsToAssign = RigidbodyConstraints.None;
        if (constrainXTranslation)
        {
            constraintsToAssign |= RigidbodyConstraints.FreezePositionX;
        }
        if (constrainYTranslation)
        {
            constraintsToAssign |= RigidbodyConstraints.FreezePositionY;
        }
        if (constrainZTranslation)
        {
            constraintsToAssign |= RigidbodyConstraints.FreezePositionZ;
        }
        if (constrainXRotation)
        {
            constraintsToAssign |= RigidbodyConstraints.FreezeRotationX;
        }
        if (constrainYRotation)
        {
            constraintsToAssign |= RigidbodyConstraints.FreezeRotationY;
        }
        if (constrainZRotation)
        {
            constraintsToAssign |= RigidbodyConstraints.FreezeRotationZ;
        }
    }
}
