/*
 * Hides an object until enough particles hit it, then shows it for a fixed time on a separate
 * layer before hiding it again.
 */
using UnityEngine;

public class PixelRevealable : MonoBehaviour
{

    #region Inspector fields

    /// <summary>
    /// Reveal starts on the collision after this many: with 10, the 11th hit.
    /// </summary>
    public int ParticlesToReveal = 10;
    public float RevealTimeInSeconds = 5.0f;

    #endregion

    #region Fields

    private int particleCount = 0;
    private float hideTime;

    private bool revealed = false;

    #endregion

    #region Properties

    /// <summary>
    /// Follows the renderer, not the revealed flag.
    /// </summary>
    protected bool isRevealed
    {
        get { return renderer.enabled; }
    }

    #endregion

    #region Methods

    protected virtual void Start()
    {
        gameObject.layer = LayerMask.NameToLayer("PixelRevealable");
		renderer.enabled = false;
    }

    private void OnParticleCollision()
    {
        // particleCount is never reset, so after the first reveal every further hit reveals again
        // and pushes hideTime out.
        if (++particleCount > ParticlesToReveal)
        {
            hideTime = Time.time + RevealTimeInSeconds;
            Reveal();
        }
    }

    private void Update()
    {
        if (revealed && Time.time > hideTime)
        {
            Hide();
        }
    }

    private void Reveal()
    {
        if (!revealed)
        {
            revealed = true;
            renderer.enabled = true;
            gameObject.layer = LayerMask.NameToLayer("PixelRevealed");
        }
    }

    private void Hide()
    {
        revealed = false;
        renderer.enabled = false;
        gameObject.layer = LayerMask.NameToLayer("PixelRevealable");
    }

    #endregion

}
