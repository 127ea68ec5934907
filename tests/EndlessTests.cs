using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.StandIn;
using UnityEngine.UI;
using Xunit;

/// <summary>J25: endless spawning (BadGuySpawning, MedkitSpawning).</summary>
public class EndlessTests : EngineTest
{
    GameObject player, pause;
    BadGuySpawning spawner;

    static GameObject Prefab(string name, string tag) => Host.MarkPrefab(new GameObject(name) { tag = tag });
    /// <summary>
    /// Gathers both enemy kinds: rammers carry the Rammer tag and shooters carry Damager.
    /// </summary>
    static GameObject[] Enemies() => GameObject.FindGameObjectsWithTag("Rammer").Concat(GameObject.FindGameObjectsWithTag("Damager")).ToArray();

    /// <summary>
    /// Short timers keep the test fast: the first spawn comes after 0.5 s, the spawn interval has a
    /// floor of 0.2, and each spawn starts with at most one enemy. The arena flag picks the mode
    /// that the second test checks.
    /// </summary>
    void BuildSpawner(bool arena)
    {
        player = new GameObject("Player") { tag = "Player" };
        pause = new GameObject("PauseCanvas", typeof(Canvas));
        spawner = new GameObject("Spawner", typeof(BadGuySpawning)).GetComponent<BadGuySpawning>();
        spawner.Player = player;
        spawner.PauseCanvas = pause;
        spawner.ArenaMode = arena;
        spawner.BadGuys = new List<GameObject> { Prefab("Rammer", "Rammer"), Prefab("Shooter", "Damager") };
        spawner.TimerToSpawn = 0.5f;
        spawner.TimerIncrease = 0.25f;
        spawner.MinMaxTimer = 0.2f;
        spawner.TimerToWorseGuys = 1;
        spawner.NoAreaSizeX = 8;
        spawner.MapEdgeX = spawner.MapEdgeY = 12;
        spawner.MaxToSpawn = 1;
    }

    [Fact]
    public void EndlessSpawnerPlacesEnemiesAwayFromThePlayerAndGrowsHarder()
    {
        BuildSpawner(false);
        // At 0.5 s the first spawn falls near step 30, so there is none after 29 steps and exactly
        // one by step 31. It is a copy of the list's first prefab, the rammer.
        Host.Run(29);
        Assert.Empty(Enemies());
        Assert.False(pause.activeSelf);
        Host.Run(2);
        Assert.Equal("Rammer(Clone)", Assert.Single(Enemies()).name);
        // Over 300 more steps the interval shrinks toward MinMaxTimer 0.2 and MaxToSpawn climbs
        // from 1 to between 4 and 6. Every enemy must stay farther than NoAreaSizeX 8 from the
        // player.
        Host.Run(300);
        GameObject[] all = Enemies();
        Assert.True(all.Length > 10);
        Assert.All(all, e => Assert.True(Vector3.Distance(e.transform.position, player.transform.position) > 8));
        Assert.Contains(all, e => e.name == "Shooter(Clone)");
        Assert.InRange(spawner.MaxTimerToSpawn, 0.195f, 0.2f);
        Assert.InRange(spawner.MaxToSpawn, 4, 6);

        // GetKeyDown sees a press only on the next step, so a single Step pauses: timeScale drops
        // to 0 and the pause canvas shows.
        Input.Press(KeyCode.Escape);
        Host.Step();
        Assert.Equal(0, Time.timeScale);
        Assert.True(pause.activeSelf);
        int count = Enemies().Length;
        // While the game is paused, 120 steps must add no enemy.
        Host.Run(120);
        Assert.Equal(count, Enemies().Length);
        // Releasing and pressing again gives a fresh key-down, which toggles back to normal speed.
        Input.Release(KeyCode.Escape);
        Input.Press(KeyCode.Escape);
        Host.Step();
        Assert.Equal(1, Time.timeScale);
        Assert.False(pause.activeSelf);
    }

