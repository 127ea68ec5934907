/*
 * Builds the menu intro by hand, wires its objects into LogoSC, then steps frames with Host and
 * checks which objects are active and which Stage the script has reached. Each test calls
 * BuildMenu before stepping any frame. Three paths are covered: the full fade sequence, a click
 * that skips it, and a saved pref that bypasses it.
 */
using UnityEngine;
using UnityEngine.StandIn;
using UnityEngine.UI;
using Xunit;

/// <summary>J1: the intro of the menu scene (LogoSC).</summary>
public class IntroTests : EngineTest
{
    LogoSC logo;
    GameObject updater, music;

    /// <summary>
    /// The panel starts inactive so that the first assertion shows the script switching it on.
    /// </summary>
    void BuildMenu()
    {
        var panel = new GameObject("Panel", typeof(RectTransform), typeof(Image));
        panel.SetActive(false);
        logo = new GameObject("Logo", typeof(LogoSC)).GetComponent<LogoSC>();
        logo.panel = panel.GetComponent<Image>();
        logo.NorvafenGames = new GameObject("Studio1", typeof(Image)).GetComponent<Image>();
        logo.AlnezaGames = new GameObject("Studio2", typeof(Image)).GetComponent<Image>();
        // The logos begin fully transparent, so each fade-in starts from alpha zero.
        logo.NorvafenGames.color = logo.AlnezaGames.color = new Color(1, 1, 1, 0);
        logo.DorreTix = new GameObject("Studio3", typeof(SpriteRenderer), typeof(Animator)).GetComponent<SpriteRenderer>();
        logo.DorreTix.color = new Color(1, 1, 1, 0);
        logo.ClickToSkip = new GameObject("ClickToSkip", typeof(Text)).GetComponent<Text>();
        logo.AlphaSpeed = 0.1f;
        logo.ImageTimer = 1;
        updater = new GameObject("Updater");
        music = new GameObject("Music", typeof(AudioSource));
        logo.Updater = updater;
        logo.Music = music;
    }

    [Fact]
    public void FreshLaunchFadesEachLogoInTurnThenTurnsOnUpdaterAndMusic()
    {
        BuildMenu();
        Host.Step();
        Assert.True(logo.panel.gameObject.activeSelf);
        Assert.False(updater.activeSelf);
        Assert.False(music.activeSelf);
        int stage = 0;
        // The 1000-frame cap keeps a stalled sequence from looping forever. Stage must never go
        // backwards, and the first and second logos must be hidden by stages 2 and 4.
        for (int frame = 0; frame < 1000 && logo.Stage < 7; frame++)
        {
            Host.Step();
            Assert.True(logo.Stage >= stage);
            stage = logo.Stage;
            if (stage == 2) Assert.False(logo.NorvafenGames.gameObject.activeSelf);
            if (stage == 4) Assert.False(logo.AlnezaGames.gameObject.activeSelf);
        }
        Assert.Equal(7, logo.Stage);
        Assert.Equal(1, logo.DorreTix.GetComponent<Animator>().GetInteger("State"));
        Assert.False(logo.DorreTix.gameObject.activeSelf);
        Assert.False(logo.ClickToSkip.gameObject.activeSelf);
        Assert.False(logo.panel.gameObject.activeSelf);
        Assert.True(updater.activeSelf);
        Assert.True(music.activeSelf);
    }

    [Fact]
    public void AClickSkipsToTheEnd()
    {
        BuildMenu();
        // After three frames the intro is only partway through, so the click is shown to jump
        // straight to Stage 7 and run the same end steps.
        Host.Run(3);
        Input.PressMouse(0);
        Host.Step();
        Assert.Equal(7, logo.Stage);
        Assert.False(logo.NorvafenGames.gameObject.activeSelf);
        Assert.True(updater.activeSelf);
        Assert.True(music.activeSelf);
    }

    [Fact]
    public void BackFromAnotherSceneTheLogosAreOffAndTheMusicOnAtOnce()
    {
        // When this pref is present with value 0, the script disables itself on the first frame,
        // turns the music on and leaves the updater off. The 100 further frames show that Stage
        // stays 0.
        PlayerPrefs.SetInt("NewTimePlaying3", 0);
        BuildMenu();
        Host.Step();
        Assert.False(logo.enabled);
        Assert.False(logo.NorvafenGames.gameObject.activeSelf);
        Assert.False(logo.AlnezaGames.gameObject.activeSelf);
        Assert.False(logo.DorreTix.gameObject.activeSelf);
        Assert.False(logo.ClickToSkip.gameObject.activeSelf);
        Assert.True(music.activeSelf);
        Assert.False(updater.activeSelf);
        Host.Run(100);
        Assert.Equal(0, logo.Stage);
    }
}
