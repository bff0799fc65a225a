/*
 * Tests stage mechanisms and the camera by booting the Ice Field stage, adding mechanism objects
 * with Place before RunToPlay gives the player control, then stepping frames through GameHost and
 * reading their state. Place builds each object inactive, so its private collider and body fields,
 * its position and the test's setup are all in place before it activates. It then adds any
 * Mechanism to PlayDataCenter's mechanismList, so the stage handles it like one placed in the
 * scene. Private fields are read and written by name through Get and Set, so renaming such a field
 * in the game breaks these tests at run time rather than at compile time.
 */
using System;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

/// <summary>
/// Platforms, traps, barriers and the camera, in a stage built by the host. Mechanisms are
/// placed as the stage's scene places them, before play starts, and PlayDataCenter lists them as
/// it lists the scene's own.
/// </summary>
public class MechanismTests : GameTest
{
    /// <summary>
    /// Read through PlayDataCenter on each access, so it always follows the player of the stage
    /// most recently booted.
    /// </summary>
    private static PlayerMainController player { get { return PlayDataCenter.instance.player; } }

    /// <summary>
    /// Read through the singleton on each access, like the player above.
    /// </summary>
    private static CameraController view { get { return CameraController.instance; } }

    /// <summary>Runs the loaded stage until the player is given control.</summary>
    private static void RunToPlay()
    {
        // Fails the test if WaitFor gives up before isEnable turns true.
        Assert.True(WaitFor(() => player.isEnable));
    }

    /// <summary>
    /// Places a scene object carrying T with a 16-unit box (a trigger unless solid) at that point,
    /// as a scene would; a mechanism's own collider and body are its references.
    /// </summary>
    private static T Place<T>(Vector3 position, Action<T> setup = null, bool solid = false) where T : MonoBehaviour
    {
        var go = new GameObject(typeof(T).Name);
        // Unity runs the activation callbacks of an inactive object's components only when it is
        // activated, so references, position and setup are all set before the component first
        // runs.
        go.SetActive(false);
        var body = go.AddComponent<Rigidbody2D>();
        var box = go.AddComponent<BoxCollider2D>();
        // Traps and triggers detect the player by overlap; platforms and blocks pass solid, so
        // their box is a real collider.
        box.isTrigger = !solid;
        box.size = new Vector2(16f, 16f);
        var script = go.AddComponent<T>();
        GameHost.Fill(script);
        // With these flags GetField finds only private fields declared on T itself, not those
        // declared on its base classes.
        foreach (var f in new[] { "m_collider2D", "m_rigidbody2D" })
            if (typeof(T).GetField(f, BindingFlags.Instance | BindingFlags.NonPublic) != null)
                Set(script, f, f == "m_collider2D" ? (object)box : body);
        go.transform.position = position;
        // Setup runs while the object is still inactive, so values such as areaIndex are set
        // before the component is enabled.
        setup?.Invoke(script);
        go.SetActive(true);
        // Only Mechanism subclasses join the stage's list; any other component is just placed.
        if (script is Mechanism mechanism)
            PlayDataCenter.instance.mechanismList.Add(mechanism);
        return script;
    }

    private static bool InArea(Mechanism mechanism)
    {
        // isInArea is private, so it is read by name.
        return Get<bool>(mechanism, "isInArea");
    }

    /// <summary>A drop platform under the player's feet, in that camera area.</summary>
    private static PlatformDrop PlaceDropPlatform(int area)
    {
        var feet = player.transform.position;
        // The 16-unit box is centred 8 units left of and 1 unit below the player's position;
        // areaIndex is set before activation, so the platform belongs to that camera area from the
        // start.
        return Place<PlatformDrop>(new Vector3(feet.x - 8f, feet.y - 1f, 0f), p => Set(p, "areaIndex", area), solid: true);
    }

    /// <summary>
    /// After 60 frames of play, a platform in area 0 must have a non-kinematic body, which means it
    /// has dropped. One in area 1 must still be kinematic.
    /// </summary>
    [Theory]
    [InlineData(0, true)]
    [InlineData(1, false)]
    public void DropPlatformRunsOnlyInTheCameraArea(int area, bool falls)
    {
        BootInto(SceneType.IceFieldStage);
        var platform = PlaceDropPlatform(area);
        RunToPlay();
        GameHost.Wait(60);
        Assert.Equal(falls, !platform.GetComponent<Rigidbody2D>().isKinematic);
        AssertNoExceptions();
    }

    [Fact]
    public void BubblePlatformRisesWithThePlayerStandingOnIt()
    {
        BootInto(SceneType.IceFieldStage);
        var feet = player.transform.position;
        // Placed 2 units above the player's starting point; after 120 frames it must be more than
        // 30 units above that point.
        var platform = Place<PlatformBubble>(new Vector3(feet.x, feet.y + 2f, 0f), solid: true);
        RunToPlay();
        GameHost.Wait(120);
        Assert.True(platform.transform.position.y > feet.y + 30f);
        AssertNoExceptions();
    }

