/*
 * A debug MonoBehaviour that collects the names of every state in the legacy Animation component
 * and lets the user step through them. Three OnGUI buttons step back, replay the current entry and
 * step forward, wrapping around at both ends of the list.
 */
using UnityEngine;
using System.Collections.Generic;

public class PlayAllAnims : MonoBehaviour 
{
    private List<string> anims;
    private int index;
	// Use this for initialization
	void Start ()
	{
        anims = new List<string>();
        // The names are gathered once in Start, so states added to the component later do not
        // appear in the list.
        foreach(AnimationState anim in animation)
        {
            anims.Add(anim.name);
        }

        // index starts at its default of 0, so the first listed state plays. An Animation with no
        // states leaves the list empty, and indexing it throws.
        animation.Play(anims[index]);
	}

    private void OnGUI()
    {
        if (GUI.Button(new Rect(10, 10, 50, 48), "<"))
        {
            index--;
            if(index < 0)
            {
                // Stepping back from the first entry wraps to the last one, for example from 0 to
                // Count - 1.
                index = anims.Count - 1;
            }
            playAnim(anims[index]);
        }

        // The label shows the current default clip, which playAnim keeps in step with index.
        if (GUI.Button(new Rect(60, 10, 200, 48), animation.clip.name))
        {
            animation.Play(anims[index]);
        }

        if (GUI.Button(new Rect(260, 10, 50, 48), ">"))
        {
            index++;
            if (index >= anims.Count)
            {
                index = 0;
            }
            playAnim(anims[index]);
        }
    }

    private void playAnim(string n)
    {
        // The default clip is switched before the parameterless Play, so the middle button's label
        // reflects the selection.
        animation.clip = animation[n].clip;
        animation.Play();
    }
}
