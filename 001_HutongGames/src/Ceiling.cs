/*
 * Data-only component with flags allowing climbing from left and right.
 */
using UnityEngine;

public class Ceiling : MonoBehaviour 
{
    public bool climbLeft = true;
    public bool climbRight = true;    
}
