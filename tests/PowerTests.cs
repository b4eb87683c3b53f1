/*
 * Tests the power outage that comes about 40 s in. It darkens the lights and television, shows the
 * flashlight, empties the music box and takes 2 from each bar. Holding repair for the required
 * time, between 2 and 5 s, restores the power. WaitForOutage turns insect spawning off and steps
 * frame by frame to the outage frame, then returns that frame's status.
 */
using UnityEngine;
using UnityEngine.Rendering.Universal;
using Xunit;

public class PowerTests : GameTest
{
    ElectricitySystem Power => Scene.Power;

    string WaitForOutage()
    {
        Scene.Insects.maxInsects = 0;
        Do("wait 39.9");
        Assert.True(Power.IsPowerOn());
        float sad = 0;
        while (Power.IsPowerOn())
        {
            sad = Scene.Sad.GetCurrentHealth();
            Game.Run(1);
        }
        Assert.Equal(98f, Scene.Smile.GetCurrentHealth());
        Assert.Equal(98f, Scene.Angry.GetCurrentHealth());
        // The outage takes 2 from each bar; the sad bar's extra 0.04 is its own fall of 2 per
        // second over the 0.02 s frame, since the music box is empty by then.
        Assert.Equal(sad - 2.04f, Scene.Sad.GetCurrentHealth(), 3);
        return Do("status");
    }

    [Fact]
    public void AnOutageDarkensTheRoomAndHoldingToTheEndRestoresIt()
    {
        string screen = WaitForOutage();
        Assert.Contains("power off | lights off,off | flashlight shown | grading outage | hold UI hidden", screen);
        Assert.Contains("PowerOutage (ElectricitySystem)", screen);
        Assert.Contains("tv dark", screen);
        Assert.Contains("music box level 0.00", screen);
        Do("wait 1");
        Assert.Equal(96f, Scene.Smile.GetCurrentHealth(), 1);

        float hold = Power.GetRequiredHoldDuration();
        Assert.InRange(hold, 2f, 5f);
        // The countdown shows the remaining hold rounded up: the repair frame has already used
        // 0.02 s, and one second more makes 1.02.
        Assert.Contains($"hold UI shown \"{Mathf.CeilToInt(hold - 0.02f)}\"", Do("repair on", "status"));
        Assert.Contains($"hold UI shown \"{Mathf.CeilToInt(hold - 1.02f)}\"", Do("wait 1"));
        // Stopping 0.08 s short of the hold leaves the power off, and the next 0.1 s completes it.
        Do("wait " + (hold - 1.1f).ToString(System.Globalization.CultureInfo.InvariantCulture));
        Assert.False(Power.IsPowerOn());
        screen = Do("wait 0.1");
        Assert.Contains("power on | lights on,on | flashlight hidden | grading normal | hold UI hidden \"\"", screen);
        Assert.Contains("PowerRestore (ElectricitySystem)", screen);
        Assert.Contains("tv News", screen);
        Assert.InRange(Scene.MusicBox.GetCurrentLevel(), 9.9f, 10f);
        Assert.InRange(Power.GetTimeUntilPowerOutage(), 29.8f, 60f);
        Assert.False(Scene.Volume.profile.components[0] is LiftGammaGain { lift.overrideState: true });
    }

    [Fact]
    public void LettingGoStartsTheHoldOver()
    {
        WaitForOutage();
        Do("repair on", "wait 1");
        // Letting go clears the countdown, so the next hold starts from zero and is still 0.5 s
        // short, showing 1.
        Assert.Contains("hold UI hidden \"\"", Do("repair off", "status"));
        Do("repair on", "wait " + (Power.GetRequiredHoldDuration() - 0.5f).ToString(System.Globalization.CultureInfo.InvariantCulture));
        Assert.False(Power.IsPowerOn());
        Assert.Contains("hold UI shown \"1\"", Do("status"));
    }

    [Fact]
    public void DuringAnOutageTheMusicBoxCanBeNeitherOpenedNorWound()
    {
        Do("look 1800 0");
        WaitForOutage();
        Do("musicbox");
        Assert.Contains("music box level 0.00 | fills 0.00 0.00 | camera priority 0 | winding off", Do("status"));
        // With the power off the level stays 0 even when raised directly.
        Scene.MusicBox.IncreaseMusicBoxLevel(5f);
        Assert.Equal(0f, Scene.MusicBox.GetCurrentLevel());
    }

    [Fact]
    public void RepairWhilePoweredDoesNothing()
    {
        Do("repair on", "wait 1");
        Assert.False(Power.IsHolding());
        Assert.Contains("hold UI hidden", Do("status"));
    }
}
