/*
 * Covers three small scripts: a generator that turns each pixel of a map texture into a child
 * tile, a camera follower pulled toward the player, and tutorial hints that shrink to zero scale.
 * Each test builds its objects, steps frames with Host and then checks positions, velocities or
 * scales.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.StandIn;
using Xunit;

/// <summary>J26 level generation (LevelGenerator, KokoHomma, GrassScript), J27 camera follow
/// (CameraFollow), J28 tutorial hints (TutorialSC2).</summary>
public class LevelGenerationTests : EngineTest
{
    [Fact]
    public void EachMapPixelBecomesItsTileUnderTheGenerator()
    {
        // The 3 by 2 map holds a wall pixel, a door pixel and a green pixel that matches no
        // KokoHomma entry. The green pixel gets no tile, and the three pixels left unset become
        // grass, giving 5 children in all.
        Color wall = new Color(1, 0, 0), door = new Color(0, 0, 1);
        var map = new Texture2D(3, 2);
        map.SetPixel(1, 0, wall);
        map.SetPixel(2, 1, door);
        map.SetPixel(1, 1, new Color(0, 1, 0));
        var sprites = new List<Sprite> { new Sprite(), new Sprite() };
        var grass = new GameObject("Grass", typeof(SpriteRenderer), typeof(GrassScript));
        grass.GetComponent<GrassScript>().Sprites = sprites;
        var generator = new GameObject("Generator", typeof(LevelGenerator)).GetComponent<LevelGenerator>();
        generator.Map = map;
        generator.PelkkaRuoho = Host.MarkPrefab(grass);
        generator.KaikkiHommat = new[]
        {
            new KokoHomma { color = wall, prefab = Host.MarkPrefab(new GameObject("Wall")) },
            new KokoHomma { color = door, prefab = Host.MarkPrefab(new GameObject("Door")) },
        };
        Host.Step();

        var tiles = generator.transform.Cast<Transform>().ToList();
        Assert.Equal(5, tiles.Count);
        Vector3[] Places(string name) => tiles.Where(t => t.name == name + "(Clone)").Select(t => t.position).ToArray();
        // Tiles sit 5.12 units apart per pixel, so pixel (2, 0) lands at x 10.24 and pixel (0, 1)
        // at y 5.12.
        Assert.Equal(new[] { new Vector3(0, 0), new Vector3(0, 5.12f), new Vector3(10.24f, 0) }, Places("Grass"));
        Assert.Equal(new[] { new Vector3(5.12f, 0) }, Places("Wall"));
        Assert.Equal(new[] { new Vector3(10.24f, 5.12f) }, Places("Door"));
        Assert.All(tiles.Where(t => t.name == "Grass(Clone)"), t => Assert.Contains(t.GetComponent<SpriteRenderer>().sprite, sprites));
    }

    [Fact]
    public void CameraIsPulledHarderFurtherAwayButNotWhilePaused()
    {
        var player = new GameObject("Player");
        player.transform.position = new Vector3(10, 0);
        GameObject Cam(float x)
        {
            var cam = new GameObject("Cam", typeof(Rigidbody2D), typeof(CameraFollow));
            cam.transform.position = new Vector3(x, 0);
            cam.GetComponent<CameraFollow>().Speed = 6;
            return cam;
        }
        // The player is 10 units from near and 20 units from far, and far's velocity comes out at
        // twice near's: 2 against 1.
        Rigidbody2D near = Cam(0).GetComponent<Rigidbody2D>(), far = Cam(-10).GetComponent<Rigidbody2D>();
        // With timeScale 0 for 30 frames nothing moves. The first frame after resuming still reads
        // zero, and the pull shows one frame later.
        Time.timeScale = 0;
        Host.Run(30);
        Time.timeScale = 1;
        Host.Step();
        Assert.Equal(Vector2.zero, near.velocity);
        Host.Step();
        Assert.Equal(new Vector2(1, 0), near.velocity);
        Assert.Equal(new Vector2(2, 0), far.velocity);
    }

    [Fact]
    public void HintsHideAfterTheirTimerOrOnAnyInput()
    {
        var timed = new GameObject("TimedHint", typeof(TutorialSC2)).GetComponent<TutorialSC2>();
        timed.Timed = true;
        timed.Timer = 1;
        var pressed = new GameObject("PressHint", typeof(TutorialSC2)).GetComponent<TutorialSC2>();
        pressed.PressAnything = true;
        // Neither hint hides during 50 idle frames. After W is pressed, the press hint hides at
        // once, while the timed hint hides only after 10 more frames.
        Host.Run(50);
        Assert.Equal(Vector3.one, timed.transform.localScale);
        Assert.Equal(Vector3.one, pressed.transform.localScale);
        Input.Press(KeyCode.W);
        Host.Step();
        Assert.Equal(Vector3.zero, pressed.transform.localScale);
        Assert.Equal(Vector3.one, timed.transform.localScale);
        Host.Run(8);
        Assert.Equal(Vector3.one, timed.transform.localScale);
        Host.Run(2);
        Assert.Equal(Vector3.zero, timed.transform.localScale);
    }
}
