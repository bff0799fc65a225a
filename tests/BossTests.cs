using System;
using System.Reflection;
using UnityEngine;
using Xunit;

/// <summary>
/// The bosses, each in its stage as the host builds it. The intro's life fill is started
/// by an animation event in the game (BossIntroStateMachineBehaviour calls _StartAddBossLife; for
/// BossShadow and BossBabusa the animator's AnimatorHandler frame event A): the stand-in's
/// Animator has no clips, so the tests make that one call. A boss's damage table, buffer time and
/// pattern are scene values: the tests set them as the scene would.
/// </summary>
public class BossTests : GameTest
{
    [Fact]
    public void FightFillsLifeTakesTheTableDamageAndDefeatClearsTheStage()
    {
        var boss = StartFight(SceneType.IceFieldStage);
        Assert.Equal(28, boss.life);
        Assert.Equal(PlayCore.State.Fight, PlayCore.instance.state);

        Hit(boss, WeaponType.Ice);
        Assert.Equal(27, boss.life);
        Assert.Equal(Enemy.EnemyStateType.Freeze, boss.state);
        Hit(boss, WeaponType.Light);
        Assert.Equal(23, boss.life);

        while (!boss.isDead)
            Hit(boss, WeaponType.Light);
        Assert.True(WaitFor(() => scene == SceneType.GetForceMenu, 1500));
        Assert.True(GameDataCenter.isStageClear[(int)StageType.IceField]);
        var stats = AchievementHandler.instance.achievementStats;
        Assert.True(stats.isDefeatAsh);
        Assert.True(stats.isDefeatBossWithoutGettingDamaged);
        Assert.True(stats.isDefeatBossAshWithoutGettingDamaged);
        AssertNoExceptions();
    }

    /// <summary>
    /// A boss killed while frozen is defeated once, by its own Destroy: the thaw there only
    /// shatters the ice, so the boss counts no enemy kill and its room's block wall stays down.
    /// </summary>
    [Fact]
    public void ABossKilledWhileFrozenIsDefeatedOnce()
    {
        var boss = StartFight(SceneType.IceFieldStage);
        Hit(boss, WeaponType.Ice);
        Assert.Equal(Enemy.EnemyStateType.Freeze, boss.state);
        Set(boss, "m_lightDamage", 27);
        Hit(boss, WeaponType.Light);

        Assert.True(boss.isDead);
        Assert.Equal(0, GameDataCenter.kills);
        Assert.False(Get<GameObject>(boss, "m_blockWallGameObject").activeInHierarchy);
        Assert.True(WaitFor(() => PlayCore.instance.state == PlayCore.State.Complete, 60));
        AssertNoExceptions();
    }

    [Theory]
    [InlineData(WeaponType.Stand, true, false, false)]
    [InlineData(WeaponType.Light, false, true, false)]
    [InlineData(WeaponType.Ice, false, false, true)]
    public void TheForceOfTheDefeatUnlocksItsAchievement(WeaponType weapon, bool stream, bool weakness, bool oneShot)
    {
        var boss = StartFight(SceneType.IceFieldStage);
        Set(boss, "m_iceDamage", 28);
        while (!boss.isDead)
            Hit(boss, weapon);

        var stats = AchievementHandler.instance.achievementStats;
        Assert.Equal(stream, stats.isDefeatBossAshByStreamForce);
        Assert.Equal(weakness, stats.isDefeatBossAshByWeaknessForce);
        Assert.Equal(oneShot, stats.isDefeatBossByOneShot);
        Assert.True(stats.isDefeatAsh);
    }

    [Fact]
    public void AHitWhileBufferedTakesNoLife()
    {
        var boss = StartFight(SceneType.IceFieldStage);
        int id = boss.transform.GetInstanceID();
        PlayDataCenter.instance.ApplyDamageToEnemy(id, 1, WeaponType.Light);
        PlayDataCenter.instance.ApplyDamageToEnemy(id, 1, WeaponType.Light);
        Assert.Equal(24, boss.life);
    }

