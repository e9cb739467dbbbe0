/*
 * Builds the configuration for the "Pixel fire" element. StartVariables replaces the scripts list
 * with two script entries, the main one and its teleport counterpart, and each carries named float
 * settings with default values. The element's own name and its first script's name are the same
 * string.
 */
using Renronex;
using System.Collections.Generic;

public class CaltaLorElement : ConfigElement
{
    public CaltaLorElement()
    {
        name = "Pixel fire";
    }

    protected override void StartVariables()
    {
        // A fresh list is assigned on every call, so running this again replaces the earlier
        // entries instead of appending duplicates after them.
        scripts = new List<ScriptElement>();

        scripts.Add(GetCaltaLor());
        scripts.Add(GetTeleport());
    }

    private ScriptElement GetCaltaLor()
    {
        // Every attribute passes the same text as both of its string arguments.
        ScriptElement script = new ScriptElement
        {
            name = "Pixel fire",
            attributes = new List<ConfigAttribute>()
            {
                new ConfigAttribute(10.0f, typeof(float), "Particles flight time", "Particles flight time"), 
                new ConfigAttribute(10.0f, typeof(float), "Camera springiness", "Camera springiness"),
                new ConfigAttribute(10.0f, typeof(float), "Follow father speed", "Follow father speed")
            }
        };

        return script;
    }

    private ScriptElement GetTeleport()
    {
        ScriptElement script = new ScriptElement
        {
            name = "Pixel fire teleport",
            attributes = new List<ConfigAttribute>()
            {
                new ConfigAttribute(2.0f, typeof(float), "Min tap time", "Min tap time"), 
                new ConfigAttribute(20.0f, typeof(float), "Movement speed", "Movement speed"),
                new ConfigAttribute(1.0f, typeof(float), "PF Accumulation speed", "PF Accumulation speed"),
                new ConfigAttribute(2.0f, typeof(float), "Attraction speed", "Attraction speed")
            }
        };

        return script;
    }
}
