/*
 * Emits a foot particle prefab, taken from the root PlatformerController's current theme, whenever
 * this trigger touches a non-trigger collider.
 */
using UnityEngine;

public class FeetParticles : MonoBehaviour
{
    public GameObject m_Particles;
    private bool m_ShouldEmit = true;

    
	private void Start()
    {
        PlatformerController pController = this.transform.root.GetComponent<PlatformerController>();
        if(!!pController)
        {
            this.m_Particles = pController.CurrentTheme.FootParticle;
        }

        // Without a prefab the component destroys itself, so no trigger handling remains.
        if(this.m_Particles == null)
        {
            DestroyImmediate(this);
        }
	}

    private void OnTriggerEnter(Collider other)
    {
        if (this.m_ShouldEmit && !other.isTrigger && !!this.m_Particles)
        {
            GameObject f = Instantiate(this.m_Particles,
                this.transform.position,
                this.transform.rotation) as GameObject;
            // Each spawned effect is parented here, so it moves with the foot.
            f.transform.parent = this.transform;
        }
    }
}
