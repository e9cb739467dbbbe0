/*
 * Saves the checkpoint reached by a level's spawn character: when that character enters the
 * trigger, this checkpoint's name is stored under a level-and-character key, and a linked
 * checkpoint can store its own too.
 */
using UnityEngine;

public class Checkpoint : MonoBehaviour
{
    public Checkpoint AlsoActivate;

    /// <summary>
    /// Names the checkpoint by its 1-based sibling position, so the third child becomes
    /// Checkpoint3.
    /// </summary>
    void _Awake()
    {
        for (int i = 0; i < transform.parent.childCount; i++)
        {
            if (transform.parent.GetChild(i) == transform)
            {
                gameObject.name = "Checkpoint" + (i + 1);
                break;
            }
        }
    }

    void OnTriggerEnter(Collider col)
    {
        PlatformerController p = col.GetComponent<PlatformerController>();

        if (p && p.name == transform.parent.GetComponent<SpawnPoint>().character.name)
        {
            // The names were just checked equal, so this key matches the one Activate builds.
            string c = Application.loadedLevelName + "_" + p.gameObject.name.ToLower();

            OneGamePrefab.Set(c, gameObject.name, false);

            if (AlsoActivate)
            {
                AlsoActivate.Activate();
            }
        }
    }

    public void Activate()
    {
        string c = Application.loadedLevelName + "_" + transform.parent.GetComponent<SpawnPoint>().character.name.ToLower();
        OneGamePrefab.Set(c, gameObject.name, true);
    }
}
