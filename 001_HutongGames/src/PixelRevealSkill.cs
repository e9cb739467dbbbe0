/*
 * Spawns a main orb at an offset from the player on Start, links the orb back to this component,
 * and exposes the player, the orb's target position and the closest reveal orb.
 */
using UnityEngine;

public class PixelRevealSkill : MonoBehaviour {

    public ParticleSystem HaloParticles;
    public float StartGlowDistance = 40.0f;
    public float FullGlowDistance = 5.0f;
    public float OrbEdgeLimit = 0.1f;
    public float OrbCameraFollowLimit = 0.2f;
    public float OrbCameraFollowDamping = 10.0f;

    public GameObject MainOrb;
    public Vector3 MainOrbOffset;

    private MainOrb mainOrb;
    private PlatformerController pc;

    public float ClosestOrbDistance {
        get;
        set;
    }

    public PixelRevealOrb ClosestOrb {
        get;
        set;
    }

    public PlatformerController Player {
        get {
            return pc;
        }
    }

    private void Start() {
        // Starts at the largest float so any measured distance replaces it.
        ClosestOrbDistance = float.MaxValue;
        pc = GetComponent<PlatformerController>();
        // pc must be set first, because MainOrbTargetPosition reads the player's transform.
        mainOrb = (Instantiate(MainOrb, MainOrbTargetPosition, Quaternion.identity) as GameObject).GetComponent<MainOrb>();
        mainOrb.RevealSkill = this;
    }

    public void Disable() {
        if (mainOrb) {
            mainOrb.Disable();
        }
    }

    public Vector3 MainOrbTargetPosition {
        get {
            // Without a player transform, the target falls back to the world origin.
            if (pc.myTransform == null){
                return Vector3.zero;
            }
            return pc.myTransform.TransformPoint(MainOrbOffset);
        }
    }

    public MainOrb GetMainOrb() {
        return mainOrb;
    }

    void OnDrawGizmosSelected() {
        Gizmos.color = Color.blue;
        // Shows the orb offset in the editor when the object is selected.
        Gizmos.DrawSphere(transform.TransformPoint(MainOrbOffset), 0.2f);
    }
}
