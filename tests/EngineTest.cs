using System;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each test starts from a reset engine with the example's scenes registered, and fails if a
/// script threw on the way.
/// </summary>
public abstract class EngineTest : IDisposable
{
    protected EngineTest()
    {
        EngineHost.Reset();
        Scenes.Register();
    }

    public void Dispose()
    {
        Assert.Empty(EngineHost.Exceptions);
    }
}
