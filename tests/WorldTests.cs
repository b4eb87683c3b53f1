/*
 * These tests run a live game scene through the GameTest base. Do takes text commands such as
 * "wait", "move" and "look", advances the scene, and returns a text report of the screen, and
 * Scene gives access to objects such as GameMaster, Fade, Panel, Walker and Level. Each test sets
 * fields on those objects, runs time forward, then checks the returned report, the Host.Sounds
 * record or the component state.
 */
using System;
using System.IO;
using UnityEngine;
using Xunit;

public class ClockTests : GameTest
{
    [Fact]
    public void TheClockShowsTheGameTimeOfTheDay()
    {
        Scene.GameMaster.dayDuration = 600f;
        // 437.5 of a 600 s day is 0.729 of a day, and 0.729 × 24 = 17.5 hours, so the clock should
        // read 17:30.
        Scene.GameMaster.timer = 437.5f;
        Assert.Contains("clock 17:30 |", Do("wait 0.02"));
        // The 0.02 s wait carries 599.99 past 600, so the expected report shows the timer back at
        // 0.00, the clock at 00:00 and day 1.
        Scene.GameMaster.timer = 599.99f;
        Assert.Contains("clock 00:00 | day timer 0.00 of 600, day 1", Do("wait 0.02"));
    }

    [Fact]
    public void TheDayBannerShowsAtItsTimeHidesAndComesAgainNextDay()
    {
        Scene.GameMaster.dayDuration = 30f;
        // With a 30 s day, the banner must still be hidden at 9.9 s and showing by 10.1 s. It must
        // be hidden again 3 s later, and appear for day 2 between 39.9 and 40.1 s, one day after
        // it first appeared.
        Assert.Contains("banner hidden", Do("wait 9.9"));
        string screen = Do("wait 0.2");
        Assert.Contains("banner \"Day 1\"", screen);
        Assert.Contains("DayAppear (DayUI)", screen);
        screen = Do("wait 3");
        Assert.Contains("banner hidden", screen);
        Assert.Contains("DayDisappear (DayUI)", screen);
        Assert.Contains("banner hidden", Do("wait 26.8"));
        Assert.Contains("banner \"Day 2\"", Do("wait 0.2"));
    }
}

public class SoundManagerTests : GameTest
{
    [Fact]
    public void TheSoundManagerPlaysTheGamesSoundsOnItsSources()
    {
        // The 0.1 s wait runs the scene before SoundManager.Instance is read.
        Do("wait 0.1", "status");
        SoundManager sounds = SoundManager.Instance;
        sounds.PlayButtonClick();
        sounds.PlayMainMenuMusic();
        sounds.PlayPowerOutageSound();
        sounds.PlayPowerRestoreSound();
        sounds.PlayMusicBoxRotateSound();
        sounds.PlayMusicBoxAmbientSound();
        sounds.PlayFootstepStone();
        sounds.PlayFootstepMetal();
        sounds.PlaySpraySound();
        sounds.PlaySpraySound();
        // PlaySpraySound was called twice, but the expected list has only one Spray entry.
        Assert.Equal(new[] { "ButtonClick (SFXSource)", "MenuMusic (MusicSource)", "PowerOutage (SFXSource)", "PowerRestore (SFXSource)",
            "MusicBoxRotate (SFXSource)", "MusicBoxAmbient (AmbientSource)", "FootstepStone (FootstepSource)",
            "FootstepMetal (FootstepSource)", "Spray (SpraySource)" }, Host.Sounds);
        Assert.True(sounds.IsMusicBoxAmbientPlaying());
        sounds.StopMusicBoxAmbientSound();
        Assert.False(sounds.IsMusicBoxAmbientPlaying());
    }

    [Fact]
    public void VolumesAreHeldWithinZeroAndOne()
    {
        Do("wait 0.1");
        // 1.3 is expected to be held at 1 and -0.2 at 0, while 0.4 is kept as it is.
        SoundManager.Instance.SetMusicVolume(1.3f);
        SoundManager.Instance.SetSFXVolume(-0.2f);
        SoundManager.Instance.SetFootstepVolume(0.4f);
        Assert.Equal(1f, GameObject.Find("MusicSource").GetComponent<AudioSource>().volume);
        Assert.Equal(0f, GameObject.Find("SFXSource").GetComponent<AudioSource>().volume);
        Assert.Equal(0.4f, GameObject.Find("FootstepSource").GetComponent<AudioSource>().volume);
    }

