using System;
using UnityEngine;
using Xunit;

/// <summary>
/// Items, treasures, slates, Ema and the dog, in a stage built by the host. Items and
/// treasures are placed as the stage's scene would place them; pooled drops come from
/// PlayDataCenter as an enemy's drop does.
/// </summary>
public class ItemTests : GameTest
{
    private static PlayerMainController player { get { return PlayDataCenter.instance.player; } }

    /// <summary>Loads the stage and runs it until the player is given control.</summary>
    private void Play(SceneType stage = SceneType.IceFieldStage)
    {
        BootInto(stage);
        Assert.True(WaitFor(() => player.isEnable));
    }

    /// <summary>
    /// Places a scene object carrying T (with a body and a 16-unit trigger box, which the host's
    /// Fill hands to the script's own fields) at that point, as a scene would.
    /// </summary>
    private static T Place<T>(Vector3 position, Action<T> setup = null) where T : MonoBehaviour
    {
        var go = new GameObject(typeof(T).Name);
        go.SetActive(false);
        go.AddComponent<Rigidbody2D>();
        var box = go.AddComponent<BoxCollider2D>();
        box.isTrigger = true;
        box.size = new Vector2(16f, 16f);
        var script = go.AddComponent<T>();
        GameHost.Fill(script);
        go.transform.position = position;
        setup?.Invoke(script);
        go.SetActive(true);
        return script;
    }

    /// <summary>The dog's current behaviour (its state method's name).</summary>
    private static string DogState()
    {
        return Get<Action>(PlayDataCenter.instance.dog, "CurrentState").Method.Name;
    }

    /// <summary>Holds Call, steps the dog choice to that index with Next, and releases Call.</summary>
    private static void CallDog(int dogIndex)
    {
        Input.Press(KeyCode.V);
        while (UIWeaponSwitcher.dogIndex != dogIndex)
            GameHost.Press(KeyCode.W);
        Input.Release(KeyCode.V);
        GameHost.Wait(2);
    }

    private static Vector3 abovePlayer { get { return player.transform.position + new Vector3(0f, 8f, 0f); } }

    [Theory]
    [InlineData(ItemType.LittleRecover, 10)]
    [InlineData(ItemType.MoreRecover, 15)]
    [InlineData(ItemType.FullRecover, 28)]
    public void RecoveryDropHealsThePlayerByItsSize(ItemType type, int life)
    {
        Play();
        player.ApplyDamage(20);
        PlayDataCenter.instance.SpawnItem(type, abovePlayer);
        Assert.True(WaitFor(() => !player.isRecovering && player.life > 8 && Time.timeScale == 1f));
        Assert.Equal(life, player.life);
        AssertNoExceptions();
    }

    [Theory]
    [InlineData(ItemType.Life, 2, 3)]
    [InlineData(ItemType.Life, 30, 30)]
    [InlineData(ItemType.Zon, 8, 9)]
    [InlineData(ItemType.Zon, 9, 9)]
    public void LifeAndZonItemsAddOneUpToTheirCap(ItemType type, int before, int after)
    {
        Play();
        GameDataCenter.SetLife(before);
        GameDataCenter.SetZon(before);
        var item = Place<Item>(abovePlayer, i => Set(i, "type", type));
        GameHost.Wait(2);
        Assert.False(item.gameObject.activeInHierarchy);
        Assert.Equal(after, type == ItemType.Life ? GameDataCenter.Life : GameDataCenter.Zon);
        AssertNoExceptions();
    }

    [Fact]
    public void DropBlinksThenVanishesUntaken()
    {
        Play();
        PlayDataCenter.instance.SpawnItem(ItemType.LittleRecover, player.transform.position + new Vector3(80f, 20f, 0f));
        var item = PlayDataCenter.instance.itemList[0];
        var sprite = Get<SpriteRenderer>(item, "m_spriteRenderer");
        GameHost.Wait(4 * 60);
        Assert.True(item.gameObject.activeInHierarchy);
        Assert.True(sprite.enabled);
        Assert.True(WaitFor(() => !sprite.enabled, 60));
        Assert.True(WaitFor(() => !item.gameObject.activeInHierarchy, 100));
        Assert.Equal(28, player.life);
        AssertNoExceptions();
    }

