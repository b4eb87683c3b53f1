/*
 * Drives the game to its end: with insect spawning off (maxInsects 0), the sad bar is left to
 * empty, and the tests check the single chaser that appears near z = -10 facing +z. They also
 * check that the smile bar freezes once the game is over and that the chaser halts about two units
 * from the player. Finally the game-over panel gives way to the MainMenu scene, where only
 * SoundManager is left. RunUntil steps one frame at a time, so each condition is caught on the
 * frame it turns true.
 */
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;

public class GameOverTests : GameTest
{
    HealthAI[] Chasers => Object.FindObjectsByType<HealthAI>(FindObjectsSortMode.None);

    void RunUntil(System.Func<bool> done)
    {
        // Caps the wait at 5000 frames so that a condition that never holds fails the assert below
        // instead of looping for ever.
        for (int i = 0; i < 5000 && !done(); i++) Game.Run(1);
        Assert.True(done());
    }

    [Fact]
    public void TheEmptiedSadBarSendsItsChaserAndTheGameEndsInTheMainMenu()
    {
        Scene.Insects.maxInsects = 0;
        RunUntil(() => Scene.Emotions.IsGameOver());
        Assert.Equal(0f, Scene.Sad.GetCurrentHealth());
        Assert.True(Scene.Emotions.IsHealthDepleted(EmotionHealthManager.EmotionType.Sad));
        HealthAI chaser = Chasers.Single();
        Assert.Equal("SadChaser(Clone)", chaser.name);
        Assert.InRange(chaser.transform.position.z, -10.01f, -9.9f);
        Assert.Equal(0f, Vector3.Distance(chaser.transform.forward, Vector3.forward), 3);

        float smile = Scene.Smile.GetCurrentHealth();
        RunUntil(() => Scene.GameOverPanel.activeSelf);
        // Once the game is over the smile bar stops draining, so the value read at game over must
        // still hold when the panel appears.
        Assert.Equal(smile, Scene.Smile.GetCurrentHealth());
        Assert.InRange(Vector3.Distance(chaser.transform.position, Scene.Player.transform.position), 1.9f, 2f);
        string screen = Do("wait 2.9");
        Assert.Contains("game over panel shown", screen);
        Assert.Single(Regex.Matches(screen, @"GameOver \(GameOver\)"));

        // The two waits bracket the scene switch: the panel shows within 2.9 s, and MainMenu is
        // loaded within a further 0.2 s.
        screen = Do("wait 0.2");
        Assert.Contains("scene MainMenu", screen);
        Assert.Contains("objects: SoundManager", screen);
        Assert.True(SoundManager.Instance);
        // The bool conversion of a Unity object is false once it is destroyed, so the chaser went
        // with the old scene while SoundManager survived.
        Assert.False(chaser);
    }

    [Fact]
    public void ASecondEmptiedBarSpawnsNothingMore()
    {
        Scene.Insects.maxInsects = 0;
        RunUntil(() => Scene.Emotions.IsGameOver());
        // Forcing the smile bar to zero after game over must neither spawn a second chaser nor
        // count as a depleted bar.
        GameScene.Set(Scene.Smile, "currentHealth", 0f);
        Do("wait 1");
        Assert.Single(Chasers);
        Assert.False(Scene.Emotions.IsHealthDepleted(EmotionHealthManager.EmotionType.Smile));
    }

    [Fact]
    public void TheChaserStopsAtItsStoppingDistance()
    {
        Scene.Insects.maxInsects = 0;
        RunUntil(() => Scene.Emotions.IsGameOver());
        // With the player moved 20 units off, ten seconds let the chaser close in, and it must
        // still stop 1.9 to 2 units short.
        Scene.Player.transform.position = new Vector3(0, 0, 20);
        Do("wait 10");
        HealthAI chaser = Chasers.Single();
        Assert.InRange(Vector3.Distance(chaser.transform.position, Scene.Player.transform.position), 1.9f, 2f);
    }
}
