/*
 * Covers the player's body and view: walking at about 5 units per second along the view, and
 * running at about 8 while stamina drains 10 per second and refills 5. It also covers standing on
 * the floor and dragging the view at 10 drag units per degree. The remaining tests check head bob,
 * footsteps by floor tag and cursor locking. Commands drive each test, and results are read back
 * from transforms, the controller and the status screen.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using Xunit;

public class WalkAndRunTests : GameTest
{
    Vector3 Position => Scene.Player.transform.position;

    [Fact]
    public void WalkingMovesAlongTheViewAtWalkSpeed()
    {
        // One second of walking covers about 5 units along the start view, +z.
        Do("wait 0.5", "move 0 1", "wait 1");
        Assert.InRange(Position.z, 4.9f, 5.3f);
        Assert.InRange(Position.x, -0.01f, 0.01f);
        // After a 90° turn a sideways input moves along -z, taking z from about 5 back to about
        // 0.3.
        Do("look 900 0", "move 1 0", "wait 1", "move 0 0");
        Assert.InRange(Position.z, 0.1f, 0.4f);
    }

    [Fact]
    public void RunningDrainsStaminaShowsTheBarAndRegenerates()
    {
        Do("move 0 1", "run on", "wait 2");
        // Two seconds of running take stamina from 100 to 80 and cover about 16 units.
        Assert.InRange(Scene.Controller.currentStamina, 79.5f, 80.5f);
        Assert.InRange(Position.z, 15.5f, 16.5f);
        Assert.Contains("stamina 79.8 | bar shown fill 0.80", Do("status"));
        Do("run off", "wait 2");
        // Two seconds of rest bring back 10, at 5 per second; after 30 s more it is full and the
        // bar hides.
        Assert.InRange(Scene.Controller.currentStamina, 89.5f, 90.5f);
        Do("wait 30");
        Assert.Contains("bar hidden fill 1.00", Do("status"));
    }

    [Fact]
    public void EmptyStaminaStopsRunningAndLetsTheRunInputGo()
    {
        Do("run on", "runbutton on");
        // Holding run drains stamina even with no move input. A stamina of 1 lasts 0.1 s, after
        // which running stops and the button is released, and a second of regeneration gives back
        // about 5.
        Scene.Controller.currentStamina = 1f;
        Do("wait 0.2");
        Assert.InRange(Scene.Controller.currentStamina, 0f, 0.5f);
        Assert.False(Scene.RunButton.Pressed);
        Do("wait 1");
        Assert.InRange(Scene.Controller.currentStamina, 4f, 6f);
    }

    [Fact]
    public void TheRunButtonRunsLikeTheKey()
    {
        Do("move 0 1", "runbutton on", "wait 1");
        // The button drains like the key, 10 in one second, and 5 come back in the next.
        Assert.InRange(Scene.Controller.currentStamina, 89.5f, 90.5f);
        Do("runbutton off", "wait 1");
        Assert.InRange(Scene.Controller.currentStamina, 94.5f, 95.5f);
    }
}

public class GravityTests : GameTest
{
    [Fact]
    public void ThePlayerStandsOnTheFloorAndFallsOntoItFromAbove()
    {
        Do("wait 1");
        Assert.Equal(0f, Scene.Player.transform.position.y, 3);
        Scene.Player.transform.position = new Vector3(0, 3, 0);
        Do("wait 0.3");
        // Lifted 3 units, the player is mid-fall 0.3 s later and back on the floor 2 s after that,
        // grounded by the controller landing on the collider below.
        Assert.InRange(Scene.Player.transform.position.y, 0.1f, 2.9f);
        Do("wait 2");
        Assert.Equal(0f, Scene.Player.transform.position.y, 3);
        Assert.True(Scene.Player.GetComponent<CharacterController>().isGrounded);
    }
}

public class LookTests : GameTest
{
    Vector3 Forward => Scene.View.transform.forward;
    float Yaw => Mathf.Atan2(Forward.x, Forward.z) * Mathf.Rad2Deg;
    float Pitch => Mathf.Atan2(-Forward.y, new Vector2(Forward.x, Forward.z).magnitude) * Mathf.Rad2Deg;

    [Fact]
    public void ADragTurnsTheViewAndTheBodyFollowsWithoutSpinning()
    {
        Do("wait 0.1", "look 200 0");
        // Drags map 10 units to a degree, so 200 gives 20° of yaw.
        Assert.Equal(20f, Yaw, 1);
        Do("wait 1");
        Assert.Equal(20f, Yaw, 1);
        Vector3 body = Scene.Player.transform.forward;
        Assert.Equal(20f, Mathf.Atan2(body.x, body.z) * Mathf.Rad2Deg, 1);
        // A finger held still after a drag turns the view no further.
        Scene.TouchField.OnPointerDown(new PointerEventData { position = Vector2.zero });
        Scene.TouchField.OnDrag(new PointerEventData { position = new Vector2(100, 0) });
        Do("wait 0.1");
        // The single 100-unit drag adds 10°, making 30°.
        Assert.Equal(30f, Yaw, 1);
        Do("look 0 100");
        // Pitch is measured downward, so an upward drag of 100 reads -10°, and a 3000-unit drag
        // down is held at 90°.
        Assert.Equal(-10f, Pitch, 1);
        Do("look 0 -3000", "wait 0.1");
        Assert.Equal(90f, Pitch, 1);
    }
}

public class BobbingAndFootstepTests : GameTest
{
    [Fact]
    public void WalkingBobsTheViewAndStandingBringsItBack()
    {
        Do("wait 0.1", "move 0 1", "wait 0.3");
        // The view rests 1.6 above the body; walking shifts it, and two seconds of standing return
        // it exactly.
        Assert.NotEqual(new Vector3(0, 1.6f, 0), Scene.View.transform.localPosition);
        Do("move 0 0", "wait 2");
        Assert.Equal(new Vector3(0, 1.6f, 0), Scene.View.transform.localPosition);
    }

    [Fact]
    public void FootstepsFollowTheFloorTagAndStopWhenStanding()
    {
        Do("wait 0.1");
        Assert.DoesNotContain("Step", Do("wait 1"));
        Do("move -1 0");
        string stone = Do("wait 0.6");
        // Walking from the start, the steps first sound on a Stone-tagged floor and about a second
        // later on a Metal-tagged one.
        Assert.Contains("StoneStep", stone);
        Assert.DoesNotContain("MetalStep", stone);
        Do("wait 0.4");
        string metal = Do("wait 0.6");
        Assert.Contains("MetalStep", metal);
        Assert.DoesNotContain("StoneStep", metal);
        Do("move 0 0", "wait 0.1");
        Assert.DoesNotContain("Step", Do("wait 1"));
    }
}

public class CursorTests : GameTest
{
    [Fact]
    public void EscapeUnlocksAClickLocksAndAnOpenMusicBoxKeepsItFree()
    {
        Assert.Contains("cursor Locked", Do("wait 0.1"));
        Assert.Contains("cursor None", Do("esc", "status"));
        Assert.Contains("cursor Locked", Do("use", "status"));
        Do("look 1800 0", "musicbox");
        // With the music box open a click leaves the cursor free; closing the box locks it again.
        Assert.Contains("cursor None", Do("use", "wait 0.1"));
        Assert.Contains("cursor Locked", Do("musicbox", "status"));
        Assert.Contains("cursor None", Do("wait 0.1", "esc", "status"));
    }
}
