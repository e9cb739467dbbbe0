/*
 * A data-only component holding a particle transform and separate speed reductions for sliding
 * down and sliding up.
 */
using UnityEngine;

public class SlidingSurface : MonoBehaviour {


    public Transform particles;
    public float speedReductionSlideDown = 1.0f;
	public float speedReductionSlideUp = 1.0f;
}
