/*
 * Tests for the menu, settings, text and audio components. Each test builds its objects by hand,
 * steps the engine host and then checks what the components show and what they write to
 * PlayerPrefs. BuildMenu and BuildSettingsPanel fill every serialized field the scripts read, so
 * each test only seeds prefs and drives the objects. PlayerPrefs is the shared state: tests set
 * keys before building so Start reads them, and assert on the keys the scripts write back.
 * Host.Reset between phases shows which values persist.
 */
using System;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.StandIn;
using UnityEngine.UI;
using Xunit;

/// <summary>J3 main menu, J4 settings, J5 language, J6 sound and music.</summary>
public class MenuTests : EngineTest
{
    /// <summary>
    /// Returns a Settings component on an inactive panel whose controls and icon images are named
    /// children. The panel starts inactive so tests can see Open activate it and Close deactivate
    /// it.
    /// </summary>
    Settings BuildSettingsPanel()
    {
        var panel = new GameObject("SettingsPanel", typeof(RectTransform), typeof(Settings));
        panel.SetActive(false);
        Settings s = panel.GetComponent<Settings>();
        // Each child gets a RectTransform plus the requested component and is parented under the
        // panel, so the controls sit in the panel's own hierarchy.
        T Child<T>(string name) where T : Component
        {
            var go = new GameObject(name, typeof(RectTransform), typeof(T));
            go.transform.parent = panel.transform;
            return go.GetComponent<T>();
        }
        s.Sound = Child<Slider>("SoundSlider");
        s.Music = Child<Slider>("MusicSlider");
        s.AimIndicator = Child<Toggle>("Aim");
        s.Language = Child<Dropdown>("Language");
        s.SoundRenderer = Child<Image>("SoundIcon");
        s.MusicRenderer = Child<Image>("MusicIcon");
        // Four separate sprite instances let tests use Assert.Same to tell the on and muted icons
        // apart.
        s.SoundPic = new Sprite(); s.NoSoundPic = new Sprite();
        s.MusicPic = new Sprite(); s.NoMusicPic = new Sprite();
        return s;
    }

    /// <summary>
    /// The version Text and the settings panel are assigned before the first step, because the
    /// first test reads the version and opens the panel.
    /// </summary>
    MainMenuSC BuildMenu()
    {
        var menu = new GameObject("Canvas", typeof(MainMenuSC)).GetComponent<MainMenuSC>();
        menu.Versiontext = new GameObject("Version", typeof(Text)).GetComponent<Text>();
        menu.SettingsPanel = BuildSettingsPanel();
        return menu;
    }

    [Fact]
    public void MainMenuStartsTimeShowsVersionOpensSettingsMarksPauseAndQuits()
    {
        // A slowed time scale and cleared flags are seeded so the assertions can only pass if the
        // menu resets time to 1 and sets all three flags itself.
        Time.timeScale = 0.1f;
        PlayerPrefs.SetInt("NewTimePlaying", 0);
        PlayerPrefs.SetInt("NewTimePlaying2", 0);
        PlayerPrefs.SetInt("NewTimePlaying3", 0);
        MainMenuSC menu = BuildMenu();
        Host.Step();
        Assert.Equal(1f, Time.timeScale);
        Assert.Equal("1.0", menu.Versiontext.text);
        menu.Settings();
        Assert.True(menu.SettingsPanel.gameObject.activeSelf);
        // The three flags were 0 before this call, so setting them to 1 is expected to come from
        // the pause.
        Host.SendApplicationPause(true);
        foreach (string flag in new[] { "NewTimePlaying", "NewTimePlaying2", "NewTimePlaying3" })
            Assert.Equal(1, PlayerPrefs.GetInt(flag));
        menu.Quit();
        Assert.True(Host.HasQuit);
    }

