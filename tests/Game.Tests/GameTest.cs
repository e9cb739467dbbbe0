// Test setup: the engine stand-in keeps static state, so tests run one at a time, each from a fresh engine.
using System;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public abstract class GameTest : IDisposable
{
    protected GameTest()
    {
        Host.Reset();
    }

    public virtual void Dispose()
    {
        Host.Reset();
    }

    /// <summary>
    /// A flat level of the demo's (ground from -200 to 200, the father at 0, the son at sonX),
    /// stepped until MainFlow has started it with the father controlled. Neither character
    /// follows the other unless a test sets it.
    /// </summary>
    protected static void StartLevel(float sonX = -3f, bool canJump = false)
    {
        foreach (SpawnPoint point in DemoLevel.Flat(-200f, 200f, 0f, sonX))
            point.character.isFollowing = false;
        // MainFlow has just made the level's configuration; the characters read it when they start.
        if (canJump)
            SetConfig(ConfigurationManager.ConfigurationName.FatherElement, "Move skill", "Can jump", true);
        StepUntil(() => MainFlow.Initialized, 60);
        Host.Step(30);
        Assert.True(PlatformerController.GetControlled().IsFather());
    }

    protected static void StepUntil(Func<bool> done, int maxFrames)
    {
        for (int i = 0; i < maxFrames && !done(); i++)
            Host.Step(1);
    }

    protected static void SetConfig(ConfigurationManager.ConfigurationName element, string script, string attribute, object value)
    {
        foreach (Renronex.ConfigElement.ScriptElement s in ConfigurationManager.GetInstance().GetConfiguration(element).scripts)
        {
            if (s.name != script)
                continue;
            foreach (ConfigAttribute a in s.attributes)
            {
                if (a.name == attribute)
                    a.attrValue = value;
            }
        }
    }
}
