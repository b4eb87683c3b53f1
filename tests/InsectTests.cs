/*
 * Checks insect spawning, killing and wandering, and how the insect count drives the angry bar.
 * Spawns come every 3 s until maxInsects is reached. Each insect moves at no more than 2 units per
 * second and rests only on a wander point. The angry bar falls 2 per second with more than ten
 * insects and 1 per second with six to ten. Exactly five leave it unchanged, and fewer raise it 5
 * per second up to 100.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class InsectTests : GameTest
{
    [Fact]
    public void AnInsectSpawnsEveryIntervalWithItsSoundUpToTheMaximum()
    {
        // Spawns fall every 3 s: none by 2.9 s, the first by 3.1 s and the second by 6.1 s;
        // raising maxInsects to 3 lets a third appear within the next 9 s.
        Assert.Contains("insects 0", Do("wait 2.9"));
        string screen = Do("wait 0.2");
        Assert.Contains("insects 1", screen);
        Assert.Contains("Insect (SFXSource)", screen);
        Assert.Contains("insects 2", Do("wait 3"));
        Scene.Insects.maxInsects = 3;
        Assert.Contains("insects 3", Do("wait 9"));
    }

    [Fact]
    public void AKilledInsectFreesItsPlace()
    {
        Scene.Insects.maxInsects = 1;
        // With maxInsects 1 the view turns to where the first insect waits and shoots it; the
        // count drops to 0 and refills on the next 3 s spawn.
        Do("wait 3.1", "look -450 0", "wait 3", "shoot");
        Assert.Contains("insects 0", Do("status"));
        Assert.Contains("insects 1", Do("wait 3"));
    }

    [Fact]
    public void InsectsWanderBetweenThePointsAtTheirSpeedAndLandOnThem()
    {
        Do("wait 3.1");
        Transform insect = Object.FindObjectsByType<InsectMovement>(FindObjectsSortMode.None).Single().transform;
        Vector3 last = insect.position;
        bool moved = false;
        for (int i = 0; i < 900; i++)
        {
            Game.Run(1);
            float step = Vector3.Distance(last, insect.position);
            // At 2 units per second and 0.02 s per frame, an insect moves at most 0.04 in one
            // frame; the 1e-4 absorbs float error.
            Assert.InRange(step, 0f, 2f * 0.02f + 1e-4f);
            if (step > 0) moved = true;
            else Assert.Contains(Scene.InsectPoints, p => p.position.Equals(insect.position));
            last = insect.position;
        }
        Assert.True(moved);
    }
}

public class AngryBarTests : GameTest
{
    float Angry => Scene.Angry.GetCurrentHealth();

    [Fact]
    public void TheAngryBarFallsByHalfWithSixToTenInsectsAndShowsIt()
    {
        // Six insects are out from 18.1 s, and the next three seconds take 3 off the bar, half the
        // rate seen with more than ten.
        Assert.Contains("insects 6", Do("wait 18.1"));
        Do("wait 3");
        Assert.Equal(97f, Angry);
        Assert.Contains("fills 0.97", Do("status"));
    }

    [Fact]
    public void MoreThanTenInsectsCostTheFullFall()
    {
        GameScene.Set(Scene.Insects, "spawnInterval", 0.05f);
        Scene.Insects.maxInsects = 11;
        Do("wait 1");
        float before = Angry;
        Do("wait 2");
        // At a 0.05 s interval all eleven insects are out within the first second, so the next two
        // seconds cost the full 4.
        Assert.Equal(before - 4f, Angry, 3);
    }

    [Fact]
    public void ExactlyFiveInsectsHoldTheBarAndFewerRaiseIt()
    {
        GameScene.Set(Scene.Insects, "spawnInterval", 0.05f);
        Scene.Insects.maxInsects = 5;
        Do("wait 0.5");
        // Five insects hold the bar at the 50 it is forced to; after one is shot, four raise it 5
        // per second until it stops at 100.
        GameScene.Set(Scene.Angry, "currentHealth", 50f);
        Do("wait 3");
        Assert.Equal(50f, Angry);
        Scene.Insects.maxInsects = 4;
        Do("look -450 0", "wait 0.2", "shoot", "wait 0.5");
        float before = Angry;
        Do("wait 1");
        Assert.Equal(before + 5f, Angry);
        Do("wait 30");
        Assert.Equal(100f, Angry);
    }

    [Fact]
    public void APausedBarDoesNotChange()
    {
        Scene.Angry.SetPaused(true);
        Do("wait 22");
        Assert.Equal(100f, Angry);
    }
}
