/*
 * Makes a spawned copy of another character ride on this one and echo its animations. Activate
 * creates the copy only once and parents it at zero offset. PlayAnimation then plays the matching
 * clip with the suffix "_hikoback" on the copy, using the requested transition.
 */
using UnityEngine;

public class CharacterCarrySkill : MonoBehaviour
{
	public GameObject OtherCharacter;

	private GameObject other;

	public bool IsActive { get; private set; }

	public void Activate()
	{
		if (!IsActive)
		{
			IsActive = true;
			other = Object.Instantiate(OtherCharacter) as GameObject;
			other.transform.parent = base.transform;
			other.transform.localPosition = Vector3.zero;
			other.transform.localRotation = Quaternion.identity;
		}
	}

	public string PlayAnimation(string anim, BaseState.TransitionMode transitionMode, float fadeTime, PlayMode playMode)
	{
		if (!IsActive)
		{
			// Inactive returns the name unchanged. Active returns the suffixed name even when the
			// clip is missing and only a warning is logged.
			return anim;
		}
		anim += "_hikoback";
		if (other.animation[anim] == null)
		{
			Debug.LogWarning("Animation " + anim + " doesn't exist on the carried character.");
			return anim;
		}
		switch (transitionMode)
		{
		case BaseState.TransitionMode.Fade:
			other.animation.CrossFade(anim, fadeTime, playMode);
			break;
		case BaseState.TransitionMode.Play:
			other.animation.Play(anim, playMode);
			break;
		case BaseState.TransitionMode.FadeQueued:
			other.animation.CrossFadeQueued(anim, fadeTime, QueueMode.CompleteOthers, playMode);
			break;
		case BaseState.TransitionMode.PlayQueued:
			other.animation.PlayQueued(anim, QueueMode.CompleteOthers, playMode);
			break;
		case BaseState.TransitionMode.PlayMix:
			// PlayMix ignores the playMode argument.
			other.animation.Play(anim);
			break;
		}
		return anim;
	}
}
