using UnityEngine;
using System.Collections;

/// <summary>
/// Knocks the character back from whatever hit it: after the reaction's delay the hit clip plays
/// and the character slides away from the source, slowing to a stop.
/// </summary>
public class HitReactionSkill : MonoBehaviour
{
    /// <summary>
    /// One kind of hit: its clip, how long after the attack starts it lands, and the push.
    /// </summary>
    [System.Serializable]
    public class HitReaction
    {
        public string Animation = "hitReaction";
        public float Delay = 0.5f;
        public float PushSpeed = 6f;
        public float Duration = 0.4f;
    }

    /// <summary>
    /// The Yeti's punch; its delay is the time from the start of the Yeti's attack to the blow
    /// landing (its preparation, then the punch clip's hit).
    /// </summary>
    public HitReaction YetiHitReaction = new HitReaction();

    public void PlayHitReaction(HitReaction reaction, Transform source)
    {
        // A new hit replaces the one still playing.
        StopAllCoroutines();
        StartCoroutine(React(reaction, source));
    }

    IEnumerator React(HitReaction reaction, Transform source)
    {
        if (reaction.Delay > 0)
            yield return new WaitForSeconds(reaction.Delay);

        if (animation && animation[reaction.Animation])
            animation.CrossFade(reaction.Animation, 0.1f, PlayMode.StopAll);

        // Away from the source along x; a source straight above counts as on the left.
        CharacterController controller = GetComponent<CharacterController>();
        float direction = transform.position.x < source.position.x ? -1f : 1f;
        float elapsed = 0f;
        while (elapsed < reaction.Duration)
        {
            float speed = reaction.PushSpeed * (1f - elapsed / reaction.Duration);
            controller.Move(new Vector3(direction * speed * Time.deltaTime, 0f, 0f));
            elapsed += Time.deltaTime;
            yield return null;
        }
    }
}
