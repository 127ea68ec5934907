/*
 * Tests for the player and HealthSC targets. Each test builds a player as a level would hold it,
 * then checks driving, aiming, each gun, damage, death, healing and how enemies die. PlayerScene
 * holds the shared builders: BuildPrefabs makes the sound, splat and shot prefabs, and BuildPlayer
 * calls it, stores the chosen gun in EquippedOne and wires every field PlayerMovement reads.
 * Target builds any HealthSC together with its health bar. PlayerTests feeds collisions to targets
 * through SendMessage, and sets Input, PlayerPrefs and Time.timeScale around Host steps.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.StandIn;
using UnityStandardAssets.CrossPlatformInput;
using Xunit;
using Object = UnityEngine.Object;

/// <summary>The player, its prefabs and HealthSC targets as a level holds them.</summary>
public abstract class PlayerScene : EngineTest
{
    /// <summary>
    /// The built player's movement and health components; both stay null until BuildPlayer runs.
    /// </summary>
    protected PlayerMovement pm;
    protected HealthSC hp;
    /// <summary>
    /// These prefabs and the mobile-controls object are kept so tests can count clones by name or
    /// check whether an object is active.
    /// </summary>
    protected GameObject bulletP, laserP, fragP, soundP, splatP, mobile;
    protected GameObject[] gems;
    /// <summary>
    /// One controller per gun, in the order BuildPlayer assigns them (normal, laser, tri, rapid,
    /// frag, super). This lets tests check the turret's controller with Assert.Same against
    /// anims[gun].
    /// </summary>
    protected RuntimeAnimatorController[] anims = Enumerable.Range(0, 6).Select(_ => new RuntimeAnimatorController()).ToArray();
    protected static readonly Sprite Bio = new Sprite();

    /// <summary>
    /// A live parent takes the new object as its child; with null the object stays at the root.
    /// </summary>
    protected static GameObject Go(string name, GameObject parent, params Type[] types)
    {
        var g = new GameObject(name, types);
        if (parent) g.transform.parent = parent.transform;
        return g;
    }
    protected static GameObject Prefab(string name, string tag, params Type[] types) => Host.MarkPrefab(new GameObject(name, types) { tag = tag });
    protected static Collider2D Col(GameObject g) => g.GetComponent<Collider2D>();
    /// <summary>
    /// Only live Bullet-tagged objects are found by exact name, so spawned shots are counted as the
    /// name plus "(Clone)".
    /// </summary>
    protected static GameObject[] Shots(string name) => GameObject.FindGameObjectsWithTag("Bullet").Where(g => g.name == name).ToArray();
    /// <summary>
    /// Any extra components come first, then BulletSC and the physics parts. splatP is copied into
    /// Flower, so BuildPrefabs creates the splat prefab before its first shot.
    /// </summary>
    GameObject Shot(string name, float damage, params Type[] more)
    {
        var b = Prefab(name, "Bullet", more.Concat(new[] { typeof(BulletSC), typeof(SpriteRenderer), typeof(BoxCollider2D), typeof(Rigidbody2D) }).ToArray())
            .GetComponent<BulletSC>();
        (b.bullet, b.LifeTime, b.Damage, b.Bio, b.Flower) = (true, 3, damage, Bio, splatP);
        return b.gameObject;
    }

    // Full health, with the bar HealthSC needs: a child Canvas holding the Green RectTransform.
    protected static HealthSC Target(string name, string tag, Vector3 pos, params Type[] types)
    {
        var h = Go(name, null, types.Append(typeof(HealthSC)).Append(typeof(BoxCollider2D)).ToArray()).GetComponent<HealthSC>();
        (h.tag, h.transform.position) = (tag, pos);
        // All three health values start at 100. Damage shows in DesiredHealth, and tests read
        // Green's x scale as the fraction left, 0.6 at 60.
        h.Health = h.MaxHealth = h.DesiredHealth = 100;
        h.Green = Go("Green", Go("HealthBar", h.gameObject, typeof(Canvas)), typeof(RectTransform)).GetComponent<RectTransform>();
        return h;
    }

    /// <summary>
    /// The order matters: soundP and splatP exist before any Shot call. laserP starts as an
    /// ordinary shot and then becomes a laser by clearing bullet and changing its layer.
    /// </summary>
    protected void BuildPrefabs()
    {
        soundP = Prefab("Sound", "Sound", typeof(AudioSource), typeof(ExplosionSoundScript));
        soundP.GetComponent<ExplosionSoundScript>().clips = new List<AudioClip> { new AudioClip() };
        splatP = Prefab("Splat", "Splat", typeof(SpriteRenderer), typeof(SplatSC));
        splatP.GetComponent<SplatSC>().SplatImages = new List<Sprite> { new Sprite(), new Sprite() };
        bulletP = Shot("Bullet", 10);
        laserP = Shot("Laser", 0, typeof(LaserSC));
        (laserP.layer, laserP.GetComponent<BulletSC>().bullet) = (19, false);
        var l = laserP.GetComponent<LaserSC>();
        (l.LifeTime, l.EndingSpeed, l.splat) = (3, 20, splatP);
        (l.Roska1, l.Roska2, l.Roska3) = (Prefab("Roska1", "Trash"), Prefab("Roska2", "Trash"), Prefab("Roska3", "Trash"));
        // The frag bomb's Seed is its own zero-damage shot prefab named Seed, not bulletP.
        fragP = Prefab("FragBomb", "Bullet", typeof(FragBombSC), typeof(Animator), typeof(Rigidbody2D), typeof(BoxCollider2D));
        var f = fragP.GetComponent<FragBombSC>();
        (f.Seed, f.Totalseeds, f.SeedSpeed, f.SeedDamage, f.ExplosionRange, f.dietimer, f.explosiontimer) = (Shot("Seed", 0), 8, 4, 5, 5, 1, 0.5f);
    }

    protected void BuildPlayer(int gun = 0)
    {
        // The gun is stored before anything is built, so the player reads EquippedOne on its first
        // step.
        PlayerPrefs.SetInt("EquippedOne", gun);
        BuildPrefabs();
        new GameObject("Main Camera", typeof(Camera)) { tag = "MainCamera" };
        hp = Target("Player", "Player", Vector3.zero, typeof(PlayerMovement), typeof(Rigidbody2D), typeof(AudioSource));
        pm = hp.GetComponent<PlayerMovement>();
        GameObject t = pm.Turretti = Go("Turret", pm.gameObject, typeof(Animator));
        // The names are split on spaces, so this order fixes the indexes below: c[0..2] are the
        // bullet positions, c[3..7] the gems and c[8..11] the guide objects.
        GameObject[] c = "BulletPos BulletPos2 BulletPos3 LaserGem TriGem RapidGem FragGem SuperGem SivuHommat KeskiHomma KeskiYmpyrä SivuYmpyrät"
            .Split(' ').Select(n => Go(n, t)).ToArray();
        // gems[0] lands on BulletPos3, which is not a gem, so the gun test checks gems only from k
        // = 1.
        gems = c.Skip(2).Take(6).ToArray(); // gems[k] is gun k's
        (pm.BulletPos, pm.BulletPos2, pm.BulletPos3, pm.LaserGem, pm.triGem, pm.RapidGem) = (c[0], c[1], c[2], c[3], c[4], c[5]);
        (pm.FragGem, pm.Supergem, pm.SivuHommat, pm.KeskiHomma, pm.KeskiYmpyrä, pm.SivuYmpyrät) = (c[6], c[7], c[8], c[9], c[10], c[11]);
        (pm.NormalAnimator, pm.LaserAnimator, pm.TriAnimator, pm.RapidAnimator, pm.FragAnimator, pm.SuperAnimator) = (anims[0], anims[1], anims[2], anims[3], anims[4], anims[5]);
        (pm.Legs, pm.HealthBar) = (Go("Legs", pm.gameObject, typeof(Animator)), hp.Green.transform.parent.gameObject);
        (pm.Bullet, pm.Laser, pm.Fragbullet, pm.SuperBullet, pm.ExplosionSound, pm.FiringSound) = (bulletP, laserP, fragP, Shot("SuperBullet", 50), soundP, soundP);
        (pm.FailCanvas, pm.Mobilecontrols) = (Go("FailCanvas", null, typeof(Canvas)), mobile = Go("MobileControls", null));
        // Both start inactive so tests can see death and the Android platform switch them on.
        pm.FailCanvas.SetActive(false);
        mobile.SetActive(false);
        (pm.Speed, pm.BulletSpeed, pm.LaserSpeed, pm.FragSpeed, pm.SuperSpeed, pm.LaserDamage, pm.TriDamage, pm.rapidFireDamage) = (600, 10, 20, 5, 15, 15, 7, 4);
        // Every reload is 0.5, so with 0.25 s steps each gun fires on every other step: three
        // volleys in six steps.
        pm.MaxReloadTime = pm.MaxLaserReload = pm.MaxTrireload = pm.maxRapidReload = pm.maxFragReload = pm.MaxsuperReload = 0.5f;
        (pm.DieTimer, pm.ExploTimer, pm.SlowMoSpeed) = (1, 0.5f, 0.005f);
    }
}

/// <summary>J10 driving and aiming, J11 weapons, J13 health and death.</summary>
public class PlayerTests : PlayerScene
{
    /// <summary>
    /// A bare hit source with only BulletSC and a collider; seed marks shots that must not hurt the
    /// player.
    /// </summary>
    static GameObject Shot(float damage, bool seed = false)
    {
        var b = Go("Shot", null, typeof(BulletSC), typeof(BoxCollider2D)).GetComponent<BulletSC>();
        (b.tag, b.Damage, b.Seed) = ("Bullet", damage, seed);
        return b.gameObject;
    }
    /// <summary>
    /// OnCollisionEnter2D is called directly with a collision built from the hitter and the part it
    /// hit, the target itself by default, so no physics step is needed.
    /// </summary>
    static void Hit(HealthSC h, GameObject by, GameObject part = null) =>
        h.SendMessage("OnCollisionEnter2D", new Collision2D(Col(by), Col(part ?? h.gameObject)));

    [Fact]
    public void WasdDrivesLegsFollowTurretFacesTheMouseUnlessHeldAndPTogglesSlowMotion()
    {
        BuildPlayer();
        // The mouse sits to the right of the player at the origin, so the turret is expected to
        // point along +x.
        Input.MoveMouse(new Vector3(1920, 540));
        Input.Press(KeyCode.W);
        Input.Press(KeyCode.D);
        Host.Run(30);
        Vector2 v = pm.GetComponent<Rigidbody2D>().velocity;
        Assert.Equal(v.x, v.y, 4);
        Assert.Equal(29 * 600 / 3600f, v.magnitude, 3); // 29 pushes of Speed x dt x dt, as strong as straight
        Assert.Equal(1, pm.Legs.GetComponent<Animator>().speed); // walking, facing the velocity
        Assert.Equal(0.7071f, pm.Legs.transform.up.x, 3);
        Assert.True(pm.Turretti.transform.up.x > 0.99f);
        // With both flags off, no further pushes are added and the held mouse fires nothing.
        pm.AbleToMove = pm.AbleToShoot = false;
        Input.PressMouse(0);
        Host.Run(10);
        Assert.Equal(30 * 600 / 3600f, pm.GetComponent<Rigidbody2D>().velocity.magnitude, 3); // only the push already given
        Assert.Empty(Shots("Bullet(Clone)"));
        // P switches the time scale between 0.25 and 1. The Aim pref set before the second press
        // takes effect on that frame and hides KeskiHomma.
        Input.Press(KeyCode.P);
        Host.Step();
        Assert.Equal(0.25f, Time.timeScale);
        Input.Press(KeyCode.P);
        PlayerPrefs.SetInt("Aim", 1);
        Host.Step();
        Assert.Equal(1, Time.timeScale);
        Assert.False(pm.KeskiHomma.activeSelf);
    }

    [Fact]
    public void OnAndroidTheSticksDriveAimAndFire()
    {
        // The platform is set before building, so the player takes the CrossPlatformInputManager
        // sticks and shows the mobile controls.
        Application.platform = RuntimePlatform.Android;
        BuildPlayer();
        // W is also pressed, but only the stick's x shows in the velocity. Vertical2 at -1 turns
        // the turret to -y and fires a single shot within two frames.
        CrossPlatformInputManager.SetAxis("Horizontal", 1);
        CrossPlatformInputManager.SetAxis("Vertical2", -1);
        Input.Press(KeyCode.W);
        Host.Run(2);
        CrossPlatformInputManager.SetAxis("Horizontal", 0);
        CrossPlatformInputManager.SetAxis("Vertical2", 0);
        Assert.True(mobile.activeSelf && pm.GetComponent<Rigidbody2D>().velocity == new Vector2(10 / 60f, 0)); // the stick, not W
        Assert.Equal(-1, pm.Turretti.transform.up.y, 3);
        Assert.Single(Shots("Bullet(Clone)"));
    }

    [Fact]
    public void EveryGunFiresItsShotsAtItsReloadRateWithItsGemAnimatorAndGuides()
    {
        // These arrays hold each gun's expectations, indexed by EquippedOne: the prefab name,
        // shots per volley, speed and damage. The frag bomb's damage is not checked.
        string[] shot = { "Bullet", "Laser", "Bullet", "Bullet", "FragBomb", "SuperBullet" };
        int[] per = { 1, 1, 3, 1, 1, 3 };
        float[] speed = { 10, 20, 10, 10, 5, 15 }, damage = { 10, 15, 7, 4, 0, 50 };
        for (int gun = 0; gun < 6; gun++)
        {
            Host.Reset(); // no Aim pref: the guides show, as the settings panel does
            BuildPlayer(gun);
            // A long explosion timer keeps the frag bombs alive so all three volleys can be
            // counted.
            fragP.GetComponent<FragBombSC>().explosiontimer = 10;
            Input.PressMouse(0);
            Host.Step(0.25f);
            Assert.Empty(Shots(shot[gun] + "(Clone)")); // fires one frame after the click
            Host.Run(5, 0.25f);
            Assert.Equal(3 * per[gun], Shots(shot[gun] + "(Clone)").Length);
            Assert.All(Shots(shot[gun] + "(Clone)"), s =>
            {
                Assert.Equal(speed[gun], s.GetComponent<Rigidbody2D>().velocity.magnitude, 3);
                if (gun != 4) Assert.Equal(damage[gun], s.GetComponent<BulletSC>().Damage);
                if (gun is 0 or 2 or 3) Assert.True(s.GetComponent<BulletSC>().PlayerBullet);
            });
            Assert.Single(GameObject.FindGameObjectsWithTag("Sound"));
            Assert.Same(anims[gun], pm.Turretti.GetComponent<Animator>().runtimeAnimatorController);
            for (int k = 1; k < 6; k++) Assert.Equal(k == gun, gems[k].activeSelf);
            // The guides: KeskiHomma is on with no Aim pref, SivuHommat for guns 2 and 5,
            // KeskiYmpyrä for guns 4 and up, and SivuYmpyrät only for gun 5.
            Assert.Equal((true, gun is 2 or 5, gun >= 4, gun == 5),
                (pm.KeskiHomma.activeSelf, pm.SivuHommat.activeSelf, pm.KeskiYmpyrä.activeSelf, pm.SivuYmpyrät.activeSelf));
        }
    }

    [Fact]
    public void HitsLowerHealthShieldsBlockSeedsSpareThePlayerAndRammersDrainPerSecond()
    {
        BuildPlayer();
        (hp.ChangeAnimWhenDamaged, hp.ObjWithAnimator) = (true, pm.Turretti);
        Host.Step();
        // bullet is kept to check that it is destroyed on hit. The rammer deals 60 and is tagged
        // Rammer, so it drains health through OnCollisionStay2D instead.
        GameObject shield = Go("Shield", pm.gameObject, typeof(BoxCollider2D)), bullet = Shot(10), rammer = Shot(60);
        (shield.tag, rammer.tag) = ("Shield", "Rammer");
        // Neither a hit on the Shield child nor a seed shot lowers health.
        Hit(hp, Shot(10), shield);
        Hit(hp, Shot(5, seed: true));
        Assert.Equal(100, hp.DesiredHealth);
        Hit(hp, bullet);
        Assert.Equal((90f, 1), (hp.DesiredHealth, pm.Turretti.GetComponent<Animator>().GetInteger("State")));
        // 30 frames at 1/60 s is half a second, so a rammer dealing 60 per second takes 30: from
        // 90 to 60, and 10 + 30 = 40 lost in total.
        for (int i = 0; i < 30; i++)
        {
            hp.SendMessage("OnCollisionStay2D", new Collision2D(Col(rammer), Col(hp.gameObject)));
            Host.Step();
        }
        Assert.True(bullet == null);
        Assert.Equal(60, hp.DesiredHealth, 3);
        Assert.Equal(40, hp.TotalHealthLost, 3);
        // After a second the bar has caught up with the health left.
        Host.Run(60);
        Assert.Equal(0.6f, hp.Green.localScale.x, 3);
    }

    [Fact]
    public void ThePlayersLaserDamageWaitsForLateUpdateAnEnemysDoesNot()
    {
        BuildPlayer();
        HealthSC enemy = Target("Enemy", "Damager", Vector3.one);
        Host.Step();
        GameObject laser = Object.Instantiate(laserP);
        laser.GetComponent<BulletSC>().Damage = 15;
        // The player's laser damage waits for the next step, so DesiredHealth still reads 100 here
        // while the enemy's is already 85.
        hp.SendMessage("OnTriggerEnter2D", Col(laser));
        enemy.SendMessage("OnTriggerEnter2D", Col(laser));
        Assert.Equal((100f, 85f), (hp.DesiredHealth, enemy.DesiredHealth));
        Host.Step();
        Assert.Equal((85f, 15f, true), (hp.DesiredHealth, hp.TotalHealthLost, laser != null));
        laser.GetComponent<LaserSC>().HitAndcantDoAnything = true; // it hit something first: its hit is skipped
        hp.SendMessage("OnTriggerEnter2D", Col(laser));
        Host.Step();
        // With the flag cleared the hit counts again: 85 - 15 = 70, which shows the skipped hit
        // took nothing.
        laser.GetComponent<LaserSC>().HitAndcantDoAnything = false;
        hp.SendMessage("OnTriggerEnter2D", Col(laser));
        Host.Step();
        Assert.Equal(70f, hp.DesiredHealth);
    }

    [Fact]
    public void AtZeroThePlayerSlowsTimeShowsTheFailCanvasAfterExploTimerAndGoesAfterDieTimer()
    {
        BuildPlayer();
        Host.Step();
        hp.DesiredHealth = 0;
        Host.Step();
        Assert.Equal(0.99f, Time.timeScale, 4);
        Assert.Equal((2, 0.2f), (pm.Turretti.GetComponent<Animator>().GetInteger("State"), GameObject.Find("Sound(Clone)").GetComponent<AudioSource>().pitch));
        Assert.False(pm.HealthBar.GetComponent<Canvas>().enabled);
        int frames = 0;
        while (!pm.FailCanvas.activeSelf && frames++ < 200) Host.Step();
        Assert.InRange(frames, 31, 199); // ExploTimer runs on slowed time
        Assert.Equal((1f, true), (Time.timeScale, pm != null));
        // pm == null uses Unity's destroyed-object equality, so this checks that the player object
        // was destroyed.
        Host.Run(40);
        Assert.True(pm == null);
    }

    [Fact]
    public void AMedkitHeals25UpToTheMaximum()
    {
        BuildPlayer();
        Host.Step();
        // Each case pairs health before with health after: 50 becomes 75, 90 is capped at 100, and
        // at full health the kit is left in place.
        foreach ((float before, float after) in new[] { (50f, 75f), (90f, 100f), (100f, 100f) })
        {
            hp.DesiredHealth = before;
            // The kit is named as a spawned clone would be.
            var kit = Go("Medkit(Clone)", null, typeof(BoxCollider2D));
            pm.SendMessage("OnTriggerEnter2D", Col(kit));
            Host.Step();
            Assert.Equal((after, before == 100), (hp.DesiredHealth, kit != null));
        }
    }

    [Fact]
    public void AtZeroEachEnemyKindDiesItsOwnWay()
    {
        // Only the prefabs are built here, for the explosion sound; no player is built.
        BuildPrefabs();
        var score = new GameObject("Main Camera", typeof(Camera), typeof(ScoreSC)) { tag = "MainCamera" }.GetComponent<ScoreSC>();
        HealthSC Dying(string name, string tag, params Type[] t)
        {
            HealthSC h = Target(name, tag, Vector3.zero, t);
            (h.DesiredHealth, h.ExplosionSound) = (0, soundP);
            return h;
        }
        HealthSC plain = Dying("Enemy", "Damager"), rammer = Dying("Rammer", "Rammer", typeof(BadGuySC)),
            tank = Dying("BadGuy3", "Damager", typeof(BadGuy3Script)), laserGuy = Dying("BadGuy2", "Damager", typeof(BadGuy2Script), typeof(Animator)),
            turret = Dying("Big Turret", "Damager", typeof(TurretSC));
        // Only HealthSC's part is under test: the score texts and the enemies' own scripts stay off.
        score.enabled = rammer.GetComponent<BadGuySC>().enabled = tank.GetComponent<BadGuy3Script>().enabled = false;
        laserGuy.GetComponent<BadGuy2Script>().enabled = turret.GetComponent<TurretSC>().enabled = false;
        tank.gameObject.layer = 11;
        (plain.SpawnMedkit, plain.Medkit) = (true, Prefab("Medkit", "Untagged"));
        // Two frames let each HealthSC act on zero health. plain drops a medkit clone and is
        // destroyed, the rammer's bar canvas hides, and each scripted enemy gets its Dead or
        // StartDieTimer flag set.
        Host.Run(2);
        Assert.True(plain == null && GameObject.Find("Medkit(Clone)") != null && !rammer.Green.transform.parent.GetComponent<Canvas>().enabled);
        Assert.True(rammer.GetComponent<BadGuySC>().Dead && tank.GetComponent<BadGuy3Script>().Dead && turret.GetComponent<TurretSC>().Dead);
        Assert.Equal((true, 300), (laserGuy.GetComponent<BadGuy2Script>().StartDieTimer, score.Score));
        Assert.Equal(4, GameObject.FindGameObjectsWithTag("Sound").Length); // all but the rammer, once
    }
}
