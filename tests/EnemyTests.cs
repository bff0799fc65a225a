using System;
using System.IO;
using System.Linq;
using Newtonsoft.Json;
using UnityEngine;
using Xunit;

/// <summary>
/// Enemies placed in a stage as its scene would hold them (the host's Place, then the
/// stage's own flow resets and spawns them), hit through PlayDataCenter's routing.
/// </summary>
public class EnemyTests : GameTest
{
    [Fact]
    public void EnemyAttacksByTouchTakesItsWeaknessDamageDiesDropsAndCountsItsKill()
    {
        // A save of 99 kills and every other kind defeated.
        object stats = new AchievementStats { enemyKills = 99 };
        foreach (var f in typeof(AchievementStats).GetFields().Where(f => f.Name.StartsWith("isDefeatEnemy")))
            f.SetValue(stats, f.Name != "isDefeatEnemyAnteater");
        File.WriteAllText(Path.Combine(dataPath, "achievement.json"), JsonConvert.SerializeObject(stats));

        var enemy = PlaceInStage<EnemyAnteater>(new Vector3(-40f, -40f, 0f), 10);
        var player = PlayCore.instance.Player;
        int playerLife = player.life;
        enemy.transform.position = player.transform.position;
        GameHost.Wait(2);
        Assert.Equal(playerLife - 4, player.life);
        enemy.transform.position = new Vector3(-40f, -40f, 0f);

        Hit(enemy, 2, WeaponType.Flame);
        Assert.Equal(8, enemy.life);
        Assert.Equal(Enemy.EnemyStateType.Burn, enemy.state);
        Hit(enemy, 3, WeaponType.Light);
        Assert.Equal(2, enemy.life);
        var at = enemy.centerPosition;
        Hit(enemy, 5, WeaponType.Stand);

        Assert.True(enemy.isDead);
        Assert.False(enemy.isVisible);
        Assert.Equal(100, GameDataCenter.kills);
        var now = AchievementHandler.instance.achievementStats;
        Assert.True(now.isKill100Enemies);
        Assert.True(now.isDefeatEnemyAnteater);
        Assert.True(now.isDefeatAllTypeOfEnemy);
        Assert.Contains(PlayDataCenter.instance.itemList, i => i.gameObject.activeInHierarchy && (Vector2)i.transform.position == at);
        Assert.False(PlayDataCenter.instance.hasNotAttackEnemy);
        AssertNoExceptions();
    }

    /// <summary>The damage a hit of each force takes, by the kind's weakness table.</summary>
    [Theory]
    [InlineData(typeof(EnemyAnteater), WeaponType.Light, 3, 6)]
    [InlineData(typeof(EnemyAnteater), WeaponType.Ice, 3, 1)]
    [InlineData(typeof(EnemyAnteater), WeaponType.Stand, 0, 1)]
    [InlineData(typeof(EnemyBee), WeaponType.Flame, 3, 6)]
    [InlineData(typeof(EnemyBee), WeaponType.Soundwave, 3, 0)]
    [InlineData(typeof(EnemyLavaroom), WeaponType.Acid, 3, 6)]
    [InlineData(typeof(EnemyLavaroom), WeaponType.Flame, 3, 1)]
    public void AHitTakesTheLifeItsWeaknessGives(Type kind, WeaponType weapon, int damage, int taken)
    {
        var enemy = PlaceInStage(kind, new Vector3(-40f, -40f, 0f), 20);
        Hit(enemy, damage, weapon);
        Assert.Equal(20 - taken, enemy.life);
    }

    [Fact]
    public void AHitOffScreenIsIgnored()
    {
        var enemy = PlaceInStage<EnemyAnteater>(new Vector3(-40f, -40f, 0f), 10);
        enemy.transform.position = new Vector3(400f, -40f, 0f);
        Hit(enemy, 3, WeaponType.Stand);
        Assert.Equal(10, enemy.life);
    }

