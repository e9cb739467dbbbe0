/*
 * Builds the input configuration. StartVariables fills a new scripts list with six script entries:
 * five gesture manager groups followed by the VJR group. Each group comes from its own private
 * method as a named set of typed attributes with default values. Unlike an element that leaves
 * setup to ConfigElement, this one overrides InitConfiguration to call StartVariables directly, so
 * the list is rebuilt whenever InitConfiguration runs. Defaults mix float, Vector2, bool and
 * Object types, and each attribute's type argument matches its default's type, with null as the
 * default for the Object slots.
 */
using UnityEngine;
using Renronex;
using System.Collections.Generic;

public class InputElement : ConfigElement
{
    public InputElement()
    {
        name = "Input";
    }

    public override void InitConfiguration()
    {
        // This calls straight through to StartVariables with no other setup, so every call
        // discards the previous scripts list and builds a new one.
        StartVariables();
    }

    protected override void StartVariables()
    {
        // Because a new list is assigned rather than the old one being cleared, any caller still
        // holding the earlier list keeps its old entries.
        scripts = new List<ScriptElement>();

        scripts.Add(GetGestureManagerScrolling());
        scripts.Add(GetBaseGestureManagerScrolling());
        scripts.Add(GetContinuousRunGMS());
        scripts.Add(GetClimbGMS());
        scripts.Add(GetPushGMS());

        scripts.Add(GetVJR());
    }

    private ScriptElement GetGestureManagerScrolling()
    {
        ScriptElement script = new ScriptElement
        {
            name = "Gesture manager",
            attributes = new List<ConfigAttribute>()
            {
                new ConfigAttribute(3500.0f, typeof(float), "Min swipe difference", "Min swipe difference"), 
                new ConfigAttribute(700.0f, typeof(float), "Min double swipe difference", "Min double swipe difference"),
                new ConfigAttribute(1f, typeof(float), "Fade out gui time", "Fade out gui time"), 
                new ConfigAttribute(5f, typeof(float), "Idle time fade out GUI", "Idle time fade out GUI")
            }
        };

        return script;
    }
    private ScriptElement GetBaseGestureManagerScrolling()
    {
        ScriptElement script = new ScriptElement
        {
            name = "Base gesture manager",
            attributes = new List<ConfigAttribute>()
            {
                new ConfigAttribute(0.75f, typeof(float), "Min super punch time", "Min super punch time"),
                new ConfigAttribute(0.05f, typeof(float), "Min continuous run", "Min continuous run"), 
                new ConfigAttribute(1.6f, typeof(float), "Continuous mode interval", "Continuous mode interval"),
                new ConfigAttribute(0.35f, typeof(float), "Min distance to ledge", "Min distance to ledge"),
                new ConfigAttribute(1.0f, typeof(float), "Max distance to ledge", "Max distance to ledge"),
                new ConfigAttribute(8.0f, typeof(float), "Swipe run distance speed", "Swipe run distance speed"),
                new ConfigAttribute(150.0f, typeof(float), "Min walk swipe distance", "Min walk swipe distance")
            }
        };

        return script;
    }
    private ScriptElement GetContinuousRunGMS()
    {
        ScriptElement script = new ScriptElement
        {
            name = "Continuous run gesture manager",
            attributes = new List<ConfigAttribute>()
            {
                new ConfigAttribute(100.0f, typeof(float), "Min swipe jump speed", "Min swipe jump speed"),
                new ConfigAttribute(new Vector2(0.01f, 0.7f), typeof(Vector2), "Auto jump intensity", "Auto jump intensity"),
                new ConfigAttribute(new Vector2(1f, 1f), typeof(Vector2), "Normal jump intensity", "Normal jump intensity")
            }
        };

        return script;
    }
    private ScriptElement GetClimbGMS()
    {
        ScriptElement script = new ScriptElement
        {
            name = "Climb gesture manager",
            attributes = new List<ConfigAttribute>()
            {
                new ConfigAttribute(0.009f, typeof(float), "Swipe climb influence", "Swipe climb influence")
            }
        };

        return script;
    }
    private ScriptElement GetPushGMS()
    {
        ScriptElement script = new ScriptElement
        {
            name = "Push gesture manager",
            attributes = new List<ConfigAttribute>()
            {
                new ConfigAttribute(10.0f, typeof(float), "Power modifier", "Power modifier"), 
                new ConfigAttribute(4.0f, typeof(float), "Power reduction", "Power reduction"),
                new ConfigAttribute(0.1f, typeof(float), "Swipe speed influence", "Swipe speed influence")
            }
        };

        return script;
    }
    private ScriptElement GetVJR()
    {
        // This group holds fourteen attributes, the largest set here. It mixes Vector2 placement
        // values, a bool, float sizes and null Object slots for the thumbstick and button images.
        ScriptElement script = new ScriptElement
        {
            name = "VJR",
            attributes = new List<ConfigAttribute>()
            {
                new ConfigAttribute(new Vector2(5.0f, 5.0f), typeof(Vector2), "Joystick position", "Joystick position"), 
                new ConfigAttribute(new Vector2(0.1f, 0.1f), typeof(Vector2), "Joystick size", "Joystick size"),
                new ConfigAttribute(new Vector2(0.0f, 0.0f), typeof(Vector2), "Dead zone", "Dead zone"), 
                new ConfigAttribute(null, typeof(Object), "Thumbstick texture", "Thumbstick texture"), 
                new ConfigAttribute(null, typeof(Object), "Thumbstick background", "Thumbstick background"),
                new ConfigAttribute(false, typeof(bool), "Normalize", "Normalize"), 
                new ConfigAttribute(0.05f, typeof(float), "Relative radius", "Relative radius"), 
                new ConfigAttribute(null, typeof(Object), "Button A up", "Button A up"),
                new ConfigAttribute(null, typeof(Object), "Button A down", "Button A down"), 
                new ConfigAttribute(null, typeof(Object), "Button B up", "Button B up"), 
                new ConfigAttribute(null, typeof(Object), "Button B down", "Button B down"),
                new ConfigAttribute(0.07f, typeof(float), "Buttons relative size", "Buttons relative size"), 
                new ConfigAttribute(new Vector2(-0.05f, -0.1f), typeof(Vector2), "Button A relative position", "Button A relative position"),
                new ConfigAttribute(new Vector2(-0.122f, -0.1f), typeof(Vector2), "Button B relative position", "Button B relative position")
            }
        };

        return script;
    }
}
