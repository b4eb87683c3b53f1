/*
 * Exercises what the player can aim at and use in the room. Look drags turn the view 1 degree per
 * 10 units and add up. From the start view, 450 aims at the vent, 900 at the remote at (2, 1.6,
 * 0), -900 at the spray and 1800 at the music box, and the television is aimed at from the start
 * view itself. Each test turns, issues vent, pickup, use, spray or shoot, and reads the screen
 * text or the scene objects.
 */
using UnityEngine;
using Xunit;

public class PromptTests : GameTest
{
    [Fact]
    public void ThePromptShowsEOnlyWhileAimingAtAnInteractObject()
    {
        Assert.Contains("prompt hidden", Do("wait 0.1"));
        // The body turns after the view within a few frames, and the prompt's ray goes with it.
        Assert.Contains("prompt shown \"E\"", Do("look 450 0", "wait 0.5"));
        Assert.Contains("prompt hidden", Do("look -450 0", "wait 0.5"));
        // A half turn from the start view aims at the music box, which shows the prompt as well.
        Assert.Contains("prompt shown \"E\"", Do("look 1800 0", "wait 1"));
    }

    [Fact]
    public void APartOfAnInteractObjectShowsThePromptToo()
    {
        Do("look 1800 0", "wait 1");
        // With the box's own collider off, the ray reaches nothing that counts; a collider added
        // to its RotateBox child brings the prompt back, so a hit on a child is enough.
        Scene.MusicBox.GetComponent<BoxCollider>().enabled = false;
        Assert.Contains("prompt hidden", Do("wait 0.1"));
        Scene.MusicBox.GetComponentInChildren<RotateBox>().gameObject.AddComponent<BoxCollider>();
        Assert.Contains("prompt shown", Do("wait 0.1"));
    }
}

public class VentTests : GameTest
{
    Vector3 Position => Scene.Player.transform.position;

    [Fact]
    public void TheVentTakesThePlayerThroughEveryPointAndBackInReverse()
    {
        // The first vent command while aiming at the vent puts the player on point 0 at once; the
        // next starts the crawl, one point per 0.1 s.
        Do("look 450 0", "vent");
        Assert.Equal(Scene.VentPoints[0].position, Position);
        Do("vent", "wait 0.1");
        Assert.Equal(Scene.VentPoints[1].position, Position);
        Do("wait 0.1");
        Assert.Equal(Scene.VentPoints[2].position, Position);
        // At the last point a vent command turns back: the player does not move at once, then two
        // 0.1 s steps return through point 1 to point 0.
        Do("vent");
        Assert.Equal(Scene.VentPoints[2].position, Position);
        Do("wait 0.2");
        Assert.Equal(Scene.VentPoints[0].position, Position);
    }

    [Fact]
    public void AimingAtNoVentDoesNothing()
    {
        Do("wait 0.1", "look 900 0", "vent", "wait 0.5");
        // Facing the remote instead, the vent command leaves the player at the origin.
        Assert.Equal(0f, Position.magnitude, 3);
    }
}

public class PickupTests : GameTest
{
    Transform Remote => Scene.Remote.transform;

    [Fact]
    public void PickingUpBringsTheItemToTheHandAndPickingUpAgainPutsItBack()
    {
        Do("look 900 0", "pickup", "wait 0.6");
        Assert.Same(Scene.Remote, Scene.Hands.currentItem);
        Assert.Equal("HandPoint", Remote.parent.name);
        Assert.Equal(Vector3.zero, Remote.localPosition);
        Assert.False(Scene.Remote.GetComponent<BoxCollider>().enabled);
        Assert.True(Scene.Remote.GetComponent<Rigidbody>().isKinematic);
        // A second pickup puts the item back at (2, 1.6, 0), unparented, with its collider on and
        // its body no longer kinematic.
        Do("pickup", "wait 0.6");
        Assert.Null(Scene.Hands.currentItem);
        Assert.Null(Remote.parent);
        Assert.Equal(new Vector3(2, 1.6f, 0), Remote.position);
        Assert.True(Scene.Remote.GetComponent<BoxCollider>().enabled);
        Assert.False(Scene.Remote.GetComponent<Rigidbody>().isKinematic);
        Assert.False(Scene.Remote.isEquipped);
    }