    [Fact]
    public void ACrashPlatformThatDoesNotComeBackIsShownFromTheStart()
    {
        BootInto(SceneType.IceFieldStage);
        // With m_isCanReset false, the sprite and collider must be enabled as soon as play starts,
        // without any earlier trigger.
        var platform = Place<PlatformCrash>(player.transform.position + new Vector3(64f, -8f, 0f), p => Set(p, "m_isCanReset", false), solid: true);
        RunToPlay();
        Assert.True(Get<SpriteRenderer>(platform, "m_spriteRenderer").enabled);
        Assert.True(platform.GetComponent<BoxCollider2D>().enabled);
    }

    [Theory]
    [InlineData("Spike", false, 24)]
    [InlineData("Spike", true, 28)]
    [InlineData("Magma", false, 24)]
    [InlineData("Hole", true, 24)]
    public void TrapHurtsThePlayerByItsKind(string kind, bool buffered, int life)
    {
        BootInto(SceneType.IceFieldStage);
        RunToPlay();
        player.isOnBuffer = buffered;
        // Trap.Type is a private nested enum, so the name is parsed through reflection into a
        // boxed value of that type, which Set then stores.
        var type = Enum.Parse(typeof(Trap).GetNestedType("Type", BindingFlags.NonPublic), kind);
        // A centre 8 units above the player puts the bottom edge of the 16-unit trigger box at his
        // position.
        Place<Trap>(player.transform.position + new Vector3(0f, 8f, 0f), t => { Set(t, "type", type); Set(t, "m_damage", 4); });
        GameHost.Wait(20);
        Assert.Equal(life, player.life);
        AssertNoExceptions();
    }

    [Fact]
    public void BlockBreaksAfterItsHitsFromThePlayersShots()
    {
        BootInto(SceneType.IceFieldStage);
        var block = Place<BarrierBlock>(player.transform.position + new Vector3(48f, 12f, 0f), solid: true);
        RunToPlay();
        // Two hits: the block must still stand before each shot and be broken after the second.
        for (int hit = 1; hit <= 2; hit++)
        {
            Assert.False(block.isBroken);
            GameHost.Press(KeyCode.X);
            GameHost.Wait(2);
            // The first active BulletStand is taken to be the shot that X just fired; it is moved
            // onto the block so that it hits at once instead of flying the 48 units.
            var shot = UnityEngine.Object.FindObjectsOfType<BulletStand>().First(b => b.gameObject.activeInHierarchy);
            shot.transform.position = block.transform.position;
            GameHost.Wait(2);
        }
        Assert.True(block.isBroken);
        Assert.False(block.GetComponent<BoxCollider2D>().enabled);
        AssertNoExceptions();
    }

    [Fact]
    public void CameraFollowsThePlayerInsideItsArea()
    {
        BootInto(SceneType.IceFieldStage);
        RunToPlay();
        // The player walks right: the camera follows once he passes its centre, and stops at the
        // area's end point (2000, 0).
        var feet = player.transform.position;
        // The check at x == 300 fires only if the start x plus a multiple of 4 lands exactly on
        // 300 (from x -100, on the 100th step). The loop runs 200 units past the end point to show
        // that the camera stops there.
        for (float x = feet.x; x <= 2200f; x += 4f)
        {
            player.transform.position = new Vector3(x, feet.y, 0f);
            GameHost.Wait(1);
            if (x == 300f)
                Assert.Equal(300f, view.transform.position.x, 2);
        }
        Assert.Equal(new Vector3(2000f, 0f, 0f), view.transform.position);
        AssertNoExceptions();
    }

    [Theory]
    [InlineData(TransitionType.Move)]
    [InlineData(TransitionType.Jump)]
    public void CameraTriggerTakesTheCameraToTheNextAreaWhoseMechanismsThenRun(TransitionType kind)
    {
        BootInto(SceneType.IceFieldStage);
        var areas = CameraAreaManager.instance;
        var from = areas.m_CameraStartPoint;
        var to = new GameObject("NextAreaStart").transform;
        to.position = new Vector3(300f, 0f, 0f);
        var end = new GameObject("NextAreaEnd").transform;
        end.position = new Vector3(1500f, 0f, 0f);
        // Appended as area 1, the index the trigger's PointB names; the area runs from (300, 0) to
        // (1500, 0).
        areas.m_CameraAreaDataList.Add(new CameraAreaData { m_Points = new[] { to, end } });
        var platform = PlaceDropPlatform(1);
        RunToPlay();
        // Before the camera moves, the platform in area 1 must not count as in its area.
        Assert.False(InArea(platform));

        // The trigger links area 0's start point with the new area's start and is placed over the
        // player, so he is inside it at once.
        Place<CameraTrigger>(player.transform.position + new Vector3(0f, 8f, 0f), t =>
        {
            t.m_PointA = from; t.m_PointA_AreaIndex = 0;
            t.m_PointB = to; t.m_PointB_AreaIndex = 1;
            t.m_TransitionType = kind;
            t.m_AnyTurnOn = true;
        });
        // The area index must switch within 3 frames, and the transition must end within 4 * 60
        // frames.
        Assert.True(WaitFor(() => view.currentAreaIndex == 1, 3));
        Assert.True(WaitFor(() => areas.TransitionStage == TransitionStage.None, 4 * 60));
        GameHost.Wait(2);
        Assert.Equal(to.position, view.transform.position);
        // timeScale back at 1 shows the transition has not left the game slowed or frozen.
        Assert.Equal(1f, Time.timeScale);
        Assert.True(InArea(platform));
        AssertNoExceptions();
    }
}
