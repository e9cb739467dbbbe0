/*
 * Changes an object's transparency and its collision with the Son depending on which character is
 * active. SwitchToSon applies sonTransparency to the shader's _Alpha and, when sonCollision is
 * set, ignores collisions with the Son. SwitchToFather reverses both. ignoreState remembers the
 * last choice so that RefreshCollision can reapply it. The triggers count the Son's presence
 * across all instances and block character switching while he is inside any of them.
 */
using UnityEngine;

public class WorldVariableEntity : MonoBehaviour {

    public float sonTransparency = 1;
    public bool  sonCollision = true;
    private bool ignoreState = false;

    /// <summary>
    /// This counter is shared by every instance. A Son inside two overlapping zones gives 2, and
    /// switching is unblocked only after he leaves both. The counter is floored at 0.
    /// </summary>
    protected static int sonInside = 0;

    public void SwitchToFather() {
        if(renderer && renderer.material)
            renderer.material.SetFloat("_Alpha", 1);
        if(sonCollision) {
            ignoreState = false;
            Physics.IgnoreCollision(collider, PlatformerController.GetSon().collider, false);
        }
    }

    public void SwitchToSon() {
        if(renderer && renderer.material)
            renderer.material.SetFloat("_Alpha", sonTransparency);
        if(sonCollision) {
            ignoreState = true;
            Physics.IgnoreCollision(collider, PlatformerController.GetSon().collider, true);
        }
    }

    /// <summary>
    /// Does not check sonCollision. When sonCollision is off, ignoreState stays false, so this
    /// turns the collision on.
    /// </summary>
    public void RefreshCollision() {
        if(ignoreState) {
            Physics.IgnoreCollision(collider, PlatformerController.GetSon().collider, true);
        } else {
            Physics.IgnoreCollision(collider, PlatformerController.GetSon().collider, false);
        }
    }

    void OnTriggerEnter( Collider other ) {
        if( other.transform == PlatformerController.GetSon().myTransform ) {
            ++sonInside;
            PlatformerController.SetSwitchingBlock( true, false );
        }
    }

    void OnTriggerExit( Collider other ) {
        if( other.transform == PlatformerController.GetSon().myTransform ) {
            --sonInside;
            if(sonInside < 0)
                sonInside = 0;
            if( sonInside == 0 )
                PlatformerController.SetSwitchingBlock( false, false );
        }
    }
}