    [Fact]
    public void SlateIsRecordedOnceAndTheLastOneUnlocksItsAchievement()
    {
        Play();
        for (int i = 2; i <= 8; i++)
            GameDataCenter.isSlateGet[i] = true;
        GameDataCenter.isSlateGet[1] = false;
        var slate = Place<ItemSlate>(abovePlayer, s => Set(s, "stage", StageType.IceField));
        GameHost.Wait(2);
        Assert.True(slate == null);
        Assert.True(GameDataCenter.isSlateGet[1]);
        Assert.True(GameDataCenter.isSuperTayalmanMode);
        Assert.True(AchievementHandler.instance.achievementStats.isFindOutAllSlate);

        // The same stage's slate, placed again (the stage played anew), is gone at once.
        var again = Place<ItemSlate>(abovePlayer + new Vector3(60f, 0f, 0f), s => Set(s, "stage", StageType.IceField));
        GameHost.Wait(2);
        Assert.True(again == null);
        AssertNoExceptions();
    }

    [Fact]
    public void EmaThrowsAZonThePlayerTakesAndTheStageRecordsIt()
    {
        Play();
        GameDataCenter.isZonGet[(int)StageType.IceField] = false;
        GameDataCenter.SetZon(3);
        var ema = Place<EmaController>(abovePlayer + new Vector3(4f, 0f, 0f), e => Set(e, "scene", StageType.IceField));
        GameHost.Wait(2);
        Assert.Equal(1, Get<int>(ema, "m_stateIndex"));

        // The throw animation's event.
        Get<AnimatorHandler>(ema, "m_animatorHandler").EventMethodA();
        GameHost.Wait(3);
        Assert.Equal(4, GameDataCenter.Zon);
        Assert.True(GameDataCenter.isZonGet[(int)StageType.IceField]);
        Assert.Equal(2, Get<int>(ema, "m_stateIndex"));
        AssertNoExceptions();
    }

    [Theory]
    [InlineData(false, 0, "JumpState")]
    [InlineData(false, 1, "RunState")]
    [InlineData(false, 2, "SearchCheckState")]
    [InlineData(true, 0, "SwimState")]
    public void DogComesWhenCalledWithTheBehaviourOfWhereItIsCalled(bool waterBelow, int dogIndex, string behaviour)
    {
        Play();
        if (waterBelow)
        {
            // The player jumps over a pool: its surface (layer 22) is under him, above the floor.
            player.transform.position = new Vector3(100f, 40f, 0f);
            var water = new GameObject("WaterTop") { layer = 22 };
            water.AddComponent<BoxCollider2D>().size = new Vector2(200f, 4f);
            water.transform.position = new Vector3(100f, 0f, 0f);
        }
        CallDog(dogIndex);
        Assert.True(PlayDataCenter.instance.dog.isOnCall);
        Assert.Equal(behaviour, DogState());
        AssertNoExceptions();
    }

    [Fact]
    public void DogDigsUpAHiddenTreasureThePlayerTakesOnce()
    {
        Play();
        AchievementHandler.instance.achievementStats.isFindOutTreasureBone = false;
        var spot = player.transform.position + new Vector3(0f, 4f, 0f);
        var trigger = Place<TreasureTrigger>(spot, t => t.treasureType = TreasureType.Bone);
        CallDog(2);
        var dog = PlayDataCenter.instance.dog;
        Assert.Equal("SearchCheckState", DogState());

        // The animator's move to Stand once the dog has landed.
        Get<Animator>(dog, "m_animator").Play("Stand");
        Assert.True(WaitFor(() => DogState() == "SearchToGetTreasureState"));
        var treasure = Get<GameObject>(trigger, "m_treasureGameObject");
        Assert.True(WaitFor(() => treasure.activeInHierarchy, 8 * 60));
        Assert.Equal(0, trigger.gameObject.layer);

        player.transform.position = treasure.transform.position + new Vector3(0f, -8f, 0f);
        GameHost.Wait(2);
        Assert.False(treasure.activeInHierarchy);
        Assert.True(AchievementHandler.instance.achievementStats.isFindOutTreasureBone);
        AssertNoExceptions();
    }
}