    [Theory]
    [InlineData(15, false)]
    [InlineData(14, true)]
    public void BelowHalfLifeTheAttackSlideStarts(int life, bool slides)
    {
        var boss = StartFight(SceneType.IceFieldStage);
        Set(boss, "m_lightDamage", 28 - life);
        Hit(boss, WeaponType.Light);
        Assert.Equal(life, boss.life);

        var attack = Enum.Parse(typeof(Boss).GetNestedType("Behaviour", BindingFlags.NonPublic), "Attack");
        Set(boss, "m_behaviourList", MakeList(attack));
        Set(boss, "m_behaviourIndex", 0);
        PlayCore.instance.Player.transform.position = new Vector3(-300f, -60f, 0f);
        var animator = (Animator)Get(boss, "m_animator");
        animator.Play("Stand");     // the controller's idle state, where the next behaviour starts
        GameHost.Wait(30);
        Assert.Equal(slides, animator.GetBool("Attack"));
        AssertNoExceptions();
    }

    /// <summary>
    /// Each stage boss (the Mystery stage's aside) in its stage as the host builds it: its intro
    /// fills its life, the fight runs 15 s through the boss's pattern with the player in the room, then takes a hit of each
    /// force, goes below half life (its other pattern) and dies to the hits, ending the fight.
    /// The test moves the boss's body, plays the idle state its controller returns to and sends
    /// the clips' shot events; each hit lands at the fight's next opening, as a shielded boss
    /// (Duma's roll, Mikado's charge and casts) turns hits away.
    /// </summary>
    [Theory]
    [InlineData(SceneType.PrototypeStage)]
    [InlineData(SceneType.WetlandStage)]
    [InlineData(SceneType.VolcanoStage)]
    [InlineData(SceneType.WildnessStage)]
    [InlineData(SceneType.TempleStage)]
    [InlineData(SceneType.CanyonStage)]
    [InlineData(SceneType.CaveStage)]
    [InlineData(SceneType.JungleStage)]
    [InlineData(SceneType.LakeStage)]
    [InlineData(SceneType.DesertStage)]
    [InlineData(SceneType.RuinsStage)]
    public void EachStageBossFightsThroughItsPatternAndDiesEndingTheFight(SceneType stage)
    {
        var boss = StartFight(stage);
        Assert.Equal(28, boss.life);
        Assert.True(boss.isEnable);
        Wall(-250f);
        Wall(250f);
        Fight(boss, 900);
        AssertNoExceptions();

        int life = boss.life;
        foreach (WeaponType weapon in Enum.GetValues(typeof(WeaponType)))
            Strike(boss, weapon);
        Assert.True(boss.life < life);
        // Talaluki takes no life from Light (its ApplyDamage sets it to 0): the stream wears it down.
        var force = boss is BossTalaluki ? WeaponType.Stand : WeaponType.Light;
        for (int i = 0; i < 40 && boss.life >= 14; i++)
            Strike(boss, force);
        Fight(boss, 300);
        for (int i = 0; i < 40 && !boss.isDead; i++)
            Strike(boss, force);
        Assert.True(boss.isDead);
        Assert.True(WaitFor(() => PlayCore.instance.state == PlayCore.State.Complete, 60));
        AssertNoExceptions();
    }

    /// <summary>
    /// Runs the fight that many frames: the boss's body moves by its velocity (falling, landing on
    /// the floor, stopped by the room's walls; a flier, with no gravity, dives past the floor's
    /// top), its animator plays "Run" while its Run parameter is set (Shadow's run ends at a wall
    /// only in that state) and, once a behaviour ends, returns to "Stand", where the next one
    /// starts. Talaluki's shot and skill clips call _ShotBullet as a frame event: the stand-in has
    /// no clips, so the test sends it every quarter second those clips play.
    /// </summary>
    private static void Fight(Boss boss, int frames)
    {
        var body = (Rigidbody2D)Get(boss, "m_rigidbody2D");
        var animator = (Animator)Get(boss, "m_animator");
        for (int i = 0; i < frames && !boss.isDead; i++)
        {
            if ((bool)Get(boss, "m_isInAwait"))
                animator.Play("Stand");
            else if (animator.GetBool("Run"))
                animator.Play("Run");
            if (boss is BossTalaluki talaluki && Engine.frameCount % 15 == 0 &&
                (animator.GetBool("ShotTop") || animator.GetBool("ShotBottom") || animator.GetBool("Skill")))
                talaluki._ShotBullet();
            if (!body.isKinematic && !body.IsSleeping())
            {
                var v = body.velocity;
                v.y -= 980f * body.gravityScale * Time.deltaTime;
                var p = boss.transform.position + (Vector3)(v * Time.deltaTime);
                if (p.y < -36f && v.y <= 0f && body.gravityScale > 0f)    // the feet (24 below) on the floor's top
                {
                    p.y = -36f;
                    v.y = 0f;
                }
                p.x = Mathf.Clamp(p.x, -250f, 250f);
                boss.transform.position = p;
                body.velocity = v;
            }
            GameHost.Wait(1);
        }
    }

