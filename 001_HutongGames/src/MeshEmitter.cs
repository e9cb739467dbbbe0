/*
 * When the first CharacterController enters its trigger, spawns copies of objecToEmit one at a
 * time with a pause between them. Each copy gets a velocity along the normalized direction and a
 * DestroyMe component that ends it after meshLife. The executed flag is never reset, so this fires
 * once per instance.
 */
using UnityEngine;
using System.Collections;

public class MeshEmitter : MonoBehaviour {

    public Transform objecToEmit;
    private bool executed;
    public float timeBetweenEmissions = 1.0f;
    public int maxEmissions = 10;
    public Vector3 direction = Vector3.left;
    public float initialSpeed = 10.0f;
    public float meshLife = 2.0f;

	void Awake () {
        // Normalizing means initialSpeed alone sets the speed of each copy.
        direction.Normalize();
	}

    void OnTriggerEnter(Collider c) {
        if(c.GetType() == typeof(CharacterController) && !executed) {
            executed = true;
            StartCoroutine("Emit");
        }
    }

    /// <summary>
    /// Counts from 1 up to maxEmissions. With 10, top is 11 and ten copies are made. With 0, the
    /// loop never runs.
    /// </summary>
    IEnumerator Emit() {
        int numEmissions = 1;
        int top = maxEmissions + 1;
        while(numEmissions != top) {
            Transform go = Instantiate(objecToEmit, transform.position, transform.rotation) as Transform;
            DestroyMe dm = go.gameObject.AddComponent(typeof(DestroyMe)) as DestroyMe;
            if (go.rigidbody)
                go.rigidbody.velocity = direction*initialSpeed;
            dm.StartProcess(meshLife);
            
            ++numEmissions;
        
            yield return new WaitForSeconds(timeBetweenEmissions);
        }
    }

    void OnDrawGizmos() {
        Gizmos.DrawIcon(transform.position, "MeshEmitter.tif");
    }

    void OnDrawGizmosSelected() {

        // Draws the emission direction as a three-unit ray.
        Gizmos.DrawRay(transform.position, direction * 3.0f);
    }
}