    [Fact]
    public void ASecondSoundManagerDestroysItself()
    {
        Do("wait 0.1");
        SoundManager first = SoundManager.Instance;
        SoundManager second = new GameObject("SoundManager2").AddComponent<SoundManager>();
        Do("wait 0.1");
        Assert.Same(first, SoundManager.Instance);
        // Unity's bool conversion of an Object is false once that object has been destroyed.
        Assert.False(second);
    }
}

public class FadeTests : GameTest
{
    [Fact]
    public void TheSceneFadesInFromBlack()
    {
        // Fade starts near 1 and should be about 0.5 after 0.75 s. With precision 1, Assert.Equal
        // compares only to one decimal place.
        Assert.Contains("fade 0.99", Do("wait 0.02"));
        Do("wait 0.73");
        Assert.Equal(0.5f, Scene.Fade.alpha, 1);
        Assert.Contains("fade 0.00", Do("wait 0.8"));
    }

    [Fact]
    public void WithNoFadeControllerOneIsMadeAndStillFades()
    {
        UnityEngine.Object.Destroy(Scene.Fade.gameObject);
        Do("wait 0.1");
        new GameObject("Fader").AddComponent<SceneFadeIn>();
        Do("wait 0.02");
        var fade = UnityEngine.Object.FindFirstObjectByType<FadeController>();
        // fadeAmount is a private field, so the test reads it through reflection.
        var amount = typeof(FadeController).GetField("fadeAmount", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance);
        Assert.InRange((float)amount.GetValue(fade), 0.9f, 1f);
        Do("wait 1");
        Assert.Equal(0f, (float)amount.GetValue(fade));
    }
}

public class PanelTests : GameTest
{
    /// <summary>
    /// This is the unit vector from the panel to the camera. Facing the camera means the panel's
    /// forward equals this vector negated.
    /// </summary>
    Vector3 ToCamera => (Scene.View.transform.position - Scene.Panel.transform.position).normalized;

    [Fact]
    public void ThePanelTurnsSmoothlyToFaceTheCamera()
    {
        Do("wait 0.05");
        Assert.True(Vector3.Distance(Scene.Panel.transform.forward, -ToCamera) > 0.1f);
        Do("wait 2");
        Assert.Equal(0f, Vector3.Distance(Scene.Panel.transform.forward, -ToCamera), 3);
    }

    [Fact]
    public void ThePanelTurnsAtOnceAndStaysUprightWhenSet()
    {
        UI360 panel = Scene.Panel.GetComponent<UI360>();
        GameScene.Set(panel, "useSmoothRotation", false);
        GameScene.Set(panel, "lockYAxis", true);
        Do("wait 0.02");
        Vector3 flat = -ToCamera;
        // Dropping the y part leaves the flat facing direction that lockYAxis should give.
        flat.y = 0;
        Assert.Equal(0f, Vector3.Distance(Scene.Panel.transform.forward, flat.normalized), 3);
        Assert.Equal(Vector3.up, Scene.Panel.transform.up);
    }
}

public class WalkerTests : GameTest
{
    [Fact]
    public void TheWalkerMovesAlongTheWorldAxesAndLogsTheInput()
    {
        var log = new StringWriter();
        TextWriter console = Console.Out;
        // Console output is redirected so the walker's logged input can be captured. The finally
        // block restores the console even if Do throws.
        Console.SetOut(log);
        try
        {
            Do("look 450 0", "move 1 -1", "wait 0.98");
        }
        finally
        {
            Console.SetOut(console);
        }
        Assert.Equal("(1.00, -1.00)", log.ToString().Trim());
        Assert.Equal(0f, Vector3.Distance(new Vector3(-5, 0, -15), Scene.Walker.transform.position), 3);
    }
}

public class LevelDataTests : GameTest
{
    [Fact]
    public void TheScenesLevelDataSetsTheRates()
    {
        Assert.Same(Scene.Level, GameMaster.Instance.currentLevel);
        Scene.Level.levelDrainRate = 2f;
        Scene.Level.emotionBarsFall = 4f;
        // With a drain rate of 2, the music box level is expected to reach 0 within 5.02 s. With
        // emotion bars falling at 4, Sad's health is expected to be near 96 one second later.
        Do("wait 5.02");
        Assert.Equal(0f, Scene.MusicBox.GetCurrentLevel());
        Do("wait 1");
        Assert.InRange(Scene.Sad.GetCurrentHealth(), 95.8f, 96.1f);
    }
}
