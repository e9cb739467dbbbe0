using UnityEngine;

/// <summary>
/// Plays an enemy's clips on the Animation component of the same object. Each Anims value plays the
/// clip of the same name, e.g. Anims.LeftPunch plays "LeftPunch".
/// </summary>
public class AIAnimationController : MonoBehaviour
{
    public enum Anims
    {
        Idle,
        Walk,
        Run,
        Fall,
        AttackPrepare,
        LeftPunch,
        ChasePrepare
    }

    public enum PlayType
    {
        CrossFade,
        Play
    }

    /// <summary>
    /// Length of a cross-fade, in seconds.
    /// </summary>
    public float crossFadeTime = 0.3f;

    /// <summary>
    /// CrossFade blends from the clips playing now; Play starts the clip over at once and stops the
    /// others. The speed scales the clip's playback, e.g. 2 plays it twice as fast.
    /// </summary>
    public void Play(Anims anim, PlayType playType, float speed)
    {
        string clip = anim.ToString();

        animation[clip].speed = speed;

        if (playType == PlayType.Play)
        {
            animation.Stop(clip);
            animation.Play(clip);
        }
        else
        {
            animation.CrossFade(clip, crossFadeTime);
        }
    }

    /// <summary>
    /// The clip's length in seconds at normal speed.
    /// </summary>
    public float GetAnimLength(Anims anim)
    {
        return animation[anim.ToString()].length;
    }
}
