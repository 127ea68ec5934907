/*
 * Builds the level selection scene by hand, with a zigzag row of LevelButtonSC buttons and a
 * walking tank, and checks how prefs drive the buttons' looks and how presses move the tank or
 * load a level. GoToLevel takes a zero-based button index. The first press on an open level walks
 * the tank there one button at a time, a second press on the same index loads it, and a press on a
 * locked level is ignored. BuildMap loads LevelSelection before creating its objects, so a second
 * call starts again from that scene.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.StandIn;
using UnityEngine.UI;
using Xunit;

/// <summary>J7: the level map (LevelButtonSC, LevelselectTankMovementSC, LevelSelectSC).</summary>
public class LevelMapTests : EngineTest
{
    LevelselectTankMovementSC tank;
    List<LevelButtonSC> buttons;
    GameObject cam;
    readonly Sprite s1 = new Sprite(), s2 = new Sprite(), s3 = new Sprite(), notTried = new Sprite(), puu = new Sprite();

    // Buttons zigzag, so walking button by button differs from walking straight to the target.
    void BuildMap(int count = 4)
    {
        SceneManager.LoadScene("LevelSelection");
        Host.Step();
        cam = new GameObject("Main Camera", typeof(Camera)) { tag = "MainCamera" };
        cam.transform.position = new Vector3(0, 0, -10);
        buttons = new List<LevelButtonSC>();
        for (int i = 0; i < count; i++)
        {
            var b = new GameObject("Button" + (i + 1), typeof(SpriteRenderer), typeof(LevelButtonSC)).GetComponent<LevelButtonSC>();
            // The positions run (0,0), (3,3), (6,0), (9,3), so the tank's path passes each button
            // in turn and differs from a straight line to the target.
            b.transform.position = new Vector3(3 * i, 3 * (i % 2), 0);
            (b.Numeroint, b.S1, b.S2, b.S3, b.NotTried, b.Puu) = (i + 1, s1, s2, s3, notTried, puu);
            b.GetComponent<SpriteRenderer>().sprite = notTried;
            b.Lukko = new GameObject("Lukko");
            b.Numero = new GameObject("Numero", typeof(Text)).GetComponent<Text>();
            b.Tehdas = new GameObject("Tehdas", typeof(SpriteRenderer), typeof(Animator));
            b.Lukko.transform.parent = b.Numero.transform.parent = b.Tehdas.transform.parent = b.transform;
            buttons.Add(b);
        }
        tank = new GameObject("Tank", typeof(LevelselectTankMovementSC)).GetComponent<LevelselectTankMovementSC>();
        tank.Legs = new GameObject("Legs", typeof(Animator));
        tank.Turret = new GameObject("Turret");
        tank.Legs.transform.parent = tank.Turret.transform.parent = tank.transform;
        tank.speed = 6;
        // The tank starts aimed at the first button, and Levelbuttons lists every button in index
        // order for its walk.
        tank.WalkTarget = buttons[0].gameObject;
        tank.Levelbuttons = buttons.Select(b => b.gameObject).ToList();
    }

    [Fact]
    public void PressWalksTheTankButtonByButtonAndASecondPressLoadsTheLevel()
    {
        PlayerPrefs.SetInt("Level2Open", 1);
        PlayerPrefs.SetInt("Level3Open", 1);
        BuildMap();
        Host.Step();
        tank.GoToLevel(2);
        // Walking to index 2 first reaches button 1 at (3,3), so the legs face the normalized
        // (1,1) direction. Once the tank stands at button 2, the legs' animator speed drops to 0.
        for (int f = 0; f < 300 && tank.CurlevelIndex < 1; f++) Host.Step();
        Assert.True(tank.transform.position == buttons[1].transform.position);
        Assert.True(tank.Legs.transform.up == new Vector3(1, 1, 0).normalized);
        Host.Run(60);
        Assert.Equal(2, tank.CurlevelIndex);
        Assert.True(tank.transform.position == buttons[2].transform.position);
        Assert.Equal(0, tank.Legs.GetComponent<Animator>().speed);
        // The second press on the same index loads build index 3 in this setup.
        tank.GoToLevel(2);
        Host.Step();
        Assert.Equal(3, SceneManager.GetActiveScene().buildIndex);
    }

    [Fact]
    public void ButtonsShowLockNumberStarsAndFactoryFromPrefs()
    {
        PlayerPrefs.SetInt("Level2Open", 1);
        PlayerPrefs.SetInt("Level3Open", 1);
        PlayerPrefs.SetInt("Level1Stars", 3);
        PlayerPrefs.SetInt("Level2Stars", 2);
        PlayerPrefs.SetInt("Level3Stars", 1);
        PlayerPrefs.SetInt("Level1TehdasDestroyed", 1);
        BuildMap();
        // The prefs open levels 2 and 3 and give them 3, 2 and 1 stars, so the buttons show S3, S2
        // and S1. The locked fourth button keeps NotTried, an empty number and its lock shown.
        buttons[0].Factory = buttons[1].Factory = true;
        Host.Step();
        Assert.Equal(new[] { "1", "2", "3", "" }, buttons.Select(b => b.Numero.text));
        Assert.Equal(new[] { false, false, false, true }, buttons.Select(b => b.Lukko.activeSelf));
        Assert.Equal(new[] { s3, s2, s1, notTried }, buttons.Select(b => b.GetComponent<SpriteRenderer>().sprite));
        Assert.Equal(puu, buttons[0].Tehdas.GetComponent<SpriteRenderer>().sprite);
        Assert.False(buttons[0].Tehdas.GetComponent<Animator>().enabled);
        // Level 1's factory is stored as destroyed, so its Tehdas shows Puu with the animator off.
        // Level 2's factory animates with State 1, and the button writes its pref as 1.
        Assert.Equal(1, buttons[1].Tehdas.GetComponent<Animator>().GetInteger("State"));
        Assert.Equal(1, PlayerPrefs.GetInt("Level2TehdasDestroyed"));
    }

    [Fact]
    public void LockedLevelIsRefusedAndPickingAnotherButtonNeedsTwoPressesAgain()
    {
        PlayerPrefs.SetInt("Level2Open", 1);
        BuildMap();
        Host.Step();
        // Index 3 is locked because only Level2Open is set, so even two presses neither move the
        // tank nor select the button.
        tank.GoToLevel(3);
        tank.GoToLevel(3);
        Host.Run(60);
        Assert.False(tank.movingToLevel);
        Assert.False(buttons[3].SelectedThis);
        Assert.True(tank.transform.position == buttons[0].transform.position);
        Assert.Equal("LevelSelection", SceneManager.GetActiveScene().name);
        // Switching from index 0 to 1 and back to 0 means a second press on 0 is again needed
        // before the level loads.
        tank.GoToLevel(0);
        tank.GoToLevel(1);
        Host.Step();
        tank.GoToLevel(0);
        Host.Step();
        Assert.Equal("LevelSelection", SceneManager.GetActiveScene().name);
        tank.GoToLevel(3); // a locked press in between keeps the selection
        Host.Step();
        tank.GoToLevel(0);
        Host.Step();
        Assert.Equal("Lvl1", SceneManager.GetActiveScene().name);
    }

    [Fact]
    public void BackFromLevelKTheTankAndCameraStandAtButtonK()
    {
        PlayerPrefs.SetInt("Level2Open", 1);
        PlayerPrefs.SetInt("Level3Open", 1);
        // LevelFrom 3 puts the tank at button 3 only when NewTimePlaying is 0. With 1, it starts
        // at the first button.
        PlayerPrefs.SetInt("LevelFrom", 3);
        PlayerPrefs.SetInt("NewTimePlaying", 1);
        BuildMap();
        Host.Run(30);
        Assert.True(tank.transform.position == buttons[0].transform.position);
        BuildMap();
        PlayerPrefs.SetInt("NewTimePlaying", 0);
        Host.Run(30);
        Assert.True(tank.transform.position == buttons[2].transform.position);
        // The camera moves to x 6 under button 3 and keeps its z of -10. Since button 3 is already
        // selected, a single press loads Lvl3.
        Assert.True(cam.transform.position == new Vector3(6, 0, -10));
        tank.GoToLevel(2);
        Host.Step();
        Assert.Equal("Lvl3", SceneManager.GetActiveScene().name);
    }

    [Fact]
    public void MapButtonsLoadMainMenuAndBuildIndexN()
    {
        BuildMap();
        var select = new GameObject("Select", typeof(LevelSelectSC)).GetComponent<LevelSelectSC>();
        Host.Step();
        // Index 13 loads the scene named Shop, and ReturnToMainMenu loads build index 0.
        select.LoadLevel(13);
        Host.Step();
        Assert.Equal("Shop", SceneManager.GetActiveScene().name);
        BuildMap();
        Host.Step();
        tank.ReturnToMainMenu();
        Host.Step();
        Assert.Equal(0, SceneManager.GetActiveScene().buildIndex);
    }
}