    /// <summary>
    /// Each force's status effect and its end. Earth and storm take hold as their bullets do it:
    /// the enemy found by its transform in PlayDataCenter's dictionary is pulled or lifted.
    /// </summary>
    [Theory]
    [InlineData(WeaponType.Ice, Enemy.EnemyStateType.Freeze, 3.1f)]
    [InlineData(WeaponType.Flame, Enemy.EnemyStateType.Burn, 3.1f)]
    [InlineData(WeaponType.Thunder, Enemy.EnemyStateType.Palsy, 1.1f)]
    [InlineData(WeaponType.Earth, Enemy.EnemyStateType.Gravity, 0f)]
    [InlineData(WeaponType.Storm, Enemy.EnemyStateType.Rise, 0f)]
    public void EachForceGivesItsStatusEffect(WeaponType weapon, Enemy.EnemyStateType effect, float lasts)
    {
        var enemy = PlaceInStage<EnemyAnteater>(new Vector3(-40f, -40f, 0f), 10);
        var body = (Rigidbody2D)Get(enemy, "m_rigidbody2D");
        var routed = PlayDataCenter.instance.enemyDictionary[enemy.transform.GetInstanceID()];
        if (weapon == WeaponType.Earth)
            routed.StartGravityState((Vector2)enemy.transform.position + new Vector2(100f, 0f), 20f);
        else if (weapon == WeaponType.Storm)
            routed.StartRiseState();
        else
            Hit(enemy, 1, weapon);
        GameHost.Wait(1);
        Assert.Equal(effect, enemy.state);

        if (weapon == WeaponType.Ice)
            Assert.Equal(8, enemy.gameObject.layer);
        if (weapon == WeaponType.Earth)
            Assert.Equal(new Vector2(140f, 0f), body.velocity);
        if (weapon == WeaponType.Storm)
            Assert.Equal(new Vector2(0f, 160f), body.velocity);
        if (weapon == WeaponType.Flame)
        {
            GameHost.Wait(80);      // one burn tick every 1.25 s
            Assert.Equal(8, enemy.life);
        }
        if (lasts > 0f)
        {
            GameHost.Wait((int)(lasts * 60f));
            Assert.Equal(Enemy.EnemyStateType.None, enemy.state);
        }
        AssertNoExceptions();
    }

    [Fact]
    public void AFatalIceHitFreezesAndTheKillComesAtTheThaw()
    {
        var enemy = PlaceInStage<EnemyAnteater>(new Vector3(-40f, -40f, 0f), 1);
        int kills = GameDataCenter.kills;
        Hit(enemy, 1, WeaponType.Ice);
        Assert.True(enemy.isDead);
        Assert.Equal(Enemy.EnemyStateType.Freeze, enemy.state);
        Assert.Equal(kills, GameDataCenter.kills);
        GameHost.Wait(200);
        Assert.Equal(kills + 1, GameDataCenter.kills);
        Assert.False(enemy.isVisible);
    }

    /// <summary>
    /// Kinds whose Destroy counts no kill, as the game writes them: the mini-bosses (their death
    /// plays out in a coroutine that hides and resets them), the parts of Wasan's fight (they stay
    /// down) and the minions a parent spawns.
    /// </summary>
    private static readonly Type[] m_uncounted =
    {
        typeof(EnemyHermit), typeof(EnemyHornet), typeof(EnemyTurtle), typeof(EnemyWasanArm), typeof(EnemyWasanHand),
        typeof(EnemyHornetBaby), typeof(EnemyWorm),
    };

    /// <summary>
    /// Every kind a stage's scene places (not the Baby Dragonfly, which only its parent's egg
    /// spawns, nor the Cave-room, which leaves its shell on its animator's Idle state: the stand-in's
    /// Animator has none, so it stays shielded).
    /// </summary>
    public static TheoryData<Type> PlacedKinds()
    {
        var kinds = new TheoryData<Type>();
        foreach (var t in typeof(Enemy).Assembly.GetTypes().OrderBy(t => t.Name))
            if (typeof(Enemy).IsAssignableFrom(t) && !t.IsAbstract && !typeof(Boss).IsAssignableFrom(t) &&
                t != typeof(EnemyBabyDragonfly) && t != typeof(EnemyCaveroom))
                kinds.Add(t);
        return kinds;
    }

    /// <summary>
    /// Each kind lives 10 s near the player (its moves, its bullets from Resources, the minions it
    /// spawns) without a fault, then dies to the forces that reach it (a shell or a shield lets
    /// some through, at its times), counts its kill where the game counts one, and is put away:
    /// a mini-boss's death (its shield its own child object) ends hidden and reset.
    /// </summary>
    [Theory]
    [MemberData(nameof(PlacedKinds))]
    public void EachKindLivesNearThePlayerThenDiesAndCountsItsKill(Type kind)
    {
        var spot = new Vector3(-40f, -40f, 0f);
        var enemy = PlaceInStage(kind, spot, 12);
        GameHost.Wait(600);
        AssertNoExceptions();

        int kills = GameDataCenter.kills;
        var forces = (WeaponType[])Enum.GetValues(typeof(WeaponType));
        for (int i = 0; i < 80 && !enemy.isDead; i++)
        {
            enemy.transform.position = spot;
            Hit(enemy, 50, forces[i % forces.Length]);
            GameHost.Wait(5);
        }
        Assert.True(enemy.isDead);
        GameHost.Wait(240);
        Assert.Equal(m_uncounted.Contains(kind) ? kills : kills + 1, GameDataCenter.kills);
        if (kind != typeof(EnemyWasanArm) && kind != typeof(EnemyWasanHand))
        {
            Assert.False(enemy.isVisible);
            Assert.Equal(12, enemy.life);
        }
        AssertNoExceptions();
    }

