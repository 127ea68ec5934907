/*
 * Builds a level's enemies by hand (rammer, shooter, tank, worm, big turret and spawner machine),
 * steps the host, and checks their movement, firing, animation states, score, drops and removal.
 * Each enemy has a HealthSC, animator, body and collider, and each test also has a camera holding
 * ScoreSC and a player placed to the right. Level loads a named scene first, and the scene name
 * decides behaviour such as the drops in endless mode. Damage comes either from setting
 * DesiredHealth to 0 or from Hit, a synthetic bullet collision sent with SendMessage; the player's
 * trigger entry and exit are sent the same way. Timings read as 60 steps per second.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.StandIn;
using UnityEngine.UI;
using Xunit;

/// <summary>J14-J19: a level's enemies with their HealthSC, the camera's ScoreSC and the player.</summary>
public class EnemyTests : EngineTest
{
    GameObject player;
    ScoreSC score;
    Collider2D PlayerCol => player.GetComponent<BoxCollider2D>();
    /// <summary>
    /// The player sits at (3,0,0), to the right of enemies built near the origin, so an enemy
    /// turned toward it has transform.up close to Right.
    /// </summary>
    static readonly Vector3 Right = new Vector3(1, 0, 0);
    static readonly string[] Pieces = { "Pala1", "Pala2", "Pala3", "Pala4", "Pala5" };

    /// <summary>
    /// LoadScene takes effect only at the end of a frame and removes the scene's objects, so the
    /// Step must come before anything is built.
    /// </summary>
    void Level(string scene)
    {
        SceneManager.LoadScene(scene); Host.Step();
        score = new GameObject("Main Camera", typeof(Camera), typeof(ScoreSC)) { tag = "MainCamera" }.GetComponent<ScoreSC>();
        score.ScoreTexts = score.HighScoreTexts = score.Roskatexts = score.KolikkeTexts = new List<Text>();
        player = new GameObject("Player", typeof(BoxCollider2D)) { tag = "Player" };
        player.transform.position = new Vector3(3, 0, 0);
    }

    // Prefabs are tagged with their name so their live copies can be counted.
    static GameObject Prefab(string name, params Type[] types) => Host.MarkPrefab(new GameObject(name, types) { tag = name });
    static GameObject Pala(int n) => Prefab("Pala" + n);
    static TutorialSC Tutorial() => new GameObject("TutorialCanvas", typeof(TutorialSC)).GetComponent<TutorialSC>();
    static int Count(string tag) => GameObject.FindGameObjectsWithTag(tag).Length;
    static GameObject Child(GameObject parent, string name, params Type[] types)
    {
        var c = new GameObject(name, types); c.transform.parent = parent.transform; return c;
    }
    static int State(GameObject g) => g.GetComponent<Animator>().GetInteger("State");
    static Vector3 Velocity(GameObject g) => g.GetComponent<Rigidbody2D>().velocity;
    static bool Near(Vector3 a, Vector3 b) => Vector3.Distance(a, b) < 0.02f;
    /// <summary>
    /// Adds e only the first time it appears and reports whether it did. A null e is never added,
    /// so a step with nothing new records nothing.
    /// </summary>
    static bool Note(List<string> events, string e) { bool first = e != null && !events.Contains(e); if (first) events.Add(e); return first; }
    /// <summary>
    /// Steps at most 600 times until done holds, then fails the test if it still does not.
    /// </summary>
    static void RunUntil(Func<bool> done) { for (int i = 0; i < 600 && !done(); i++) Host.Step(); Assert.True(done()); }

    // An enemy at 10 of 10 health with the "Healthbar" child holding its Canvas and Green bar.
    static HealthSC Enemy(string name, int layer, Type script)
    {
        var g = new GameObject(name, script, typeof(HealthSC), typeof(Animator), typeof(Rigidbody2D),
            typeof(BoxCollider2D), typeof(AudioSource)) { layer = layer };
        var h = g.GetComponent<HealthSC>();
        h.Health = h.MaxHealth = h.DesiredHealth = 10;
        h.Green = (RectTransform)Child(Child(Child(g, "Healthbar"), "Canvas", typeof(Canvas)), "Green", typeof(RectTransform)).transform;
        h.ExplosionSound = Prefab("Boom");
        h.ObjWithAnimator = g;
        return h;
    }

    // A player bullet hitting the target, as the engine's Collision2D for the target.
    static Collision2D Hit(GameObject target, float damage)
    {
        // The bullet's Damage is what the target's health loses: the worm test sends a hit of 3
        // and expects 10 to become 7.
        var b = new GameObject("Shot", typeof(BulletSC), typeof(BoxCollider2D)) { tag = "Bullet" };
        b.GetComponent<BulletSC>().Damage = damage;
        return new Collision2D(b.GetComponent<BoxCollider2D>(), target.GetComponent<BoxCollider2D>());
    }

    // The turret part (animator and TurretAnimSC) with its bullet position, and the shot and sound prefabs.
    static TurretAnimSC Gun(GameObject body, out GameObject bulletPos, out GameObject bullet, out GameObject sound)
    {
        var part = Child(body, "Turret", typeof(Animator), typeof(TurretAnimSC)).GetComponent<TurretAnimSC>();
        part.ShootTimer = 0.2f; part.DieTimer = 5;
        bulletPos = Child(part.gameObject, "BulletPos");
        bullet = Prefab("Bullet", typeof(BulletSC), typeof(Rigidbody2D)); sound = Prefab("Sound");
        return part;
    }

    /// <summary>
    /// Builds a rammer at the given spot with a fast Speed and sub-second timers. Its Palat list
    /// holds two pieces so the death drop can be counted.
    /// </summary>
    BadGuySC Rammer(Vector3 at)
    {
        HealthSC h = Enemy("Rammer", 0, typeof(BadGuySC));
        var r = h.GetComponent<BadGuySC>();
        r.tag = "Rammer"; r.transform.position = at;
        r.Speed = 600; r.AnimChangeTimer = r.MaxAnimChangeTimer = 0.2f; r.Dieanimtimer = 0.1f; r.DieTimer = 0.5f;
        r.ExplosionSound = h.ExplosionSound; r.Trail = Child(r.gameObject, "Trail");
        r.Palat = new List<GameObject> { Prefab("PalatPiece"), Prefab("PalatPiece") };
        r.Pala1 = Pala(1); r.Pala2 = Pala(2); r.Pala3 = Pala(3); r.Pala4 = Pala(4);
        return r;
    }

    [Fact]
    public void RammerChasesUnlessHeldDiesOnceWithPalatScoreAndTutorial()
    {
        Level("Lvl1");
        TutorialSC tutorial = Tutorial();
        // held has Speed 0 and dontRotate set, so it must keep the identity rotation and zero
        // velocity while r turns toward the player and moves right.
        BadGuySC r = Rammer(Vector3.zero), held = Rammer(new Vector3(0, -3, 0));
        r.Tutorial = true;
        held.Speed = 0; held.dontRotate = true;
        Host.Run(10);
        Assert.True(Near(r.transform.up, Right) && Velocity(r.gameObject).x > 0);
        Assert.True(held.transform.rotation == Quaternion.identity && Velocity(held.gameObject) == Vector3.zero);
        // A state set by hand lasts for AnimChangeTimer 0.2 s, which is 12 steps: it is still 1
        // after 5 steps and back to 0 after 15.
        r.GetComponent<Animator>().SetInteger("State", 1);
        Host.Run(5); Assert.Equal(1, State(r.gameObject));
        Host.Run(10); Assert.Equal(0, State(r.gameObject));

        // Health reaching 0 sets Dead and dying state 2 within one step.
        r.GetComponent<HealthSC>().DesiredHealth = 0;
        Host.Step();
        Assert.True(r.Dead); Assert.Equal(2, State(r.gameObject));
        GameObject trail = r.Trail;
        // After removal the test expects one explosion, both Palat pieces, no Pala pieces outside
        // endless mode, and 100 points. The trail must be left in the scene unparented, and
        // WormKilled must be set because Tutorial is on.
        RunUntil(() => r == null);
        Assert.Equal(1, Count("Boom")); Assert.Equal(2, Count("PalatPiece")); Assert.Equal(0, Pieces.Sum(Count));
        Assert.Equal(100, score.Score);
        Assert.True(trail != null && trail.transform.parent == null && tutorial.WormKilled);
    }

    [Fact]
    public void RammersInEndlessModeDropRandomPiecesNotPalat()
    {
        Level("EndlessMode");
        // Killing 24 rammers at once gives a large sample for the random drops; the score is 24 ×
        // 100.
        List<BadGuySC> rammers = Enumerable.Range(0, 24).Select(i => Rammer(new Vector3(i, 5, 0))).ToList();
        GameObject medkit = Prefab("Medkit");
        rammers.ForEach(r => (r.GetComponent<HealthSC>().DesiredHealth, r.GetComponent<HealthSC>().SpawnMedkit, r.GetComponent<HealthSC>().Medkit) = (0, true, medkit));
        Host.Run(60);
        Assert.All(Pieces.Take(4), p => Assert.True(Count(p) > 0));
        Assert.InRange(Count("Pala4"), 6, 14); // both rolls can drop it: 10 in 24 expected, 4 if only the second
        Assert.InRange(Count("Medkit"), 6, 18); // one roll in two for each death, though a rammer lingers while dying
        Assert.Equal(0, Count("PalatPiece")); Assert.Equal(2400, score.Score);
    }

    [Fact]
    public void ShooterFiresWhilePlayerInTriggerTrashEveryNthLaserUpToMaxThenDies()
    {
        Level("Lvl1");
        HealthSC h = Enemy("BadGuy2", 0, typeof(BadGuy2Script));
        var s = h.GetComponent<BadGuy2Script>();
        s.Bullet = Prefab("Laser", typeof(LaserSC), typeof(BulletSC), typeof(SpriteRenderer), typeof(BoxCollider2D));
        s.Bullet.GetComponent<LaserSC>().LifeTime = 100; s.BulletPos = Child(s.gameObject, "BulletPos");
        s.MaxReload = 0.2f; s.Shoottimer = s.MaxShoottimer = 0.1f; s.BulletDamage = 7; s.Rotspeed = 5;
        s.ShotsTillTrash = 2; s.maxtotalTrash = 2; s.AnimChangeTimer = s.MaxAnimChangeTimer = 0.2f;
        s.DieTimer = 0.5f; s.AnimDieTimer = 0.2f;
        s.Pala1 = Pala(1); s.Pala2 = Pala(2); s.Pala3 = Pala(3); s.Pala4 = Pala(4); s.Pala5 = Pala(5);
        // Left alone for 60 steps, the shooter turns to face the player but fires nothing until
        // the player enters its trigger.
        Host.Run(60);
        Assert.True(Near(s.transform.up, Right)); Assert.Equal(0, Count("Laser"));

        s.SendMessage("OnTriggerEnter2D", PlayerCol);
        // Every second laser (ShotsTillTrash 2) carries trash until maxtotalTrash 2 is reached,
        // giving false, true, false, true and then only false. Each laser takes BulletDamage 7.
        RunUntil(() => Count("Laser") == 6);
        GameObject[] lasers = GameObject.FindGameObjectsWithTag("Laser");
        Assert.Equal(new[] { false, true, false, true, false, false }, lasers.Select(l => l.GetComponent<LaserSC>().SpawnTrash));
        Assert.All(lasers, l => Assert.Equal(7, l.GetComponent<BulletSC>().Damage));
        // After the player leaves the trigger, 60 steps add no laser.
        s.SendMessage("OnTriggerExit2D", PlayerCol);
        Host.Run(60); Assert.Equal(6, Count("Laser"));

        // The player is back in range when the shooter dies, which checks that dying stops its
        // fire.
        s.SendMessage("OnTriggerEnter2D", PlayerCol);
        h.DesiredHealth = 0;
        Host.Step();
        // Death pays 300 at once, sets state 4 and plays one explosion. Within 15 steps each of
        // Pala1 to Pala5 drops once, and none drops again before removal.
        Assert.Equal(300, score.Score); Assert.Equal(4, State(s.gameObject)); Assert.Equal(1, Count("Boom"));
        Host.Run(15); Assert.All(Pieces, p => Assert.Equal(1, Count(p)));
        Assert.True(State(s.gameObject) == 4 && Count("Laser") == 6); // dying, it holds fire
        RunUntil(() => s == null);
        Assert.All(Pieces, p => Assert.Equal(1, Count(p)));
    }

    [Fact]
    public void TankTurnsAimsFiresLayer12BulletsAndWhenDeadLeavesTracksAndDrops()
    {
        Level("Lvl1");
        // The tank is on layer 11, and its bullets are expected on layer 12.
        HealthSC h = Enemy("BadGuy3", 11, typeof(BadGuy3Script));
        var t = h.GetComponent<BadGuy3Script>();
        GameObject tank = t.gameObject;
        t.turretSC = Gun(tank, out t.BulletPos, out t.Bullet, out t.FiringSound);
        GameObject turret = t.Turret = t.turretSC.gameObject;
        t.Traks1 = Child(tank, "Traks1"); t.Traks2 = Child(tank, "Traks2");
        t.Rotspeed = 60; t.TurretRotSpeed = 120; t.BulletSpeed = 10; t.BulletDamage = 4; t.MaxReload = 0.5f;
        t.Shoottimer = t.MaxShoottimer = 0.1f; t.AnimChangeTimer = t.MaxAnimChangeTimer = 0.2f; t.Dieanimtimer = 1;
        t.Palat = new List<GameObject> { Prefab("PalatPiece") };
        // Rotspeed 60 degrees a second turns the body about 1 degree in one step of 1/60 s.
        Host.Step();
        Assert.InRange(Quaternion.Angle(Quaternion.identity, tank.transform.rotation), 0.9f, 1.1f);
        Host.Run(100);
        Assert.True(Near(tank.transform.up, Right) && Near(turret.transform.up, Right));

        t.SendMessage("OnTriggerEnter2D", PlayerCol);
        // The bullet leaves at BulletSpeed 10 along the turret's facing (1,0,0), so its velocity
        // is (10,0,0).
        RunUntil(() => Count("Bullet") == 1);
        GameObject b = GameObject.FindGameObjectsWithTag("Bullet")[0];
        Assert.Equal(12, b.layer); Assert.Equal(4, b.GetComponent<BulletSC>().Damage);
        Assert.True(Near(Velocity(b), new Vector3(10, 0, 0)));
        // Firing sets the turret to state 1, which returns to 0 within 15 steps (AnimChangeTimer
        // 0.2 s is 12 steps).
        Assert.Equal(1, State(turret));
        Host.Run(15); Assert.Equal(0, State(turret));

        h.DesiredHealth = 0;
        // Two steps after death the test expects one explosion, turret state 2 and body state 3.
        // Once the tank is gone, its bullet remains, one Palat piece has dropped, and both tracks
        // are left behind unparented.
        Host.Run(2);
        Assert.True(t.Dead); Assert.Equal(1, Count("Boom"));
        Assert.Equal(2, State(turret)); Assert.Equal(3, State(tank));
        RunUntil(() => tank == null);
        Assert.Equal(1, Count("Bullet")); Assert.Equal(1, Count("PalatPiece"));
        Assert.True(t.Traks1 != null && t.Traks1.transform.parent == null && t.Traks2 != null && t.Traks2.transform.parent == null);
    }

    [Fact]
    public void WormHitsFlashAllPartsThenTailExplodesAndGoesOneByOneBeforeHead()
    {
        Level("Lvl1");
        // The player is at (10,0,0), and the head must turn toward it and move right.
        player.transform.position = new Vector3(10, 0, 0);
        TutorialSC tutorial = Tutorial();
        HealthSC h = Enemy("BadGuy1", 20, typeof(BadGuy1MatoSC));
        var w = h.GetComponent<BadGuy1MatoSC>();
        GameObject head = w.gameObject; head.AddComponent<SpriteRenderer>();
        w.Speed = 5; w.DieTimer = 0.3f; w.ExplosionDelay = w.MaxExplosionDelay = 0.2f; w.DieSpeed = 0.2f; w.AnimTimer = 0.2f;
        w.TutorialWorm = true; w.ExplosionSound = h.ExplosionSound; w.Tailparts = new List<GameObject>();
        // Three tail parts sit at x = -1, -2 and -3, each following the part ahead of it; the
        // first follows the head.
        for (int i = 1; i <= 3; i++)
        {
            var part = new GameObject("BadGuy1MatoTail", typeof(TailScript), typeof(Animator), typeof(Rigidbody2D), typeof(BoxCollider2D));
            part.transform.position = new Vector3(-i, 0, 0);
            var ts = part.GetComponent<TailScript>();
            ts.ParentWorm = head; ts.WormPartToFollow = i == 1 ? head : w.Tailparts[i - 2]; ts.Speed = 1; ts.AnimTimer = 0.2f;
            w.Tailparts.Add(part);
        }
        List<GameObject> tails = w.Tailparts.ToList(), all = tails.Append(head).ToList();
        Host.Run(10);
        Assert.True(Near(head.transform.up, Right) && Velocity(head).x > 0 && tails[2].transform.position.x > -3);

        // A hit of 3 on a middle tail part lowers the head's DesiredHealth from 10 to 7 at once.
        // It also flashes every part to state 1, which returns to 0 within 15 steps.
        tails[1].SendMessage("OnCollisionEnter2D", Hit(tails[1], 3));
        Assert.Equal(7, h.DesiredHealth); Assert.All(all, p => Assert.Equal(1, State(p)));
        Host.Run(15); Assert.All(all, p => Assert.Equal(0, State(p)));

        // A hit of 10 kills the worm. Each step then records, in first-seen order, tail
        // explosions, the score, tail removals and finally the head.
        head.SendMessage("OnCollisionEnter2D", Hit(head, 10));
        var events = new List<string>();
        for (int f = 0; head != null && f < 600; f++)
        {
            Host.Step();
            for (int i = 0; i < 3; i++)
                Note(events, tails[i] == null ? "gone" + i : State(tails[i]) == 2 ? "boom" + i : null);
            // When the 5 points are paid, every tail part must be parented to the head.
            if (score.Score == 5 && Note(events, "score")) Assert.All(tails, p => Assert.True(p.transform.parent == head.transform));
            if (head == null) Note(events, "head");
        }
        // The expected order: tails explode front to back, the score comes before any tail is
        // removed, tails go in the same order, and the head goes last.
        Assert.Equal(new[] { "boom0", "boom1", "boom2", "score", "gone0", "gone1", "gone2", "head" }, events);
        Assert.True(score.Score == 5 && tutorial.WormKilled);
    }

    [Fact]
    public void BigTurretFiresAfterWindUpWhilePlayerInEitherTriggerThenDies()
    {
        Level("Lvl1");
        HealthSC h = Enemy("Big Turret", 0, typeof(TurretSC));
        var t = h.GetComponent<TurretSC>();
        GameObject body = t.gameObject;
        t.turretSC = Gun(body, out t.BulletPos, out t.Bullet, out t.FiringSound);
        GameObject part = t.Turret = t.turretSC.gameObject;
        t.turretSC.BigTurret = true;
        // At 180 degrees a second for both parts, 60 steps are enough to face the player.
        t.Rotspeed = t.TurretRotSpeed = 180; t.MaxReload = 1;
        t.Shoottimer = t.MaxShoottimer = 0.5f; t.AnimChangeTimer = t.MaxAnimChangeTimer = 0.2f; t.Dieanimtimer = 0.2f;
        t.Pala1 = Pala(1); t.Pala2 = Pala(2); t.Pala3 = Pala(3); t.Pala4 = Pala(4);
        Host.Run(60);
        Assert.True(Near(body.transform.up, Right) && Near(part.transform.up, Right));

        part.SendMessage("OnTriggerEnter2D", PlayerCol);
        // Shoottimer 0.5 s gives a 30-step wind-up: no bullet after 29 steps, one after 31, with
        // the turret in state 1.
        Host.Run(29); Assert.Equal(0, Count("Bullet"));
        Host.Run(2); Assert.Equal(1, Count("Bullet")); Assert.Equal(1, State(part));
        part.SendMessage("OnTriggerExit2D", PlayerCol);
        Host.Run(120); Assert.Equal(1, Count("Bullet"));
        // The body's own trigger also counts as the player being in range, and it fires after the
        // same 30-step wind-up.
        body.SendMessage("OnTriggerEnter2D", PlayerCol);
        Host.Run(31); Assert.Equal(2, Count("Bullet"));
        body.SendMessage("OnTriggerExit2D", PlayerCol);

        h.DesiredHealth = 0;
        // Two steps after death the turret is in state 2 and the body in state 3. Within 15 steps,
        // past Dieanimtimer 0.2 s (12 steps), the body is gone and has dropped Pala1 to Pala4 once
        // each.
        Host.Run(2);
        Assert.True(t.Dead); Assert.Equal(1, Count("Boom")); Assert.Equal(2, State(part)); Assert.Equal(3, State(body));
        Host.Run(15); Assert.True(body == null);
        Assert.All(Pieces.Take(4), p => Assert.Equal(1, Count(p)));
    }

    [Fact]
    public void SpawnerSpawnsOnlyWhileOnClearsHurtLookAndDiesWithPalat()
    {
        Level("Lvl1");
        // With ChangeAnimWhenDamaged set, a hit is expected to show hurt state 3.
        HealthSC h = Enemy("Spawner", 20, typeof(SpawnerMachineSC)); h.ChangeAnimWhenDamaged = true;
        var s = h.GetComponent<SpawnerMachineSC>(); GameObject m = s.gameObject;
        s.ObjToSpawn = Prefab("Minion"); s.Palat = new List<GameObject> { Prefab("PalatPiece") };
        s.TimerToSpawn = s.MaxTimerToSpawn = 1; s.AnimChangetimer = s.MaxAnimChangeTimer = 0.25f;
        s.hurtExitTimer = s.MaxHurtExitTimer = 0.3f; s.DestroyTimer = 0.5f;
        // While ON is false, 120 steps spawn nothing.
        Host.Run(120); Assert.Equal(0, Count("Minion"));

        s.ON = true;
        // TimerToSpawn 1 s is 60 steps, so state 1 shows at step 61. 15 steps later
        // (AnimChangetimer 0.25 s) the minion appears with state 2, and 16 more steps return the
        // state to 0.
        Host.Run(61); Assert.Equal(1, State(m));
        Host.Run(15); Assert.Equal(1, Count("Minion")); Assert.Equal(2, State(m));
        Host.Run(16); Assert.Equal(0, State(m));
        // A hit of 2 shows hurt state 3 at once. hurtExitTimer 0.3 s is 18 steps, so the state is
        // back to 0 by step 19.
        m.SendMessage("OnCollisionEnter2D", Hit(m, 2));
        Assert.Equal(3, State(m));
        Host.Run(19); Assert.Equal(0, State(m));
        Host.Run(60); Assert.Equal(2, Count("Minion"));

        h.DesiredHealth = 0;
        // Dying shows state 4 and one explosion, but the machine stays until DestroyTimer 0.5 s
        // (30 steps) has passed. It drops one Palat piece, and the minions it spawned remain.
        Host.Step(); Assert.Equal(4, State(m)); Assert.Equal(1, Count("Boom")); Assert.True(m != null);
        Host.Run(31); Assert.True(m == null);
        Assert.Equal(1, Count("PalatPiece")); Assert.Equal(2, Count("Minion"));
    }
}
