// Test setup: the engine stand-in keeps static state, so tests run one at a time, each from a fresh engine.
[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

public abstract class GameTest : System.IDisposable
{
    protected GameTest()
    {
        UnityEngine.Host.Reset();
    }

    public virtual void Dispose()
    {
        UnityEngine.Host.Reset();
    }
}
