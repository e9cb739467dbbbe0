/*
 * Breakable entity that plays a timed destruction after a hard enough collision and can be
 * restored to a checkpoint. OnCollisionEnter starts TimedDestruction once. That coroutine plays
 * hit sound and particles and waits out the rest of destroyTimeout. It then hides every renderer,
 * makes the collider a trigger, removes the rigidbody, plays destroy effects and notifies an
 * OnObjectDestroyed component. CPCommit snapshots renderer, trigger and destroyed state;
 * CPRollBack stops a running destruction and restores that snapshot.
 */
using UnityEngine;
using System.Collections;

public class CollisionDestroyObject : Entity
{
    public float minCollisionSpeed;
    public Transform hitParticles;
    public Transform destroyParticles;
    public AudioClip hitSound;
    public AudioClip destroySound;
    public float destroyTimeout = 1.0f;
    public float hitParticlesTimeout = 0.5f;
    public float destroyParticlesTimeout = 0.5f;

    private bool coroutineStarted = false;
    private bool isDestroyed = false;

    private Renderer[] mvRenderers;
    /// <summary>
    /// Parallel to mvRenderers: each renderer's enabled flag as of the last commit.
    /// </summary>
    private bool[] mvRenderersState;
    private bool rendererState = true;
    private bool triggerState;
    private bool wasDestroyed;

	void Awake()
	{
		mvRenderers = gameObject.GetComponentsInChildren<Renderer>();

		mvRenderersState = new bool[mvRenderers.Length];
		Startup();
	}

    private void OnCollisionEnter(Collision hit)
    {
        if (!isDestroyed && !coroutineStarted)
        {
            // The threshold is compared with the squared relative speed, so minCollisionSpeed 4
            // requires a speed above 2; zero accepts any collision.
            if (minCollisionSpeed == 0 || hit.relativeVelocity.sqrMagnitude > minCollisionSpeed)
            {
                coroutineStarted = true;
                // Started by name so CPRollBack can stop it with StopCoroutine using the same
                // string.
                StartCoroutine("TimedDestruction");
            }
        }
    }

    IEnumerator TimedDestruction()
    {
        float waitForDestroy = destroyTimeout;

        Transform tmpParticles = null;

        if (audio && hitSound)
        {
            audio.Play(hitSound);
        }

        if (hitParticles)
        {
            tmpParticles = Instantiate(hitParticles, transform.position, transform.rotation) as Transform;
            tmpParticles.particleEmitter.emit = true;

            // Hit particle time counts toward destroyTimeout: with 1.0 and 0.5 the later wait
            // lasts 0.5 seconds, and it is skipped when hitParticlesTimeout reaches
            // destroyTimeout.
            waitForDestroy -= hitParticlesTimeout;
            yield return new WaitForSeconds(hitParticlesTimeout);

            Destroy(tmpParticles.gameObject);
        }

        if (waitForDestroy > 0)
        {
            yield return new WaitForSeconds(waitForDestroy);
        }
        renderer.enabled = false;
		for (int i = mvRenderers.Length - 1; i >= 0; --i)
		{
			mvRenderers[i].enabled = false;
		}
		collider.isTrigger = true;
        Destroy(rigidbody);

        if (audio && destroySound)
        {
            audio.Play(destroySound);
        }

        if (destroyParticles)
        {
            tmpParticles = Instantiate(destroyParticles, transform.position, transform.rotation) as Transform;
            tmpParticles.particleEmitter.emit = true;
            yield return new WaitForSeconds(destroyParticlesTimeout);
            Destroy(tmpParticles.gameObject);
        }

        // isDestroyed is only set after every wait; during the sequence, coroutineStarted is what
        // blocks further collisions.
        isDestroyed = true;
        coroutineStarted = false;

        // check FSM
        OnObjectDestroyed onDestroyFSMEvent = GetComponent<OnObjectDestroyed>();
        if (onDestroyFSMEvent)
        {
            onDestroyFSMEvent.Object_OnDestroy(null);
        }
    }

    public override void Startup()
    {
        base.Startup();
    }

    public override void CPCommit()
    {
        base.CPCommit();

		rendererState = renderer.enabled;
		triggerState = collider.isTrigger;

		wasDestroyed = isDestroyed;
		for (int i = mvRenderers.Length - 1;i >= 0 ;--i )
		{
			mvRenderersState[i] = mvRenderers[i].enabled;
		}
    }

    public override void CPRollBack()
    {
        // A rollback mid-destruction halts the sequence before the snapshot is restored, so the
        // coroutine cannot hide the object again afterwards.
        if (coroutineStarted)
        {
            StopCoroutine("TimedDestruction");
            coroutineStarted = false;
        }
        base.CPRollBack();

        renderer.enabled = rendererState;
        collider.isTrigger=  triggerState;

        isDestroyed = wasDestroyed;
		for (int i = mvRenderers.Length - 1; i >= 0; --i)
		{
			mvRenderers[i].enabled = mvRenderersState[i];
		}
    }
}