    /// <summary>
    /// A hit through PlayDataCenter's routing at the fight's next opening: the fight runs on while
    /// the boss is buffered or turns the hit away (it lands when the boss's buffer starts).
    /// </summary>
    private static void Strike(Boss boss, WeaponType weapon)
    {
        for (int i = 0; i < 600 && !boss.isDead; i++)
        {
            if (!boss.isBuffer)
            {
                PlayDataCenter.instance.ApplyDamageToEnemy(boss.transform.GetInstanceID(), 1, weapon);
                if (boss.isBuffer || boss.isDead)
                    return;
            }
            Fight(boss, 1);
        }
    }

    /// <summary>A wall of the boss's room (ground layer), its inner face at x.</summary>
    private static void Wall(float x)
    {
        var wall = new GameObject("Wall");
        wall.layer = Layer.Ground;
        wall.AddComponent<BoxCollider2D>().size = new Vector2(32f, 400f);
        wall.transform.position = new Vector3(x + Math.Sign(x) * 16f, 100f, 0f);
    }

    /// <summary>
    /// The Mystery stage holds two fights: Vari, opened by a cutscene, then Dula, opened by a
    /// second one once Vari is down. Each cutscene's animator goes from shot to shot on a key; the
    /// stand-in's Animator has no clips, so the test plays the shot the controller would be in.
    /// </summary>
    [Fact]
    public void MysteryStageFightsVariThenDulaEachFillingItsLifeAndTakingItsOwnDamage()
    {
        var vari = StartMysteryFight();
        Assert.IsType<BossVari>(vari);
        Assert.Equal(28, vari.life);
        Hit(vari, WeaponType.Light);
        Assert.Equal(24, vari.life);
        while (!vari.isDead)
            Hit(vari, WeaponType.Light);

        var dula = StartDulaFight();
        Assert.Equal(28, dula.life);
        Assert.Equal(PlayCore.State.Fight, PlayCore.instance.state);
        // Dula takes one life a hit whatever the force, the iron ball one or two.
        PlayDataCenter.instance.ApplyDamageToEnemy(dula.transform.GetInstanceID(), 5, WeaponType.Light);
        Assert.Equal(27, dula.life);
        while (!dula.isDead)
            Hit(dula, WeaponType.Stand);
        Assert.True(WaitFor(() => PlayCore.instance.state == PlayCore.State.Complete, 60));
        AssertNoExceptions();
    }

    /// <summary>A player who dies with Vari loses a life and starts again instead of going on to Dula.</summary>
    [Fact]
    public void APlayerWhoDiesWithVariLosesALife()
    {
        var vari = StartMysteryFight();
        int lives = GameDataCenter.Life;
        Set(vari, "m_lightDamage", 28);
        Hit(vari, WeaponType.Light);
        PlayCore.instance.Player.ApplyDamage(99);
        GameHost.Wait(250);
        Assert.False(((Animator)Get(PlayCore.instance, "m_animatorCutsceneDulaEvent")).gameObject.activeInHierarchy);
        Assert.Equal(lives - 1, GameDataCenter.Life);
        Assert.True(AchievementHandler.instance.achievementStats.isDieWithBoss);
    }

    /// <summary>Mikado takes a Storm hit once, though the hit starts its buffer.</summary>
    [Fact]
    public void MikadoTakesAStormHitOnce()
    {
        var boss = StartFight(SceneType.TempleStage);
        Assert.IsType<BossMikado>(boss);
        Set(boss, "m_stormDamage", 3);
        Wall(-250f);
        Wall(250f);
        Strike(boss, WeaponType.Storm);
        Assert.Equal(25, boss.life);
    }

    /// <summary>
    /// The earth burst pulls once: ground (the default layer) it touches after the pull has ended
    /// does not start the pull's explosion (the shake, the stop) again.
    /// </summary>
    [Fact]
    public void AnEarthBurstTouchingGroundAfterItsPullDoesNotExplodeAgain()
    {
        BootInto(SceneType.TempleStage);
        var burst = GameHost.Place(typeof(BossBulletEarthPowerUp), new Vector3(200f, 40f, 0f),
            c => c.gameObject.AddComponent<CircleCollider2D>().isTrigger = true);
        GameHost.Wait(30);
        Assert.True(Get<bool>(burst, "m_isExploding"));
        Assert.True(WaitFor(() => !Get<bool>(burst, "m_isExploding"), 400));
        Wall(burst.transform.position.x);
        GameHost.Wait(30);
        Assert.False(Get<bool>(burst, "m_isExploding"));
        Assert.False(CameraController.instance.isOnShaking);
        AssertNoExceptions();
    }

