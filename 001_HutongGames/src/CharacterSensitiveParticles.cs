/*
 * Switches child particle emitters according to which character is controlled: off for the father,
 * on otherwise. Start collects emitters from the object and its children, and destroys the object
 * if there are none. A coroutine then polls each frame until the switch manager and a controlled
 * character both exist. It subscribes SwitchFunction to character switches and applies the initial
 * state.
 */
using UnityEngine;
using System.Collections;

public class CharacterSensitiveParticles : MonoBehaviour
{
	private ParticleEmitter[] mEmitters;

    void Start()
    {
        mEmitters = transform.GetComponentsInChildren<ParticleEmitter>();
        if (mEmitters.Length == 0)
        {
            Debug.Log(name + ": CharacterSensitiveParticles needs an object with a particle emitter or a direct child with particle emitter");
            DestroyImmediate(gameObject);
        }

        StartCoroutine(WaitForInit());
    }

    IEnumerator WaitForInit()
    {
        while (SwitchSensitiveManager.GetInstance() == null)
        {
            yield return null;
        }
        // The subscription comes before the wait for a controlled character, so a switch during
        // that wait already reaches SwitchFunction.
        SwitchSensitiveManager.OnCharacterSwitch += SwitchFunction;

        while (PlatformerController.GetControlled() == null)
        {
            yield return null;
        }

        if (PlatformerController.GetControlled().IsFather())
        {
            for (int i = mEmitters.Length - 1; i >= 0; --i )
            {
                mEmitters[i].emit = false;
            }
        }
        else
        {
            for (int i = mEmitters.Length - 1; i >= 0; --i)
            {
                mEmitters[i].emit = true;
            }
        }
    }

    public void SwitchFunction(bool father)
    {
        if (father)
        {
            for (int i = mEmitters.Length - 1; i >= 0; --i)
            {
                // Emitters collected in Start may have been destroyed since, so each is checked
                // before use.
                if (mEmitters[i] != null)
                {
                    mEmitters[i].emit = false;
                }
            }
        }
        else
        {
            for (int i = mEmitters.Length - 1; i >= 0; --i)
            {
                if (mEmitters[i] != null)
                {
                    mEmitters[i].emit = true;
                }
            }
        }        
    }
}
