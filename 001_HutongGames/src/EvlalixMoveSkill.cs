/*
 * Runs the inherited movement step only while the flight skill reports the character is not
 * flying.
 */
using UnityEngine;

public class EvlalixMoveSkill : MoveSkill {


    protected override void FixedUpdate() {
        if (!pController.flightSkill.isFlying) {
            base.FixedUpdate();
        }
    }
}