    /// <summary>
    /// Boots into the Mystery stage with Vari's scene values, walks the player into the boss
    /// trigger and runs the cutscene to its last shot (C5), whose key starts Vari's life fill.
    /// </summary>
    internal static Boss StartMysteryFight()
    {
        GameHost.Boot();
        SceneManager.instance.LoadLevel(SceneType.MysteryStage);
        GameHost.Wait(1);
        var core = PlayCore.instance;
        var vari = core.Boss;
        Set(vari, "m_bufferTime", 0.1f);
        Set(vari, "m_lightDamage", 4);
        Set((Boss)Get(core, "m_bossDula"), "m_bufferTime", 0.1f);
        var trigger = (BossTrigger)Get(core, "m_bossTrigger");
        Assert.True(WaitFor(() => Get(core, "CurrentState") is Action a && a.Method.Name == "PlayState", 1000));
        trigger.transform.position = core.Player.transform.position;
        GameHost.Wait(2);
        var cutscene = (Animator)Get(core, "m_animatorCutsceneEvent");
        Assert.True(cutscene.gameObject.activeInHierarchy);
        cutscene.Play("C5");    // the shot the controller reaches after its "Next" triggers
        GameHost.Press(KeyCode.Z);
        Assert.False(cutscene.gameObject.activeInHierarchy);
        Assert.True(WaitFor(() => core.state == PlayCore.State.Fight, 300));
        return vari;
    }

    /// <summary>
    /// Once Vari is down the stage fades to Dula's cutscene; a key in its last shot (C3, played
    /// through) starts Dula's fight, whose life fill the stage starts itself.
    /// </summary>
    internal static Boss StartDulaFight()
    {
        var core = PlayCore.instance;
        var cutscene = (Animator)Get(core, "m_animatorCutsceneDulaEvent");
        Assert.True(WaitFor(() => cutscene.gameObject.activeInHierarchy, 900));
        cutscene.Play("C3");
        GameHost.Wait(60);      // C3 takes a key only once 95% played
        GameHost.Press(KeyCode.Z);
        Assert.True(WaitFor(() => core.state == PlayCore.State.Fight && core.Boss is BossDula, 300));
        return core.Boss;
    }

    /// <summary>
    /// Boots into the stage with the boss's scene values, walks the player into the boss trigger
    /// and sends the intro's life-fill event; returns once the fight has started.
    /// </summary>
    private Boss StartFight(SceneType stage)
    {
        BootInto(stage);
        var core = PlayCore.instance;
        var boss = core.Boss;
        Set(boss, "m_bufferTime", 0.1f);
        Set(boss, "m_iceDamage", 1);
        Set(boss, "m_lightDamage", 4);
        Assert.True(WaitFor(() => core.state == PlayCore.State.Intro || Get(core, "CurrentState") is Action a && a.Method.Name == "PlayState", 1000));
        if (core.state != PlayCore.State.Intro)
        {
            ((BossTrigger)Get(core, "m_bossTrigger")).transform.position = core.Player.transform.position;
            GameHost.Wait(2);
        }
        Assert.Equal(PlayCore.State.Intro, core.state);
        Assert.Equal(0, boss.life);

        var handler = ((Animator)Get(boss, "m_animator")).GetComponent<AnimatorHandler>();
        if (handler != null)
            typeof(AnimatorHandler).GetMethod("_MethodA", BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).Invoke(handler, null);
        else
            boss._StartAddBossLife();
        Assert.True(WaitFor(() => core.state == PlayCore.State.Fight, 300));
        return boss;
    }

    /// <summary>A hit through PlayDataCenter's routing, once the last hit's buffer is over.</summary>
    internal static void Hit(Boss boss, WeaponType weapon)
    {
        WaitFor(() => !boss.isBuffer, 60);
        PlayDataCenter.instance.ApplyDamageToEnemy(boss.transform.GetInstanceID(), 1, weapon);
    }

    private static Array MakeList(object behaviour)
    {
        var list = Array.CreateInstance(behaviour.GetType(), 1);
        list.SetValue(behaviour, 0);
        return list;
    }
}
