/*
 * Drives the level-complete canvas and the score and pickup scripts. Each test builds a camera
 * with ScoreSC, a player and an inactive levelCompleteSC canvas, then switches the canvas on and
 * steps frames. Switching it on freezes the player, sets the stars and writes the progress prefs,
 * while later frames count the collected trash into coins. Scene changes are made through the
 * script's button methods and checked by build index one Host step later.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.StandIn;
using UnityEngine.UI;
using Xunit;

/// <summary>J23 level complete (levelCompleteSC); J24 score and pickups (ScoreSC, RoskaSC, ColikkeKeraysSC).</summary>
public class LevelCompleteTests : EngineTest
{
    ScoreSC score;
    levelCompleteSC lc;
    PlayerMovement pm;

    /// <summary>
    /// Each text field gets a fresh one-element list, so the assertions read element 0.
    /// </summary>
    static List<Text> T() => new() { new GameObject("Text", typeof(Text)).GetComponent<Text>() };
    static GameObject Star() => new GameObject("Star", typeof(Image));
    static int Scene => SceneManager.GetActiveScene().buildIndex;

    // Camera with ScoreSC, the player (its scripts off: only their fields are read), the hidden canvas.
    void Build(int healthLost, bool endless = false)
    {
        score = new GameObject("Main Camera", typeof(Camera), typeof(ScoreSC)) { tag = "MainCamera" }.GetComponent<ScoreSC>();
        score.ScoreTexts = T(); score.HighScoreTexts = T(); score.Roskatexts = T(); score.KolikkeTexts = T();
        pm = new GameObject("Player", typeof(PlayerMovement), typeof(HealthSC)).GetComponent<PlayerMovement>();
        // Both player scripts are disabled so that only their fields matter. AbleToMove and
        // AbleToShoot start true so the canvas can be seen clearing them.
        pm.enabled = pm.GetComponent<HealthSC>().enabled = false;
        pm.AbleToMove = pm.AbleToShoot = true;
        pm.GetComponent<HealthSC>().TotalHealthLost = healthLost;
        lc = new GameObject("LevelComplete", typeof(levelCompleteSC)).GetComponent<levelCompleteSC>();
        // The canvas is built inactive and switched on only inside the test, because switching it
        // on starts the completion.
        lc.gameObject.SetActive(false);
        lc.Gold = new Sprite(); lc.Gray = new Sprite();
        lc.Star1 = Star(); lc.Star2 = Star(); lc.Star3 = Star();
        lc.Star1Amount = 50; lc.Star2Amount = 30; lc.Star3Amount = 10;
        lc.TrashTexts = T(); lc.CoinTexts = T();
        lc.LevelCompleteCanvas = true; lc.Endless = endless;
        lc.Timer = 1; lc.KokoAika = 2;
        // One step lets every new component run its first frame before the test changes anything.
        Host.Step();
    }
    Sprite[] Stars() => new[] { lc.Star1, lc.Star2, lc.Star3 }.Select(s => s.GetComponent<Image>().sprite).ToArray();

    [Fact]
    public void CompletingStopsPlayerGivesStarsUnlocksNextThenCountsTrashIntoCoins()
    {
        SceneManager.LoadScene(3); Host.Step();
        PlayerPrefs.SetInt("Coins", 10);
        // 30 health lost is within Star1Amount 50 and Star2Amount 30 but above Star3Amount 10. The
        // expected result is therefore gold, gold, gray, with Level3Stars set to 2.
        Build(30);
        score.roskat = 4;
        lc.gameObject.SetActive(true);
        Assert.False(pm.AbleToMove || pm.AbleToShoot);
        Assert.Equal(new[] { lc.Gold, lc.Gold, lc.Gray }, Stars());
        // Coins goes from 10 to 10 + roskat 4 = 14 at once, while the coin text counts up from 10
        // one trash at a time, reaching 11 after 75 frames.
        Assert.Equal(new[] { 14, 2, 1, 3 }, new[] { "Coins", "Level3Stars", "Level4Open", "LevelFrom" }.Select(k => PlayerPrefs.GetInt(k)));
        Host.Run(75);
        Assert.True(score.roskat == 3 && lc.CoinTexts[0].text == "11");
        Host.Run(120);
        Assert.True(score.roskat == 0 && score.Koliket == 14 && PlayerPrefs.GetInt("Coins") == 14 && lc.CoinTexts[0].text == "14");
        lc.NextLevel(); Host.Step();
        Assert.Equal(4, Scene);
    }

    [Fact]
    public void WorseReplayKeepsBestStarsNextStopsAt10RetryReloadsMainMenuLoads0()
    {
        SceneManager.LoadScene(10); Host.Step();
        PlayerPrefs.SetInt("Level10Stars", 3);
        // Losing 100 health earns no stars, yet the stored 3 for level 10 is kept. NextLevel
        // leaves scene 10 loaded, while RetryLevel reloads it and destroys lc, which then compares
        // equal to null.
        Build(100);
        lc.gameObject.SetActive(true);
        Assert.Equal(new[] { lc.Gray, lc.Gray, lc.Gray }, Stars());
        Assert.Equal(3, PlayerPrefs.GetInt("Level10Stars"));
        lc.NextLevel(); Host.Step();
        Assert.True(Scene == 10 && lc != null);
        lc.RetryLevel(); Host.Step();
        Assert.True(Scene == 10 && lc == null);
        Build(0);
        lc.ActualMainMenu(); Host.Step();
        Assert.Equal(0, Scene);
    }

    [Fact]
    public void EndlessModeKeepsTheHigherScoreAndUnlocksNothing()
    {
        SceneManager.LoadScene("EndlessMode"); Host.Step();
        PlayerPrefs.SetInt("HighScore", 500);
        Build(0, endless: true);
        // A score of 300 is below the stored 500, so HighScore stays, and endless mode writes no
        // unlock or LevelFrom key. The higher 800 is saved when MainMenu is pressed, which leads
        // to build index 11.
        score.Score = 300;
        lc.gameObject.SetActive(true);
        Assert.Equal(500, PlayerPrefs.GetInt("HighScore"));
        Assert.False(PlayerPrefs.HasKey("Level13Open") || PlayerPrefs.HasKey("LevelFrom"));
        score.Score = 800;
        lc.MainMenu(); Host.Step();
        Assert.True(PlayerPrefs.GetInt("HighScore") == 800 && Scene == 11);
    }

    [Fact]
    public void ScoreTextsTrashPickupAndCoinCollector()
    {
        PlayerPrefs.SetInt("HighScore", 90);
        PlayerPrefs.SetInt("Coins", 7);
        Build(0);
        score.Score = 20; score.roskat = 2;
        Host.Step();
        var texts = new[] { score.ScoreTexts, score.HighScoreTexts, score.Roskatexts, score.KolikkeTexts };
        Assert.Equal(new[] { "Score: 20", "Highscore: 90", "2", "7" }, texts.Select(t => t[0].text));
        // Language 1 switches the wording of the score and high-score labels, while the numbers
        // stay the same.
        PlayerPrefs.SetInt("Language", 1);
        Host.Step();
        Assert.Equal(new[] { "Pisteet: 20", "Ennätyspisteet: 90" }, texts.Take(2).Select(t => t[0].text));

        var prefab = Host.MarkPrefab(new GameObject("Roska", typeof(Rigidbody2D), typeof(RoskaSC)));
        prefab.GetComponent<RoskaSC>().RandomSpeed = 100;
        var trash = Object.Instantiate(prefab, new Vector3(3, 0, 0), Quaternion.identity);
        Host.Step();
        Assert.True(trash.GetComponent<Rigidbody2D>().velocity != Vector2.zero && score.roskat == 2);
        // Moving the trash onto the player is enough for a pickup on the next frame: roskat rises
        // by 1, Score rises by 10 and the trash is destroyed.
        trash.transform.position = pm.transform.position;
        Host.Step();
        Assert.True(score.roskat == 3 && score.Score == 30 && trash == null);

        var collector = new GameObject("Collector", typeof(ColikkeKeraysSC)).GetComponent<ColikkeKeraysSC>();
        // The trigger messages go straight to the collector rather than through physics. The two
        // coin kinds together add 6 to Koliket.
        foreach (string coin in new[] { "KeksiKolikke", "PikkuKolikke" })
            collector.SendMessage("OnTriggerEnter2D", Object.Instantiate(Host.MarkPrefab(new GameObject(coin, typeof(BoxCollider2D)))).GetComponent<BoxCollider2D>());
        Assert.Equal(6, collector.Koliket);
    }
}