    [Fact]
    public void ArenaSpawnsJoinTheFinishListAndStopOnceThePlayerIsGone()
    {
        BuildSpawner(true);
        var finish = new GameObject("Finish", typeof(FinishSC)).GetComponent<FinishSC>();
        finish.EnemiesToDestroy = new List<GameObject>();
        finish.eneimesToDestroytowin = new List<GameObject>();
        (spawner.Goal, finish.PauseCanvas) = (finish.gameObject, pause);
        // In arena mode the first enemy is also added to the EnemiesToDestroy list of the FinishSC
        // on Goal.
        Host.Run(31);
        GameObject first = Assert.Single(Enemies());
        Assert.Equal(first, Assert.Single(finish.EnemiesToDestroy));
        Input.Press(KeyCode.Escape);
        Host.Step();
        Assert.True(Time.timeScale == 0 && pause.activeSelf);
        Input.Release(KeyCode.Escape);
        Input.Press(KeyCode.Escape);
        Host.Step();
        Assert.True(Time.timeScale == 1 && !pause.activeSelf);
        // Once the player is destroyed, 300 more steps spawn nothing, and the finish list keeps
        // its single entry.
        Object.Destroy(player);
        Host.Run(300);
        Assert.Single(Enemies());
        Assert.Single(finish.EnemiesToDestroy);
    }

    [Fact]
    public void MedkitsDropInTheAreaEverySixToNineSeconds()
    {
        var spawning = new GameObject("MedkitSpawner", typeof(MedkitSpawning)).GetComponent<MedkitSpawning>();
        spawning.Medkit = Prefab("Medkit", "Medkit");
        spawning.SpawnSpeed = 9;
        spawning.Areasize = 10;
        var times = new List<int>();
        // Records the step at which the medkit count first grows, so times holds one step number
        // per drop across 2400 steps.
        for (int frame = 1; frame <= 60 * 40; frame++)
        {
            Host.Step();
            if (GameObject.FindGameObjectsWithTag("Medkit").Length > times.Count) times.Add(frame);
        }
        // The first drop comes at SpawnSpeed 9 s, about step 540. Each later gap must fall between
        // 6 and 9 seconds, give or take one step.
        Assert.InRange(times[0], 539, 541);
        for (int i = 1; i < times.Count; i++) Assert.InRange(times[i] - times[i - 1], 6 * 60 - 1, 9 * 60 + 1);
        Assert.True(times.Count >= 4);
        Assert.All(GameObject.FindGameObjectsWithTag("Medkit"), m =>
            Assert.True(System.Math.Abs(m.transform.position.x) <= 10 && System.Math.Abs(m.transform.position.y) <= 10 && m.name == "Medkit(Clone)"));
    }

    /// <summary>
    /// All four text lists point to the same empty list. roskat and Score are set after one step,
    /// so the new scripts run their start-up before these values are written.
    /// </summary>
    ScoreSC BuildCamera(int roskat, int points)
    {
        var score = new GameObject("Main Camera", typeof(Camera), typeof(ScoreSC)) { tag = "MainCamera" }.GetComponent<ScoreSC>();
        score.ScoreTexts = score.HighScoreTexts = score.Roskatexts = score.KolikkeTexts = new List<Text>();
        BuildSpawner(false);
        Host.Step();
        score.roskat = roskat;
        score.Score = points;
        return score;
    }

    [Fact]
    public void RetryAndQuitTurnTrashIntoSavedCoins()
    {
        // Coins start at 5. Retrying with 7 trash gives 5 + 7 = 12 coins, and the score of 50
        // becomes the high score.
        PlayerPrefs.SetInt("Coins", 5);
        SceneManager.LoadScene("EndlessMode");
        Host.Step();
        BuildCamera(7, 50);
        spawner.Retry();
        Host.Step();
        // Retry reloads EndlessMode, which is build index 12 in these build settings.
        Assert.Equal(12, SceneManager.GetActiveScene().buildIndex);
        Assert.Equal(12, PlayerPrefs.GetInt("Coins"));
        Assert.Equal(50, PlayerPrefs.GetInt("HighScore"));

        // The new camera's Koliket reads back the 12 saved coins.
        ScoreSC score = BuildCamera(3, 10);
        Assert.Equal(12, score.Koliket);
        // Quit clears roskat at once, saves 12 + 3 = 15 coins and loads scene 0 on the next step.
        // The high score stays at 50 because 10 is lower.
        spawner.Quit();
        Assert.Equal(0, score.roskat);
        Host.Step();
        Assert.Equal(0, SceneManager.GetActiveScene().buildIndex);
        Assert.Equal(15, PlayerPrefs.GetInt("Coins"));
        Assert.Equal(50, PlayerPrefs.GetInt("HighScore"));
    }
}
