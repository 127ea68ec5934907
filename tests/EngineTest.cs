using System;
using System.IO;
using UnityEngine;
using UnityEngine.StandIn;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Each test starts the player afresh: an empty scene 0, its own empty prefs file, a
/// fixed random seed. A script's exception, logged to stderr as in Unity, fails the test.</summary>
public abstract class EngineTest : IDisposable
{
    protected readonly string PrefsFile = Path.Combine(Path.GetTempPath(), "prefs-" + Guid.NewGuid() + ".txt");

    readonly StringWriter scriptErrors = new StringWriter();

    protected EngineTest()
    {
        Console.SetError(scriptErrors);
        Environment.SetEnvironmentVariable("UNITY_STANDIN_PREFS", PrefsFile);
        Environment.SetEnvironmentVariable("UNITY_STANDIN_WWW_BASE", null);
        Host.Reset();
        PlayerPrefs.DeleteAll();
        UnityEngine.Random.InitState(1);
    }

    public void Dispose()
    {
        Host.Reset();
        File.Delete(PrefsFile);
        Assert.Equal("", scriptErrors.ToString());
    }
}
