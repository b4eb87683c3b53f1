/*
 * Tests the music box. Its level starts at 10, drains 0.5 per second and reaches 0 at 20 s. At
 * that point the rotate sound stops, the ambient loop starts and the sad bar starts falling. The
 * musicbox command, given while facing the box, opens it: camera priority goes to 2, winding turns
 * on and the cursor is freed. Each counted mouse turn around the screen point then adds 5.
 */
using UnityEngine;
using Xunit;

public class MusicBoxTests : GameTest
{
    float Level => Scene.MusicBox.GetCurrentLevel();
    AudioSource RotateSound => Scene.MusicBox.GetComponent<AudioSource>();

    /// <summary>One turn around the handle's screen point (y up): clockwise counts.</summary>
    void Circle(bool counted)
    {
        // Each turn visits four points 100 pixels from (960, 540); after the right-hand point set
        // beforehand, the counted order runs bottom, left, top, right, and the other order runs
        // the reverse way.
        foreach (var (x, y) in counted ? new[] { (0, -100), (-100, 0), (0, 100), (100, 0) } : new[] { (0, 100), (-100, 0), (0, -100), (100, 0) })
            Do($"mouse {960 + x} {540 + y}");
    }

    [Fact]
    public void OpeningAndWindingTheBoxRaisesItsLevel()
    {
        // Twelve seconds drain the level from 10 to 4, so a turn's full 5 can be seen.
        Do("look 1800 0", "mouse 1060 540", "wait 12");
        float before = Level;
        string screen = Do("musicbox", "status");
        Assert.Contains("camera priority 2 | winding on", screen);
        Assert.Contains("cursor None", screen);
        Circle(counted: true);
        Assert.Equal(before + 5f, Level, 2);
        // The fills show the level over 10, so a level of 9 reads 0.90 on both bars.
        Assert.Contains($"fills {Level / 10:F2} {Level / 10:F2}", Do("wait 0.02"));
        Circle(counted: false);
        Assert.Equal(before + 5f, Level, 2);
        screen = Do("musicbox", "status");
        Assert.Contains("camera priority 0 | winding off", screen);
        Assert.Contains("cursor Locked", screen);
        Do("wait 2");
        // Two seconds with the box closed drain 1, at 0.5 per second.
        Assert.Equal(before + 4f, Level, 1);
    }

    [Fact]
    public void AimingAtNothingClosesTheBox()
    {
        // Aiming at the floor leaves it open; aiming up at nothing closes it.
        Do("look 1800 0", "wait 1", "musicbox", "look 0 -900", "musicbox");
        Assert.Contains("camera priority 2", Do("status"));
        Do("look 0 1800");
        Assert.Contains("camera priority 0 | winding off", Do("musicbox", "status"));
    }

    [Fact]
    public void TheBoxDrainsToEmptyAndTheSadBarFollowsIt()
    {
        Do("wait 10");
        // From 10 at 0.5 per second the level is 5 at 10 s and 0 at 20 s; the sad bar falls only
        // while the box is empty, about 2 per second, giving 90 at 25 s.
        Assert.Equal(5f, Level, 1);
        Assert.True(RotateSound.isPlaying);
        Assert.Equal(100f, Scene.Sad.GetCurrentHealth());
        Do("wait 15");
        Assert.Equal(0f, Level);
        Assert.False(RotateSound.isPlaying);
        Assert.Equal(90f, Scene.Sad.GetCurrentHealth(), 0);
        Do("look 1800 0", "mouse 1060 540", "musicbox");
        Circle(counted: true);
        Do("musicbox", "wait 1");
        Assert.True(RotateSound.isPlaying);
        // A rewound box lifts the sad bar again within a second.
        Assert.InRange(Scene.Sad.GetCurrentHealth(), 94f, 97f);
    }

    [Fact]
    public void TheAmbientSoundLoopsOnlyWhileTheBoxIsEmpty()
    {
        // The ambient loop starts as the box empties at 20 s.
        Assert.DoesNotContain("Ambience", Do("wait 19.9"));
        Assert.Contains("Ambience (Ambient)", Do("wait 0.2"));
        var ambient = GameObject.Find("Ambient").GetComponent<AudioSource>();
        Do("wait 15");
        Assert.True(ambient.isPlaying);
        Do("look 1800 0", "mouse 1060 540", "musicbox");
        Circle(counted: true);
        Assert.False(ambient.isPlaying);
    }
}