    [Fact]
    public void WalkingTooFarReturnsTheItemAtOnce()
    {
        // Walking away with the item still leaves it held after 1.5 s; one more second takes the
        // player far enough that it returns to its start.
        Do("look 900 0", "pickup", "wait 0.6", "move -1 0", "wait 1.5");
        Assert.Same(Scene.Remote, Scene.Hands.currentItem);
        Do("wait 1");
        Assert.Null(Scene.Hands.currentItem);
        Assert.Equal(new Vector3(2, 1.6f, 0), Remote.position);
    }

    [Fact]
    public void NothingIsPickedUpOutOfReach()
    {
        // A 0.3 s walk away already puts the remote beyond pickup reach.
        Do("look 900 0", "move -1 0", "wait 0.3", "pickup", "wait 0.6");
        Assert.Null(Scene.Hands.currentItem);
    }
}

public class RemoteTests : GameTest
{
    [Fact]
    public void TheRemoteChangesTheChannelAndCheersTheSmileBar()
    {
        Do("wait 0.1");
        Scene.Smile.DecreaseHealth();
        // DecreaseHealth took the smile bar from 100 to 98; using the remote on the television
        // restores it to 100 and moves the channel from News to Cartoons, Music and back to News.
        Do("look 900 0", "pickup", "wait 0.6", "look -900 0", "status");
        Assert.Equal(98f, Scene.Smile.GetCurrentHealth());
        string screen = Do("use", "status");
        Assert.Contains("tv Cartoons", screen);
        Assert.Contains("RemoteClick (Remote)", screen);
        Assert.Equal(100f, Scene.Smile.GetCurrentHealth());
        Assert.Contains("tv Music", Do("use", "status"));
        Assert.Contains("tv News", Do("use", "status"));
    }

    [Fact]
    public void AimingAwayOnlyClicks()
    {
        // Using the remote while still facing its spot plays the click but leaves the channel on
        // News.
        string screen = Do("look 900 0", "pickup", "wait 0.6", "use", "status");
        Assert.Contains("tv News", screen);
        Assert.Contains("RemoteClick (Remote)", screen);
    }

    [Fact]
    public void DuringAnOutageTheTelevisionIsDarkAndStaysOnItsChannel()
    {
        Do("look 900 0", "pickup", "wait 0.6", "look -900 0");
        // Forty seconds reach the first outage, so the screen is dark; 6 s of holding repair bring
        // the power back with the channel still on News.
        Assert.Contains("tv dark", Do("wait 40", "use", "status"));
        string screen = Do("repair on", "wait 6", "status");
        Assert.Contains("power on", screen);
        Assert.Contains("tv News", screen);
    }
}

public class InsectKillingTests : GameTest
{
    string AimAtFirstInsect() => Do("wait 3.1", "look -450 0", "status");

    [Fact]
    public void TheSprayHeldOnAnInsectKillsItAndPlaysUntilReleased()
    {
        // The spray is picked up facing left, and the view turns back before aiming at the first
        // insect.
        Do("look -900 0", "pickup", "wait 0.6", "look 900 0");
        Assert.Contains("insects 1", AimAtFirstInsect());
        string screen = Do("spray on", "status");
        Assert.Contains("insects 0", screen);
        Assert.Contains("Spray (SpraySource)", screen);
        Assert.True(SoundManager.Instance.IsSpraySoundPlaying());
        Do("spray off");
        Assert.False(SoundManager.Instance.IsSpraySoundPlaying());

        // Picking up while spraying leaves the hands empty and stops the sound, so the next insect
        // lives and no Spray source appears.
        Do("spray on", "pickup", "status");
        Assert.False(SoundManager.Instance.IsSpraySoundPlaying());
        screen = Do("wait 3.1");
        Assert.Contains("held none", screen);
        Assert.Contains("insects 1", screen);
        Assert.DoesNotContain("Spray", screen);
    }

    [Fact]
    public void HoldingTheRemoteTheSprayDoesNothing()
    {
        Do("look 900 0", "pickup", "wait 0.6", "look -900 0");
        AimAtFirstInsect();
        // With the remote held, spraying neither kills the insect nor plays the spray sound.
        string screen = Do("spray on", "status");
        Assert.Contains("insects 1", screen);
        Assert.DoesNotContain("Spray", screen);
    }

    [Fact]
    public void ThePistolKillsTheInsectAimedAtAndNothingElse()
    {
        Assert.Contains("insects 1", AimAtFirstInsect());
        Assert.Contains("insects 0", Do("shoot", "status"));
        // Turned back to the start view, the shot hits nothing, so the newly spawned insect is
        // still counted.
        Do("wait 3", "look 450 0");
        Assert.Contains("insects 1", Do("shoot", "status"));
    }
}
