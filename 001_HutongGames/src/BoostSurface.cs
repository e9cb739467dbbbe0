/*
 * Data-only component: per-direction boost flags and two increment values.
 */
using UnityEngine;

public class BoostSurface : MonoBehaviour
{
    public bool boostFromRight;
    public float sonIncrement = 0.4f;
    public float fatherIncrement = 0.4f;
    public bool boostFromLeft = true;
}
