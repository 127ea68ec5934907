/*
 * Checks the menu's update prompt by pointing WWW at the address UpdateServer.Start returns, or at
 * nothing, and stepping frames until the answer arrives. BuildUpdater creates UpdaterScript with
 * its prompt, a versions text nested in the prompt and a checking text, and the check begins on
 * the first Step. The tests compare the served latest version with the running 1.0, then drive
 * yesClick and noClick across platforms and read the URLs and the quit flag the host records.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Threading;
using UnityEngine;
using UnityEngine.StandIn;
using UnityEngine.UI;
using Xunit;

/// <summary>J2: the update check of the menu scene (UpdaterScript) against the replacement server.</summary>
public class UpdateCheckTests : EngineTest
{
    /// <summary>
    /// Started lazily and shared by every test that needs it; its address becomes the WWW base.
    /// </summary>
    static readonly Lazy<string> Server = new Lazy<string>(UpdateServer.Start);
    UpdaterScript script;

    void BuildUpdater(bool serverUp)
    {
        // Null clears the variable, so the request has no server to reach.
        Environment.SetEnvironmentVariable("UNITY_STANDIN_WWW_BASE", serverUp ? Server.Value : null);
        script = new GameObject("Updater", typeof(UpdaterScript)).GetComponent<UpdaterScript>();
        script.updater = new GameObject("Prompt");
        script.updater.transform.parent = script.transform;
        script.versions = new GameObject("Versions", typeof(Text)).GetComponent<Text>();
        script.versions.transform.parent = script.updater.transform;
        script.checking = new GameObject("Checking", typeof(Text)).GetComponent<Text>();
    }

    // WWW is answered off the frame loop: run frames until the checking text hides (at most 5 s).
    void RunUntilAnswered()
    {
        var clock = Stopwatch.StartNew();
        Host.Step();
        // The loop ends once the checking text is hidden, whatever the answer, so the assertion
        // below fails only on a timeout.
        while (script.checking.transform.localScale != Vector3.zero && clock.Elapsed.TotalSeconds < 5)
        {
            Thread.Sleep(5);
            Host.Step();
        }
        Assert.Equal(Vector3.zero, script.checking.transform.localScale);
    }

    [Fact]
    public void ADifferingServedVersionShowsThePromptNoHidesItYesOpensTheZipAndQuits()
    {
        BuildUpdater(true);
        RunUntilAnswered();
        // The served 1.1 differs from the running 1.0, so the prompt shows.
        Assert.Equal(Vector3.one, script.updater.transform.localScale);
        Assert.Equal("Current version: 1.0" + Environment.NewLine + "Latest version: 1.1", script.versions.text);
        script.noClick();
        Assert.Equal(Vector3.zero, script.updater.transform.localScale);
        Assert.False(Host.HasQuit);
        // Application.platform is settable here and decides which download yesClick opens.
        Application.platform = RuntimePlatform.WindowsPlayer;
        script.yesClick();
        Assert.EndsWith("_Windows_1.1.zip", Assert.Single(Host.OpenedUrls));
        Assert.True(Host.HasQuit);
    }

    [Fact]
    public void InFinnishThePromptIsFinnishAndEachPlatformGetsItsDownload()
    {
        PlayerPrefs.SetInt("Language", 1);
        BuildUpdater(true);
        RunUntilAnswered();
        Assert.Equal("Nykyinen versio: 1.0" + Environment.NewLine + "Uusin versio: 1.1", script.versions.text);
        Application.platform = RuntimePlatform.Android;
        script.yesClick();
        Application.platform = RuntimePlatform.WindowsEditor;
        // WindowsEditor gets the same zip as a player build, unless dataPath looks like an
        // installed build.
        script.yesClick();
        // The installed build runs from "<name>_Data", <name> as in the zip's file name.
        string zip = Path.GetFileName(Host.OpenedUrls[1]), dataPath = Application.dataPath;
        // dataPath is global state, so the finally block restores it even if the click throws.
        try
        {
            Application.dataPath = "C:/Games/" + zip.Replace("_Windows_1.1.zip", "_Data");
            script.yesClick();
        }
        finally { Application.dataPath = dataPath; }
        Assert.EndsWith("_Mobile_1.1.apk", Host.OpenedUrls[0]);
        Assert.EndsWith("_Windows_1.1.zip", Host.OpenedUrls[1]);
        Assert.EndsWith("/" + zip.Replace("_Windows_1.1.zip", "_1.1_setup.exe"), Host.OpenedUrls[2]);
    }

    [Fact]
    public void TheSameVersionOrNoServerShowsNoPrompt()
    {
        // The served version comes from this file beside the test binaries; it is set to match the
        // running version and put back afterwards.
        string data = Path.Combine(AppContext.BaseDirectory, "latest-version.txt");
        string served = File.ReadAllText(data);
        try
        {
            File.WriteAllText(data, "1.0\n");
            BuildUpdater(true);
            RunUntilAnswered();
            Assert.Equal(Vector3.zero, script.updater.transform.localScale);
            Assert.Equal("", script.versions.text);
        }
        finally { File.WriteAllText(data, served); }

        // Reset before rebuilding without a server, so nothing from the first half carries over.
        Host.Reset();
        BuildUpdater(false);
        // A failed request must still hide the checking text for this to pass.
        RunUntilAnswered();
        Assert.Equal(Vector3.zero, script.updater.transform.localScale);
        Assert.Equal("", script.versions.text);
    }

    [Fact]
    public void BackFromAnotherSceneThereIsNoCheck()
    {
        // With NewTimePlaying3 at 0 the script ends up disabled, with both texts hidden and no
        // prompt.
        PlayerPrefs.SetInt("NewTimePlaying3", 0);
        BuildUpdater(true);
        Host.Step();
        // Gives any request time to answer before more frames, so a late answer would still show
        // up in the assertions.
        Thread.Sleep(200);
        Host.Run(5);
        Assert.False(script.enabled);
        Assert.Equal(Vector3.zero, script.checking.transform.localScale);
        Assert.Equal(Vector3.zero, script.updater.transform.localScale);
        Assert.Equal("", script.versions.text);
    }
}