    /// <summary>
    /// A fatal hit on a frozen enemy counts one kill, whichever force lands it: its Reset thaws it
    /// without shattering it again.
    /// </summary>
    [Theory]
    [InlineData(WeaponType.Stand)]
    [InlineData(WeaponType.Ice)]
    [InlineData(WeaponType.Flame)]
    public void AFatalHitOnAFrozenEnemyCountsOneKill(WeaponType weapon)
    {
        var enemy = PlaceInStage<EnemyBat>(new Vector3(-40f, -40f, 0f), 5);
        Hit(enemy, 1, WeaponType.Ice);
        Assert.Equal(Enemy.EnemyStateType.Freeze, enemy.state);
        int kills = GameDataCenter.kills;
        Hit(enemy, 10, weapon);
        GameHost.Wait(240);
        Assert.Equal(kills + 1, GameDataCenter.kills);
        AssertNoExceptions();
    }

    /// <summary>An earth pull ends a burn, so the next burn runs its course.</summary>
    [Fact]
    public void AnEarthPullEndsABurnSoTheNextBurnEnds()
    {
        var enemy = PlaceInStage<EnemyAnteater>(new Vector3(-40f, -40f, 0f), 10);
        var routed = PlayDataCenter.instance.enemyDictionary[enemy.transform.GetInstanceID()];
        Hit(enemy, 1, WeaponType.Flame);
        routed.StartGravityState(enemy.transform.position, 20f);
        routed.EndGravityState();
        Hit(enemy, 1, WeaponType.Flame);
        Assert.Equal(Enemy.EnemyStateType.Burn, enemy.state);
        GameHost.Wait(190);
        Assert.Equal(Enemy.EnemyStateType.None, enemy.state);
    }

    /// <summary>
    /// A shielded kind, killed, comes back (invisibly, at its spawn point off screen) with its
    /// shield.
    /// </summary>
    [Theory]
    [InlineData(typeof(EnemyBee))]
    [InlineData(typeof(EnemyFrog))]
    public void AShieldedEnemyComesBackWithItsShield(Type kind)
    {
        var enemy = PlaceInStage(kind, new Vector3(-40f, -40f, 0f), 5);
        Set(enemy, enemy is EnemyBee ? "m_initialPos" : "m_spawnPos", new Vector2(400f, -40f));
        Hit(enemy, 99, WeaponType.Flame);
        Assert.True(enemy.isDead);
        GameHost.Wait(3);
        Assert.True(enemy.isEnable);
        Assert.True(Get<Collider2D>(enemy, "m_shieldCollider").enabled);
    }

    private T PlaceInStage<T>(Vector3 position, int life) where T : Enemy
    {
        return (T)PlaceInStage(typeof(T), position, life);
    }

    /// <summary>
    /// Boots into the Ice Field stage, places the enemy with the scene's values (its life, a body
    /// as big as the player, a sure small drop) and lets the stage reset and spawn it.
    /// </summary>
    private Enemy PlaceInStage(Type kind, Vector3 position, int life)
    {
        BootInto(SceneType.IceFieldStage);
        var enemy = (Enemy)GameHost.Place(kind, position, e =>
        {
            Set(e, "m_lifePoint", life);
            Set(e, "m_littleRecoverRatio", 1f);
            Set(e, "m_moreRecoverRatio", 0f);
            e.GetComponent<BoxCollider2D>().size = new Vector2(16f, 24f);
        });
        PlayDataCenter.instance.AddEnemyToList(enemy);
        Assert.True(WaitFor(() => Get(PlayCore.instance, "CurrentState") is Action a && a.Method.Name == "PlayState", 1000));
        Assert.True(enemy.isEnable);
        return enemy;
    }

    private static void Hit(Enemy enemy, int damage, WeaponType weapon)
    {
        PlayDataCenter.instance.ApplyDamageToEnemy(enemy.transform.GetInstanceID(), damage, weapon);
    }
}
