/*
 * Data-only component flagging whether the object can be reverse-climbed.
 */
using UnityEngine;

public class Climbable : MonoBehaviour 
{
    public bool canBeReverseClimbed = true;   
}
