/*
 * Shared base for the tests: xUnit builds a new instance per test, so each test gets a fresh
 * Session. Do runs text commands through it, returns the printed screen, and fails the test if the
 * host logged any error. StartTests checks the first two seconds of status output and the replies
 * to an unknown command and a bad number.
 */
using System.Linq;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Every test plays the example's game scene through its commands.</summary>
public abstract class GameTest
{
    protected readonly Session Game = new Session();
    protected GameScene Scene => Game.Scene;

    protected string Do(params string[] lines)
    {
        string output = string.Concat(lines.Select(Game.Do));
        Assert.Empty(Host.Errors);
        return output;
    }
}

public class StartTests : GameTest
{
    [Fact]
    public void TwoSecondsShowTheClockFullBarsAndPower()
    {
        string screen = Do("wait 2");
        Assert.Contains("time 2.00 s | scene Game", screen);
        Assert.Contains("clock 00:23 |", screen);
        Assert.Contains("bars angry 100.0 smile 100.0 sad 100.0 | fills 1.00 1.00 1.00", screen);
        Assert.Contains("power on | lights on,on | flashlight hidden", screen);
        Assert.Contains("prompt hidden", screen);
        Assert.Contains("error: unknown command", Do("dance"));
        Assert.Contains("error: bad number", Do("wait soon"));
    }
}
