// The start: does Unity's part for build scene 0 ("Menu"): builds the scene's objects as the scene
// holds them, runs frames, clicks to skip the intro and presses Play.
using System;
using System.IO;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.StandIn;
using UnityEngine.UI;

// Prefs go to a file in the temp folder, and the WWW base address comes from UpdateServer.Start,
// so the menu's update check talks to a local server; both are set before any object exists.
Environment.SetEnvironmentVariable("UNITY_STANDIN_PREFS", Path.Combine(Path.GetTempPath(), "menu-example-prefs.txt"));
Environment.SetEnvironmentVariable("UNITY_STANDIN_WWW_BASE", UpdateServer.Start());
PlayerPrefs.DeleteAll();
// Reset empties the scene and makes scene 0 active, so every object built below lands in a fresh
// scene 0.
Host.Reset();

// Each UI element gets a RectTransform next to its component, and the component is returned.
T Make<T>(string name) where T : Component => new GameObject(name, typeof(RectTransform), typeof(T)).GetComponent<T>();

// The MainCamera tag lets Camera.main find this camera.
var camera = new GameObject("Main Camera", typeof(Camera), typeof(MainMenuSC)) { tag = "MainCamera" };
var menu = camera.GetComponent<MainMenuSC>();
menu.Versiontext = Make<Text>("Version");

var updater = new GameObject("Updater", typeof(UpdaterScript));
var check = updater.GetComponent<UpdaterScript>();
check.versions = Make<Text>("Versions");
check.updater = check.versions.gameObject;
check.checking = Make<Text>("Checking");
check.checking.text = "Checking for updates...";
// Updater and music start inactive; the report after the click shows whether skipping switched
// them on.
updater.SetActive(false);

var music = new GameObject("Music", typeof(AudioSource), typeof(MusicSC), typeof(SoundSC));
music.SetActive(false);

var logo = Make<LogoSC>("Panel");
logo.panel = logo.gameObject.AddComponent<Image>();
logo.NorvafenGames = Make<Image>("Studio logo 1");
logo.AlnezaGames = Make<Image>("Studio logo 2");
logo.NorvafenGames.color = logo.AlnezaGames.color = new Color(1, 1, 1, 0);
logo.DorreTix = new GameObject("Studio logo 3", typeof(SpriteRenderer), typeof(Animator)).GetComponent<SpriteRenderer>();
logo.DorreTix.color = new Color(1, 1, 1, 0);
logo.ClickToSkip = Make<Text>("Click to skip");
logo.AlphaSpeed = 0.05f;
logo.ImageTimer = 1;
logo.Updater = updater;
logo.Music = music;

string Shown(Component c) => c.gameObject.activeInHierarchy ? "shown" : "hidden";
Console.WriteLine($"Scene {SceneManager.GetActiveScene().buildIndex} \"{SceneManager.GetActiveScene().name}\" loaded");
int stage = -1;
for (int frame = 1; frame <= 150; frame++)
{
    Host.Step();
    if (frame == 1) Console.WriteLine($"Version text: {menu.Versiontext.text}");
    if (logo.Stage != stage)
        Console.WriteLine($"frame {frame}: intro stage {stage = logo.Stage} (logo 1 {Shown(logo.NorvafenGames)} a={logo.NorvafenGames.color.a:F2}, logo 2 {Shown(logo.AlnezaGames)}, logo 3 {Shown(logo.DorreTix)})");
}

Console.WriteLine("Click to skip");
// The button is down for exactly one Step and released afterwards.
Input.PressMouse(0);
Host.Step();
Input.ReleaseMouse(0);
Console.WriteLine($"intro stage {logo.Stage}: logos {Shown(logo.AlnezaGames)}, panel {Shown(logo.panel)}, updater {(updater.activeSelf ? "on" : "off")}, music {(music.activeSelf ? "on" : "off")}");

// Steps until the checking text's scale reaches zero or five seconds of wall-clock time pass;
// wall-clock time is used because a coroutine waiting on a WWW moves on only once the server has
// answered.
for (DateTime end = DateTime.Now.AddSeconds(5); check.checking.transform.localScale != Vector3.zero && DateTime.Now < end;) Host.Step();
Console.WriteLine(check.updater.transform.localScale == Vector3.one ? "Update prompt: " + check.versions.text.Replace(Environment.NewLine, " / ") : "No update prompt");

Console.WriteLine("Press Play");
// A scene load takes effect only at the end of a Step, so one Step runs before the active scene is
// printed.
menu.Play();
Host.Step();
Console.WriteLine($"Active scene: {SceneManager.GetActiveScene().buildIndex} \"{SceneManager.GetActiveScene().name}\"");
