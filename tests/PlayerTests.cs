using UnityEngine;
using Xunit;

/// <summary>
/// The player from the bound keys. The stand-in moves no bodies, so the tests check the
/// velocity and state the game's code computes, and place the player themselves.
/// </summary>
public class PlayerTests : GameTest
{
    [Fact]
    public void BoundKeysRunJumpAndSlide()
    {
        var player = Play();
        GameHost.Hold(KeyCode.RightArrow, 10);   // past the first 0.1 s one-unit step
        Assert.Equal(100f, player.velocity.x);
        Assert.True(player.isOnRun);

        GameHost.Press(KeyCode.Z);
        Assert.Equal(310f, player.velocity.y);
        GameHost.Wait(1);
        Assert.True(player.isOnJump);

        Stand(player);
        GameHost.Press(KeyCode.C);
        Assert.True(player.isOnSlide);
        Assert.Equal(200f, player.velocity.x);
        GameHost.Wait(30);                        // a slide lasts 0.3 s
        Assert.False(player.isOnSlide);
        AssertNoExceptions();
    }

    [Fact]
    public void ReleasingJumpWhileRisingStopsTheRise()
    {
        var player = Play();
        Input.Press(KeyCode.Z);
        GameHost.Wait(2);
        Assert.Equal(310f, player.velocity.y);
        Input.Release(KeyCode.Z);
        GameHost.Wait(1);
        Assert.Equal(0f, player.velocity.y);
        AssertNoExceptions();
    }

    [Fact]
    public void HurtKnocksBackThenBlinksUntilTheBufferEnds()
    {
        var player = Play();
        // What an enemy's touch does (Enemy.ApplyDamageToPlayer).
        player.ApplyDamage(3);
        player.isOnHurt = true;
        GameHost.Wait(1);
        Assert.Equal(25, player.life);
        Assert.Equal(-15f, player.velocity.x);   // pushed back, away from where he faces
        Assert.True(player.isOnBuffer);

        GameHost.Wait(45);                        // the knockback lasts 0.7 s
        Assert.False(player.isOnHurt);
        var sprite = Get<SpriteRenderer>(player.GetComponent<PlayerMovementController>(), "m_spriteRenderer");
        bool shown = sprite.enabled;
        GameHost.Wait(4);
        Assert.NotEqual(shown, sprite.enabled);   // blinking every 0.05 s
        GameHost.Wait(120);                       // the buffer lasts 2 s from the end of the knockback
        Assert.False(player.isOnBuffer);
        Assert.True(sprite.enabled);
        AssertNoExceptions();
    }

    [Theory]
    [InlineData(Tag.Water, 90f)]   // speed scale 0.9
    [InlineData("Snow", 70f)]      // speed scale 0.7
    [InlineData("Storm", 60f)]     // a -40 push
    public void ZonesChangeTheRunSpeed(string zone, float speed)
    {
        var player = Play();
        var area = new GameObject(zone);
        area.tag = zone;
        var box = area.AddComponent<BoxCollider2D>();
        box.isTrigger = true;
        box.size = new Vector2(200f, 200f);
        area.transform.position = player.transform.position;
        GameHost.Hold(KeyCode.RightArrow, 10);
        Assert.Equal(speed, player.velocity.x, 3);
        Assert.Equal(zone == Tag.Water, player.isInWater);
        AssertNoExceptions();
    }

    [Fact]
    public void UpAtALadderGrabsItAndTheBoundKeysClimb()
    {
        var player = Play();
        Ladder(player, -106f);                    // its spine at x -98, two units right of him
        GameHost.Hold(KeyCode.UpArrow, 2);
        Assert.True(player.isOnClimb);
        Assert.Equal(-98f, player.transform.position.x);   // snapped onto the spine
        Assert.Equal(new Vector2(0f, 80f), player.velocity);

        player.transform.position = new Vector3(-98f, -30f, 0f);   // halfway up, off the floor
        GameHost.Hold(KeyCode.DownArrow, 1);
        Assert.Equal(new Vector2(0f, -80f), player.velocity);
        GameHost.Wait(1);                         // no key: he holds still on it
        Assert.True(player.isOnClimb);
        Assert.Equal(Vector2.zero, player.velocity);
        AssertNoExceptions();
    }

    [Fact]
    public void ClimbingUpPastTheLadderTopStandsOnIt()
    {
        var player = Play();
        Ladder(player, -108f);
        GameHost.Hold(KeyCode.UpArrow, 1);
        Assert.True(player.isOnClimb);
        player.transform.position = new Vector3(-100f, -4f, 0f);  // the top (y 4) between his centre and feet
        GameHost.Hold(KeyCode.UpArrow, 1);
        Assert.False(player.isOnClimb);
        Assert.Equal(3f, player.transform.position.y);      // one unit below the top edge
        GameHost.Wait(2);
        Assert.True(player.isOnGround);           // the ladder's top ground turned solid under him
        AssertNoExceptions();
    }

    /// <summary>
    /// A 16x64 ladder standing on the floor with its top-left corner at (x, 4), as a stage holds
    /// one, and the player prefab's ladder parts: the probe line from his head to his feet, and
    /// the hand at his centre that catches ladder spines.
    /// </summary>
    private static void Ladder(PlayerMainController player, float x)
    {
        GameHost.Place(typeof(LadderTrigger2D), new Vector3(x, 4f, 0f), c =>
        {
            var box = c.GetComponent<BoxCollider2D>();
            box.size = new Vector2(16f, 64f);
            box.offset = new Vector2(8f, -32f);
        });
        var movement = player.GetComponent<PlayerMovementController>();
        Get<Transform>(movement, "m_ladderCheckTopTrans").localPosition =
            new Vector3(0f, 24f, 0f);
        var hand = new GameObject("LadderBodyTrigger");
        hand.SetActive(false);
        hand.transform.parent = player.transform;
        hand.transform.localPosition = Vector3.zero;
        var handBox = hand.AddComponent<BoxCollider2D>();
        handBox.isTrigger = true;
        handBox.size = new Vector2(4f, 8f);
        handBox.offset = new Vector2(0f, 12f);
        var helper = hand.AddComponent<LadderTriggerHelper>();
        Set(helper, "catchLayerName", "LadderSpines");
        hand.SetActive(true);
        Set(movement, "m_ladderBodyTriggerHelper", helper);
    }

    /// <summary>Boots into a stage and runs until play starts; the player stands on the floor.</summary>
    private PlayerMainController Play()
    {
        Boot();
        GameDataCenter.ResetAllGameAttribute();   // a new game's progress
        SceneManager.instance.LoadLevel(SceneType.IceFieldStage);
        GameHost.Wait(1);
        var player = PlayCore.instance.Player;
        Assert.True(WaitFor(() => player.isEnable));
        return player;
    }

    /// <summary>Puts the player back on the floor at rest, as gravity would.</summary>
    private static void Stand(PlayerMainController player)
    {
        player.transform.position = new Vector3(-100f, -60f, 0f);
        player.SetVelocity(0f, 0f);
        GameHost.Wait(1);
    }
}
