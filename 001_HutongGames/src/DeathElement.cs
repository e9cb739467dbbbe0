using System.Collections.Generic;
using UnityEngine;
using Renronex;

// Custom configuration for the death handling

#region Death

public class DeathElement : ConfigElement
{
    /// <summary>
    /// This name is what FillConfiguration matches against the name read from the file.
    /// </summary>
    public DeathElement()
    {
        name = "Death";
    }

    public override void InitConfiguration()
    {
        StartVariables();
    }

    // For setting default variables
    protected override void StartVariables()
    {
        scripts = new List<ScriptElement>();
        scripts.Add(GetDeathManager());
        scripts.Add(GetDistanceDeath());
    }

    private ScriptElement GetDeathManager()
    {
        // get default values (time to switch camera);
        // Time to switch camera, 0.5

        return new ScriptElement
        {
            name = "Death",
            attributes = new List<ConfigAttribute>
            {
                new ConfigAttribute(0.5f, typeof(float), "Time to switch camera", "Time to switch camera", true)
            }
        };
    }

    private ScriptElement GetDistanceDeath()
    {
        // get default values:
        // Max distance, 576: DieOnDistance compares it with a squared distance, so this is 24 squared
        // Min time in max distance, 2
        // Time between updates, 1.2
        // Time between ghosts activation, 4
        // Ghost hit damage, 0.25
        // Ghost 1, 2 and 3 offset, V3: 1 1 1
        // Ghost prefab, none

        return new ScriptElement
        {
            name = "Distance death",
            attributes = new List<ConfigAttribute>
            {
                new ConfigAttribute(576f, typeof(float), "Max distance", "Max distance", true),
                new ConfigAttribute(2f, typeof(float), "Min time in max distance", "Min time in max distance", true),
                new ConfigAttribute(1.2f, typeof(float), "Time between updates", "Time between updates", true),
                new ConfigAttribute(4f, typeof(float), "Time between ghosts activation", "Time between ghosts activation", true),
                new ConfigAttribute(0.25f, typeof(float), "Ghost hit damage", "Ghost hit damage", true),
                new ConfigAttribute(Vector3.one, typeof(Vector3), "Ghost 1 offset", "Ghost 1 offset", true),
                new ConfigAttribute(Vector3.one, typeof(Vector3), "Ghost 2 offset", "Ghost 2 offset", true),
                new ConfigAttribute(Vector3.one, typeof(Vector3), "Ghost 3 offset", "Ghost 3 offset", true),
                new ConfigAttribute(null, typeof(UnityEngine.Object), "Ghost prefab", "Ghost prefab", true)
            }
        };
    }
}
#endregion
