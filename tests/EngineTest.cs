using System;
using System.IO;
using UnityEngine;
using UnityEngine.StandIn;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Each test starts the player afresh: an empty scene 0, its own empty prefs file, a
/// fixed random seed.</summary>
public abstract class EngineTest : IDisposable
{
    protected readonly string PrefsFile = Path.Combine(Path.GetTempPath(), "prefs-" + Guid.NewGuid() + ".txt");

    protected EngineTest()
    {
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
    }
}