    /// <summary>
    /// Each row gives a MainMenuSC method, the scene it should load and the NewTimePlaying3 value
    /// expected afterwards. The value is read with a default of 1, so for Credits and Endless
    /// either keeping or deleting the seeded 1 passes.
    /// </summary>
    [Theory]
    [InlineData("Play", "LevelSelection", 0)]
    [InlineData("Shop", "Shop", 0)]
    [InlineData("MainMenu", "Menu", 0)]
    [InlineData("Credits", "Credits", 1)]
    [InlineData("Endless", "EndlessMode", 1)]
    public void MainMenuButtonsLoadTheirScenes(string button, string scene, int newTimePlaying3)
    {
        PlayerPrefs.SetInt("NewTimePlaying3", 1);
        MainMenuSC menu = BuildMenu();
        Host.Step();
        // The button is called by reflection on its public method name. If the method is renamed,
        // GetMethod returns null and Invoke throws.
        typeof(MainMenuSC).GetMethod(button).Invoke(menu, null);
        Host.Step();
        // Unity's bool conversion is false for a destroyed object, so this asserts that the scene
        // load tore down the menu.
        Assert.False(menu);
        Assert.Equal(scene, SceneManager.GetActiveScene().name);
        Assert.Equal(newTimePlaying3, PlayerPrefs.GetInt("NewTimePlaying3", 1));
    }

    [Fact]
    public void SettingsStartAndOpenFillTheControlsChangesAreStoredAndCloseSaves()
    {
        // These seeded prefs should be read into the controls. An Aim value of 1 shows the toggle
        // off, and the next test shows that an on toggle is saved as 0.
        PlayerPrefs.SetFloat("Sound", 0.6f);
        PlayerPrefs.SetFloat("Music", 0.4f);
        PlayerPrefs.SetInt("Language", 1);
        PlayerPrefs.SetInt("Aim", 1);
        Settings s = BuildSettingsPanel();
        Host.Step();
        s.Open();
        Assert.True(s.gameObject.activeSelf);
        Assert.False(s.AimIndicator.isOn);
        // Slider values and icons are checked only after a further frame, so they may be applied
        // on update rather than inside Open.
        Host.Step();
        Assert.Equal(0.6f, s.Sound.value);
        Assert.Equal(0.4f, s.Music.value);
        Assert.Equal(1, s.Language.value);
        Assert.Same(s.SoundPic, s.SoundRenderer.sprite);
        Assert.Same(s.MusicPic, s.MusicRenderer.sprite);

        // Each handler is called right after its control changes, as a UI callback would be. Sound
        // and Language are asserted at once, so those handlers write PlayerPrefs immediately.
        s.Sound.value = 0.8f; s.ChangeSound();
        s.Music.value = 0.2f; s.ChangeMusic();
        s.Language.value = 0; s.ChangeLanguage();
        Assert.Equal(0.8f, PlayerPrefs.GetFloat("Sound"));
        Assert.Equal(0, PlayerPrefs.GetInt("Language", 1));
        // Aim is checked only after Close and a reset; a toggle set on is expected to be stored as
        // 0.
        s.AimIndicator.isOn = true; s.ChangeAimIndicator();
        s.Close();
        Assert.False(s.gameObject.activeSelf);

        Host.Reset(); // a restart reads back what Close saved
        Assert.Equal(0, PlayerPrefs.GetInt("Aim", 1));
        Assert.Equal(0.8f, PlayerPrefs.GetFloat("Sound"));
        Assert.Equal(0.2f, PlayerPrefs.GetFloat("Music"));
    }

    [Fact]
    public void SettingsWithNoPrefsOpenFullWithAimOnAndALowSliderSnapsToMuted()
    {
        // No prefs are seeded, so the defaults apply: full volume and the aim toggle on.
        Settings s = BuildSettingsPanel();
        Host.Step();
        s.Open();
        Assert.True(s.AimIndicator.isOn);
        Assert.Equal(1f, s.Sound.value);
        Assert.Equal(1f, s.Music.value);
        Host.Step();
        // 0.05 is expected to snap to 0 with the muted icon, while 0.06 stays and keeps the sound
        // icon. The snap threshold therefore lies between these two values.
        s.Sound.value = 0.05f;
        s.Music.value = 0.06f;
        Host.Step();
        Assert.Equal(0f, s.Sound.value);
        Assert.Same(s.NoSoundPic, s.SoundRenderer.sprite);
        Assert.Equal(0.06f, s.Music.value);
        Assert.Same(s.MusicPic, s.MusicRenderer.sprite);
        s.Close();
        Assert.Equal(0, PlayerPrefs.GetInt("Aim", 1));
    }

