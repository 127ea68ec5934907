/*
 * Moves bullets, bullet killers, a laser, splats and a frag bomb through stepped frames and
 * asserts what survives, what spawns and how health changes. Each test first calls BuildPrefabs
 * and then works from the prefab fields it fills. Timing checks count frames, and a frame is a
 * sixtieth of a second: the laser's speed of 6 moves it 0.1 per frame.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.StandIn;
using Xunit;
using Object = UnityEngine.Object;

/// <summary>J12: bullets, bullet killers, laser, splats and the frag bomb.</summary>
public class ProjectileTests : PlayerScene
{
    [Fact]
    public void BulletsDieOnKiviAndBulletKillersAndAPlayerBulletHasItsSpriteAndLeavesAFlower()
    {
        BuildPrefabs();
        GameObject kivi = Go("Kivi", null, typeof(BoxCollider2D)), wall = Go("Wall", null, typeof(Bulletkiller), typeof(BoxCollider2D)),
            zone = Go("Zone", null, typeof(Bulletkiller), typeof(BoxCollider2D));
        zone.GetComponent<Bulletkiller>().KillWithTrigger = true;
        // Five identical bullets: index 0 hits the Kivi object, 1 collides with the wall, 2 only
        // triggers the wall, 3 triggers the zone and 4, the player bullet, is never touched.
        GameObject[] b = Enumerable.Range(0, 5).Select(_ => Object.Instantiate(bulletP)).ToArray();
        b[4].GetComponent<BulletSC>().PlayerBullet = true;
        Host.Step();
        // After one frame the player bullet wears the Bio sprite, while a plain one still has
        // none.
        Assert.Equal((Bio, null), (b[4].GetComponent<SpriteRenderer>().sprite, b[2].GetComponent<SpriteRenderer>().sprite));
        b[0].SendMessage("OnCollisionEnter2D", new Collision2D(Col(kivi), Col(b[0])));
        wall.SendMessage("OnCollisionEnter2D", new Collision2D(Col(b[1]), Col(wall)));
        wall.SendMessage("OnTriggerEnter2D", Col(b[2]));
        zone.SendMessage("OnTriggerEnter2D", Col(b[3]));
        Host.Step();
        // The wall lacks KillWithTrigger, so b[2] survives its trigger, while the zone has it and
        // removes b[3].
        Assert.Equal(new[] { true, true, false, true, false }, b.Select(x => x == null));
        // 180 frames let the two survivors expire on their own.
        Host.Run(180);
        Assert.True(b[2] == null && b[4] == null);
        Assert.Single(GameObject.FindGameObjectsWithTag("Splat")); // only the player's leaves a flower
    }

    [Fact]
    public void ALaserFliesShrinksDropsOneTrashPieceAndLeavesASplatThatGoes()
    {
        BuildPrefabs();
        // Values set on the prefab before instantiating, so the laser and every splat spawned
        // later start with them.
        LaserSC ls = laserP.GetComponent<LaserSC>();
        (ls.LifeTime, ls.Speed, ls.SpawnTrash, splatP.GetComponent<SplatSC>().lifetime) = (0.5f, 6, true, 1);
        GameObject laser = Object.Instantiate(laserP, Vector3.zero, Quaternion.identity);
        ls = laser.GetComponent<LaserSC>();
        Host.Run(21);
        // 21 frames at 0.1 per frame put the laser at y 2.1.
        Assert.Equal(21 / 10f, laser.transform.position.y, 3);
        // Four units per second for 20 frames: 5.3 - 1.333 = 3.967.
        Assert.Equal(5.3f - 4 * 20 / 60f, ls.CurLength, 3); // shrinking since LifeTime 0.21
        var box = laser.GetComponent<BoxCollider2D>();
        // Collider height, collider offset and sprite height all follow CurLength, and an offset
        // of half the length makes the box span from the origin to the tip.
        Assert.Equal((ls.CurLength, ls.CurLength / 2, ls.CurLength), (box.size.y, box.offset.y, laser.GetComponent<SpriteRenderer>().size.y));
        // 31 frames pass the 0.5 s LifeTime, so the laser is gone and has dropped one Trash and a
        // splat.
        Host.Run(10);
        Assert.True(laser == null);
        Assert.Single(GameObject.FindGameObjectsWithTag("Trash"));
        GameObject splat = GameObject.Find("Splat(Clone)");
        // Thirteen splats in all, so every image in SplatImages is expected to be picked at least
        // once.
        GameObject[] more = Enumerable.Range(0, 12).Select(_ => Object.Instantiate(splatP)).ToArray();
        Host.Step();
        Assert.All(splatP.GetComponent<SplatSC>().SplatImages, image => Assert.Contains(more.Append(splat), s => s.GetComponent<SpriteRenderer>().sprite == image));
        // The first splat's lifetime of 1 runs out within 60 more frames.
        Host.Run(60);
        Assert.True(splat == null);
    }

    [Fact]
    public void AFragBombExplodesOnItsTimerOrOnContactHurtingByDistanceAndSpraysItsSeedsInARing()
    {
        BuildPrefabs();
        // The bomb sits at the origin, so the player and near are 2 units away, far is 9 and the
        // rammer is 3.
        HealthSC player = Target("Player", "Player", new Vector3(2, 0, 0)), near = Target("Enemy", "Damager", new Vector3(0, 2, 0)),
            far = Target("Enemy", "Damager", new Vector3(0, 9, 0)), rammer = Target("Rammer", "Rammer", new Vector3(-3, 0, 0));
        GameObject bomb = Object.Instantiate(fragP, Vector3.zero, Quaternion.identity);
        // Nothing is hurt at frame 29, and by frame 31 the timer has fired.
        Host.Run(29);
        Assert.Equal(100, near.DesiredHealth);
        // Near loses 5 - 2 = 3, the rammer 5 - 3 = 2, far is beyond reach at 9 and the player
        // loses 5 × 3 = 15.
        Host.Run(2);
        // 5 - distance each, the player five times that
        Assert.Equal((85f, 97f, 100f, 98f), (player.DesiredHealth, near.DesiredHealth, far.DesiredHealth, rammer.DesiredHealth));
        Assert.Equal(1, bomb.GetComponent<Animator>().GetInteger("State"));
        GameObject[] seeds = Shots("Seed(Clone)");
        Assert.Equal((8, true, 5f), (seeds.Length, seeds[0].GetComponent<BulletSC>().Seed, seeds[0].GetComponent<BulletSC>().Damage));
        // Eight seeds at speed 4 whose velocities cancel, so they spread evenly around the bomb.
        Assert.All(seeds, s => Assert.Equal(4, s.GetComponent<Rigidbody2D>().velocity.magnitude, 3));
        Assert.True(seeds.Aggregate(Vector2.zero, (sum, s) => sum + s.GetComponent<Rigidbody2D>().velocity) == Vector2.zero);
        // The bomb outlasts its explosion and is destroyed within 61 more frames.
        Host.Run(61);
        Assert.True(bomb == null);

        // A Super bomb ignores the player's touch, explodes on any other and spares the player.
        fragP.GetComponent<FragBombSC>().explosiontimer = 10;
        // Only one frame passes before the contacts, so Doonce reflects the collisions and not the
        // timer.
        var super = Object.Instantiate(fragP, Vector3.zero, Quaternion.identity).GetComponent<FragBombSC>();
        super.Super = true;
        Host.Step();
        super.SendMessage("OnCollisionEnter2D", new Collision2D(Col(player.gameObject), Col(super.gameObject)));
        Assert.False(super.Doonce);
        super.SendMessage("OnCollisionEnter2D", new Collision2D(Col(far.gameObject), Col(super.gameObject)));
        // The contact explosion takes another 3 from near (97 to 94) and leaves the player at 85.
        Assert.Equal((true, 85f, 94f), (super.Doonce, player.DesiredHealth, near.DesiredHealth));
    }
}
