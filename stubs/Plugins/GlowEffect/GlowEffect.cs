// Stand-in for the glow image effect: a component on the camera whose enabled flag is kept; nothing is drawn.
using UnityEngine;

public class GlowEffect : MonoBehaviour
{
    /// <summary>The last glow effect to wake up (the one on the camera).</summary>
    public static GlowEffect Instance { get; private set; }

    private void Awake()
    {
        Instance = this;
    }
}