    [Fact]
    public void TextsShowTheirLanguageAndMainMenuTextsFollowAChangeLive()
    {
        PlayerPrefs.SetInt("Language", 1);
        // editorText is the Text's starting content. With UseDefaultTextAsEnglish it stands in as
        // the English string: shop has an empty English value yet shows "Shop".
        TextSC Label(string editorText, string fi, string en, bool mainMenu, bool useDefault)
        {
            var t = new GameObject("Text", typeof(Text), typeof(TextSC));
            t.GetComponent<Text>().text = editorText;
            TextSC sc = t.GetComponent<TextSC>();
            sc.Suomi = fi; sc.Englanti = en; sc.mainMenu = mainMenu; sc.UseDefaultTextAsEnglish = useDefault;
            return sc;
        }
        TextSC play = Label("", "Pelaa", "Play", true, false);
        TextSC shop = Label("Shop", "Kauppa", "", true, true);
        TextSC level = Label("", "Taso", "Level", false, false);
        Host.Step();
        Assert.Equal("Pelaa", play.GetComponent<Text>().text);
        Assert.Equal("Kauppa", shop.GetComponent<Text>().text);
        Assert.Equal("Taso", level.GetComponent<Text>().text);
        // Only labels with mainMenu set follow the live switch to 0. level keeps its first text,
        // so the other labels are set only once.
        PlayerPrefs.SetInt("Language", 0);
        Host.Step();
        Assert.Equal("Play", play.GetComponent<Text>().text);
        Assert.Equal("Shop", shop.GetComponent<Text>().text);
        Assert.Equal("Taso", level.GetComponent<Text>().text);
    }

    [Fact]
    public void VolumesFollowTheirPrefsAndASongResumesAndSavesItsPlace()
    {
        // AudioProgress2 matches SongIndex 2. The song resumes at 30 and keeps writing its time
        // under that key only, so AudioProgress0 never appears.
        PlayerPrefs.SetFloat("Music", 0.7f);
        PlayerPrefs.SetFloat("AudioProgress2", 30f);
        var music = new GameObject("Music", typeof(AudioSource), typeof(MusicSC), typeof(SoundSC));
        music.GetComponent<MusicSC>().SongIndex = 2;
        var sound = new GameObject("Shot", typeof(AudioSource), typeof(SoundSC));
        // The volume starts at 0.5 but is expected to be 1 with no Sound pref, so SoundSC
        // overwrites the source volume with a full default.
        sound.GetComponent<AudioSource>().volume = 0.5f;
        Host.Step();
        AudioSource song = music.GetComponent<AudioSource>();
        Assert.Equal(0.7f, song.volume);
        Assert.Equal(1f, sound.GetComponent<AudioSource>().volume);
        Assert.InRange(song.time, 30f, 30.1f);
        PlayerPrefs.SetFloat("Sound", 0.25f);
        // 60 frames move the song from about 30 to 31, so one step is about 1/60 s. The Sound pref
        // changed above is picked up during the run.
        Host.Run(60);
        Assert.Equal(0.25f, sound.GetComponent<AudioSource>().volume);
        Assert.InRange(song.time, 31f, 31.1f);
        Assert.Equal(song.time, PlayerPrefs.GetFloat("AudioProgress2"));
        Assert.False(PlayerPrefs.HasKey("AudioProgress0"));
    }

    [Fact]
    public void AnExplosionSoundPlaysOneOfItsClipsThenRemovesItself()
    {
        var prefab = new GameObject("ExplosionSound", typeof(AudioSource), typeof(ExplosionSoundScript));
        ExplosionSoundScript e = prefab.GetComponent<ExplosionSoundScript>();
        e.clips = new System.Collections.Generic.List<AudioClip> { new AudioClip(), new AudioClip(), new AudioClip() };
        e.DestroyTimer = 1f;
        // The prefab's source is stopped so that isPlaying on the instance shows it started
        // playing its picked clip itself.
        prefab.GetComponent<AudioSource>().Stop();
        Host.MarkPrefab(prefab);
        GameObject boom = UnityEngine.Object.Instantiate(prefab);
        Host.Step();
        AudioSource a = boom.GetComponent<AudioSource>();
        Assert.Contains(a.clip, e.clips);
        Assert.True(a.isPlaying);
        // With DestroyTimer 1 and steps of about 1/60 s, the object is alive after 56 frames (1 +
        // 55) and gone by 66.
        Host.Run(55);
        Assert.True(boom);
        Host.Run(10);
        Assert.False(boom);
    }
}
