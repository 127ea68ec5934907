/*
 * Tests doors, levers, switches, enemy release zones, the finish, the arena and the goal
 * indicator. Each object is built with an Animator and a SpriteRenderer, its fields are wired
 * directly, and its trigger handlers are called through SendMessage rather than physics. Doors are
 * read through Slid and Open, enemies through Speed, and timing through Host frame steps. A Player
 * collider created per test is the default toucher.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.StandIn;
using UnityEngine.UI;
using Xunit;

/// <summary>J20 doors, levers, switches; J21 enemy release; J22 finish, arena, pause, indicator.</summary>
public class LevelObjectTests : EngineTest
{
    /// <summary>
    /// The constructor creates this collider fresh for each test, and Touch uses it whenever no
    /// other collider is given.
    /// </summary>
    readonly Collider2D player;
    public LevelObjectTests() => player = Col("Player");

    static GameObject Off(string name) { var g = new GameObject(name); g.SetActive(false); return g; }
    static Collider2D Col(string name) => new GameObject(name, typeof(BoxCollider2D)).GetComponent<BoxCollider2D>();
    /// <summary>
    /// Every built object also carries an Animator and a SpriteRenderer, so any script that drives
    /// either one finds it. Only the x position is set.
    /// </summary>
    static T Make<T>(string name, float x = 0) where T : Component
    {
        var g = new GameObject(name, typeof(Animator), typeof(SpriteRenderer), typeof(T));
        g.transform.position = new Vector3(x, 0, 0);
        return g.GetComponent<T>();
    }
    /// <summary>
    /// Each door has two child halves, and the tests wait 60 frames, which is enough at DoorSpeed 5
    /// for Slid to pass 0.9 or fall below -0.9.
    /// </summary>
    static DoorScript Door(float x = 0)
    {
        var d = Make<DoorScript>("Door", x);
        d.tag = "Door";
        d.LeftDoor = new GameObject("L"); d.RightDoor = new GameObject("R");
        d.LeftDoor.transform.parent = d.RightDoor.transform.parent = d.transform;
        d.DoorSpeed = 5;
        return d;
    }
    // Left half minus right half: +1 when slid open, -1 when shut.
    static float Slid(DoorScript d) => d.LeftDoor.transform.localPosition.y - d.RightDoor.transform.localPosition.y;
    /// <summary>
    /// A null door leaves DoorToOpen null, for levers that find their door themselves or have none.
    /// The lists start empty, so each test adds only what it needs.
    /// </summary>
    static VipuScript Lever(DoorScript door, float x = 0)
    {
        var v = Make<VipuScript>("Vipu", x);
        v.Vipu = v.GetComponent<Animator>();
        v.DoorToOpen = door?.gameObject;
        v.ThingsToBeDestroyed = new(); v.EnemiesToRelease = new();
        v.ChangeTimer = v.MaxChangeTimer = 1;
        return v;
    }
    /// <summary>
    /// Speed 500 differs clearly from the 0 of a held enemy, so release shows as Speed returning to
    /// 500. The Healthbar child and the HealthSC with a Green bar give the enemy full health.
    /// </summary>
    static BadGuySC Rammer()
    {
        var b = Make<BadGuySC>("BadGuy");
        b.gameObject.AddComponent<Rigidbody2D>();
        new GameObject("Healthbar").transform.parent = b.transform;
        var h = b.gameObject.AddComponent<HealthSC>();
        h.Green = (RectTransform)new GameObject("Green", typeof(RectTransform)).transform;
        h.MaxHealth = h.Health = h.DesiredHealth = 10;
        b.Speed = 500; b.DieTimer = 1;
        return b;
    }
    /// <summary>
    /// LevelComplete and the pause canvas start inactive, so their activation by the finish can be
    /// asserted.
    /// </summary>
    static FinishSC Finish(DoorScript door)
    {
        var f = Make<FinishSC>("Finish");
        f.Door = door.gameObject;
        f.LevelComplete = Off("LevelComplete"); f.PauseCanvas = Off("Pause");
        f.EnemiesToDestroy = new(); f.eneimesToDestroytowin = new();
        return f;
    }
    /// <summary>
    /// The handler runs immediately, so its effect is visible before any frame is stepped, which
    /// the release-zone test relies on.
    /// </summary>
    void Touch(Component c, Collider2D who = null) => c.SendMessage("OnTriggerEnter2D", who ?? player);

    [Fact]
    public void LeverShowsOnceThingsGoneOpensReleasesThenClosesAndResets()
    {
        DoorScript door = Door();
        BadGuySC enemy = Rammer();
        var blocker = new GameObject("Tehdas");
        VipuScript lever = Lever(door);
        lever.ThingsToBeDestroyed.Add(blocker);
        lever.EnemiesToRelease.Add(enemy.gameObject);
        lever.OpenWhenThingsDestroyed = lever.ReleaseEnemies = true;
        lever.EnemiesLevel = 1;
        // While the blocker exists, the lever is hidden at scale zero and the enemy is held at
        // Speed 0. Two frames after the blocker is destroyed, the lever shows at 0.7 scale.
        Host.Step();
        Assert.True(enemy.Speed == 0 && lever.transform.localScale == Vector3.zero);
        Object.Destroy(blocker); Host.Run(2);
        Assert.Equal(new Vector3(0.7f, 0.7f, 1), lever.transform.localScale);
        // The first touch sets the animator State to 1, releases the enemy and opens the door. The
        // second touch sets State 2 and shuts the door. Eleven frames later the animator returns
        // to 0, and the next touch starts again at State 1.
        Touch(lever); Host.Run(60);
        Assert.True(lever.Vipu.GetInteger("State") == 1 && enemy.Speed == 500 && door.Open && Slid(door) > 0.9f);
        Touch(lever); Host.Run(50);
        Assert.True(lever.State == 2 && !door.Open && Slid(door) < -0.9f);
        Host.Run(11);
        Assert.Equal(0, lever.Vipu.GetInteger("State"));
        Touch(lever);
        Assert.Equal(1, lever.State);
    }

    [Fact]
    public void ManyLeverDoorOpensOnlyWhenEveryLeverIsOn()
    {
        DoorScript door = Door();
        VipuScript a = Lever(null), b = Lever(null), noDoor = Lever(null);
        a.UseAsOneOfMany = b.UseAsOneOfMany = door.RequiresManyLevers = true;
        door.LeversToRequire = new() { a, b };
        Host.Step();
        // After a's second touch it stays at State 1, and the door waits for b as well. A lever
        // with no door still reaches State 2 on its second touch.
        Touch(a); Host.Run(30);
        Touch(a); Host.Step();
        Assert.True(a.State == 1 && !door.Open);
        Touch(b); Host.Step();
        Assert.True(door.Open);
        Touch(noDoor); Host.Step(); Touch(noDoor); Host.Step();
        Assert.Equal(2, noDoor.State);
    }

    [Fact]
    public void GeneratedLeverAndSwitchFindNearestDoorSwitchHoldsItWhilePressed()
    {
        DoorScript near = Door(0), far = Door(10);
        // The lever at x 8 is 2 units from the door at 10 and 8 units from the door at 0, so it
        // takes the far door. The switch at x 1 takes the near door.
        VipuScript lever = Lever(null, 8);
        var sw = Make<NappulaSC>("Nappula", 1);
        lever.TileGenerated = sw.TileGenerated = true;
        sw.UP = new Sprite(); sw.DOWN = new Sprite();
        Host.Step();
        Assert.True(lever.DoorToOpen == far.gameObject && sw.DoorToOpen == near.gameObject);
        Collider2D kivi = Col("Kivi");
        // While the Kivi collider presses the switch, the door stays open and the DOWN sprite
        // shows. When it leaves, the door shuts and UP returns.
        Touch(sw, kivi); Host.Run(60);
        Assert.True(near.Open && Slid(near) > 0.9f && sw.GetComponent<SpriteRenderer>().sprite == sw.DOWN);
        sw.SendMessage("OnTriggerExit2D", kivi); Host.Step();
        Assert.True(!near.Open && sw.GetComponent<SpriteRenderer>().sprite == sw.UP);
    }

    [Fact]
    public void AutomaticDoorFollowsPlayerTrapShutsItDoorOpenerWaitsForEnemies()
    {
        DoorScript auto = Door(), guarded = Door(20);
        auto.Automatic = true;
        var trap = Make<TrapVipuSC>("Trap");
        trap.DoorToOpen = auto.gameObject;
        var enemy = new GameObject("BadGuy");
        var opener = Make<DoorOpener>("Opener");
        opener.Door = guarded.gameObject;
        opener.OpenDoorWhenEnemiesDestroyed = true;
        opener.EnemiesToDestroy = new() { enemy };
        // The indicator sits inactive under the player, and the opener switches it on together
        // with the guarded door once the listed enemy is gone.
        var indicator = Off("IndicatorObject");
        indicator.transform.parent = player.transform;
        // The player's touch opens the automatic door and the trap shuts it again. The guarded
        // door stays shut while its enemy exists.
        Touch(auto); Host.Step();
        Assert.True(auto.Open);
        Touch(trap); Host.Step();
        Assert.False(auto.Open || guarded.Open || indicator.activeSelf);
        Object.Destroy(enemy); Host.Run(2);
        Assert.True(guarded.Open && indicator.activeSelf);
    }

    [Fact]
    public void ReleaseZoneHoldsEnemiesUntilPlayerEntersThenShutsDoor()
    {
        DoorScript door = Door();
        door.Open = true;
        BadGuySC enemy = Rammer();
        var spawner = Make<SpawnerMachineSC>("Spawner");
        spawner.ON = true; spawner.TimerToSpawn = 100;
        var zone = Make<enemyRelease>("Zone");
        // The list mixes an enemy, a null entry and a spawner, with levels in matching order.
        // Before entry, the enemy is held and kept from rotating and the spawner is off. One touch
        // reverses all three and shuts the open door.
        zone.EnemiesToRelease = new() { enemy.gameObject, null, spawner.gameObject };
        zone.EnemyLevels = new() { 1, 2, 0 };
        zone.denyRotation = zone.closeDoorWhenActivated = true;
        zone.DoorToclose = door.gameObject;
        Host.Step();
        Assert.True(enemy.Speed == 0 && enemy.dontRotate && !spawner.ON);
        Touch(zone);
        Assert.True(enemy.Speed == 500 && !enemy.dontRotate && spawner.ON && !door.Open);
    }

    [Fact]
    public void FinishOpensWhenEnemiesGoneWinWaitsWintimerTouchCompletes()
    {
        // The door and the win both wait for the same enemy, so 60 frames with it alive leave the
        // door shut. Once the enemy is destroyed, the door opens within 50 frames and
        // LevelComplete appears only 15 frames later as Wintimer runs. Touching the finish shows
        // LevelComplete at once.
        DoorScript door = Door();
        var enemy = new GameObject("BadGuy");
        FinishSC finish = Finish(door);
        finish.OpenDoorWhenEnemiesDestroyed = finish.winWhenEnemiesDestroyed = true;
        finish.EnemiesToDestroy.Add(enemy);
        finish.eneimesToDestroytowin.Add(enemy);
        finish.Wintimer = 1;
        Host.Run(60);
        Assert.False(door.Open);
        Object.Destroy(enemy); Host.Run(50);
        Assert.True(door.Open && !finish.LevelComplete.activeSelf);
        Host.Run(15);
        Assert.True(finish.LevelComplete.activeSelf);
        finish.LevelComplete.SetActive(false); Touch(finish);
        Assert.True(finish.LevelComplete.activeSelf);
    }

    [Fact]
    public void EscapePausesAndResumesRetryReloadsQuitRecordsLevelFrom()
    {
        SceneManager.LoadScene("Lvl6"); Host.Step();
        FinishSC finish = Finish(Door());
        // Escape is released between the two presses so that they count separately. The first
        // press pauses with timeScale 0 and shows the pause canvas, and the second resumes.
        Input.Press(KeyCode.Escape); Host.Step(); Input.Release(KeyCode.Escape);
        Assert.True(Time.timeScale == 0 && finish.PauseCanvas.activeSelf);
        Input.Press(KeyCode.Escape); Host.Step();
        Assert.True(Time.timeScale == 1 && !finish.PauseCanvas.activeSelf);
        // Retry from pause reloads build index 6 with time running again. Quit restores timeScale
        // before any frame is stepped, then loads LevelSelection and stores 6 as LevelFrom.
        finish.Pause(); finish.Retry(); Host.Step();
        Assert.True(SceneManager.GetActiveScene().buildIndex == 6 && finish == null && Time.timeScale == 1);
        finish = Finish(Door());
        finish.Pause();
        finish.Quit();
        Assert.Equal(1, Time.timeScale);
        Host.Step();
        Assert.True(SceneManager.GetActiveScene().name == "LevelSelection" && PlayerPrefs.GetInt("LevelFrom") == 6);
    }

    [Fact]
    public void ArenaCountsDownFromEntryThenFinishOpensWhenNoEnemyLivesIndicatorShows()
    {
        DoorScript door = Door(3);
        FinishSC finish = Finish(door);
        // In arena mode the survival timer stays at 2.5 through 60 frames until the arena is
        // touched. Six frames after the touch, its text reads 2.
        finish.ArenaMode = true;
        var arena = Make<ArenaSC>("Arena");
        arena.Finish = finish;
        arena.TimerToSurvive = 2.5f;
        arena.TimerTexts = new() { new GameObject("T", typeof(Text)).GetComponent<Text>() };
        IndicatorSC pointer = Make<IndicatorSC>("Indicator"), waiting = Make<IndicatorSC>("Indicator2");
        pointer.Goal = waiting.Goal = door.gameObject;
        waiting.NotArena = true;
        GameObject arrow = waiting.IndicatorObject = new GameObject("IndicatorObject");
        GameObject rammer = new GameObject("BadGuy") { tag = "Rammer" }, damager = new GameObject("BadGuy2") { tag = "Damager" };
        waiting.EnemiesTodestroy = new() { rammer };
        Host.Run(60);
        Assert.True(arena.TimerToSurvive == 2.5f && !arrow.activeSelf);
        // The door lies at x 3, so the pointer turns its forward axis toward +x.
        Assert.True(new Vector3(1, 0, 0) == pointer.transform.rotation * Vector3.forward);
        Touch(arena); Host.Run(6);
        Assert.Equal("2", arena.TimerTexts[0].text);
        // With the damager gone, the timer reaches 0 and the arena hides, yet the door stays shut
        // while the object tagged Rammer lives. Destroying it opens the door and shows the waiting
        // arrow, which points at the door.
        Object.Destroy(damager); Host.Run(150);
        Assert.True(arena.TimerTexts[0].text == "0" && !arena.gameObject.activeSelf && !door.Open);
        Object.Destroy(rammer); Host.Run(2);
        Assert.True(door.Open && arrow.activeSelf && new Vector3(1, 0, 0) == arrow.transform.rotation * Vector3.forward);
    }
}
