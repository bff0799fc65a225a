using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

/// <summary>
/// Weapons: shots from WeaponDataCenter's pools, the charge shot, energy, switching, the
/// pause menu's Zon, calling the dog.
/// </summary>
public class WeaponTests : GameTest
{
    [Fact]
    public void ShotTakesABulletAndEnergyAndTheBulletReturnsOffScreen()
    {
        var weapons = Play();
        GameHost.Press(KeyCode.X);
        Assert.Equal(2, Queue(weapons, WeaponType.Stand));
        Assert.Equal(28 - weapons.standAttribute.unchargeExpend, weapons.standAttribute.count);

        var bullet = Object.FindObjectOfType<BulletStand>();
        GameHost.Wait(1);                                          // in the camera's view
        bullet.transform.position = new Vector3(1000f, 0f, 0f);   // flown out of the camera's view
        GameHost.Wait(1);
        Assert.Equal(3, Queue(weapons, WeaponType.Stand));
        Assert.False(bullet.gameObject.activeInHierarchy);
        AssertNoExceptions();
    }

    [Fact]
    public void HeldShotChargesAndFiresAChargedShotOnRelease()
    {
        var weapons = Play();
        Input.Press(KeyCode.X);
        GameHost.Wait(100);                        // past chargeTime, 1.5 s
        Assert.Equal(WeaponChargeState.Charged, PlayerWeaponController.chargeState);
        int before = weapons.standAttribute.count;
        Input.Release(KeyCode.X);
        GameHost.Wait(1);
        Assert.Equal(before - weapons.standAttribute.chargedExpend, weapons.standAttribute.count);
        Assert.Equal(1, Queue(weapons, WeaponType.Stand));   // the press's shot and the charged one
        Assert.Equal(WeaponChargeState.Uncharge, PlayerWeaponController.chargeState);
        AssertNoExceptions();
    }

    [Fact]
    public void EnergyComesBackAfterTheCooldown()
    {
        var weapons = Play();
        GameHost.Press(KeyCode.X);
        int spent = weapons.standAttribute.count;
        GameHost.Wait(180);                        // the 3 s cooldown after the release
        Assert.Equal(spent, weapons.standAttribute.count);
        GameHost.Wait(150);                        // then a point each 2 s for the selected force
        Assert.Equal(spent + 1, weapons.standAttribute.count);
        AssertNoExceptions();
    }

    [Theory]
    [InlineData(WeaponType.Ice)]
    [InlineData(WeaponType.Acid)]
    [InlineData(WeaponType.Flame)]
    [InlineData(WeaponType.Storm)]
    [InlineData(WeaponType.Thunder)]
    [InlineData(WeaponType.Earth)]
    [InlineData(WeaponType.Soundwave)]
    [InlineData(WeaponType.Light)]
    public void EachOwnedForceIsSelectedWithNextAndFiresFromItsPool(WeaponType force)
    {
        var weapons = Play((int)force);
        GameHost.Press(KeyCode.W);
        Assert.Equal((int)force, UIWeaponSwitcher.weaponIndex);
        int pool = Queue(weapons, force);
        int energy = weapons.GetCurrentBulletAttributeCount(force);
        GameHost.Press(KeyCode.X);
        Assert.Equal(pool - 1, Queue(weapons, force));
        Assert.Equal(energy - weapons.GetWeaponEnergyExpend(force, WeaponChargeState.Uncharge),
                     weapons.GetCurrentBulletAttributeCount(force));
        AssertNoExceptions();
    }

    [Fact]
    public void SwitchingSkipsForcesNotOwnedAndWraps()
    {
        Play((int)WeaponType.Ice, (int)WeaponType.Flame);
        GameHost.Press(KeyCode.W);
        Assert.Equal((int)WeaponType.Ice, UIWeaponSwitcher.weaponIndex);
        GameHost.Press(KeyCode.W);
        Assert.Equal((int)WeaponType.Flame, UIWeaponSwitcher.weaponIndex);
        GameHost.Press(KeyCode.W);
        Assert.Equal((int)WeaponType.Stand, UIWeaponSwitcher.weaponIndex);
        GameHost.Press(KeyCode.Q);
        Assert.Equal((int)WeaponType.Flame, UIWeaponSwitcher.weaponIndex);
        AssertNoExceptions();
    }

    [Theory]
    [InlineData(1, 28, 0)]
    [InlineData(0, 18, 0)]
    public void PauseMenuZonRefillsLifeWhenThereIsOne(int zon, int life, int zonAfter)
    {
        Play();
        var player = PlayCore.instance.Player;
        GameDataCenter.SetZon(zon);
        player.ApplyDamage(10);
        GameHost.Press(KeyCode.Return);
        GameHost.Press(KeyCode.RightArrow);   // the right column, on the first call row
        GameHost.Press(KeyCode.UpArrow);      // row 1: Zon
        GameHost.Press(KeyCode.Z);
        GameHost.Wait(120);
        Assert.Equal(life, player.life);
        Assert.Equal(zonAfter, GameDataCenter.Zon);
        Assert.True(PlayCore.instance.isPause);
        AssertNoExceptions();
    }

    [Fact]
    public void CallKeyCallsTheDogBesideThePlayer()
    {
        Play();
        var dog = Object.FindObjectOfType<DogController>();
        var player = PlayCore.instance.Player;
        GameHost.Press(KeyCode.V);
        GameHost.Wait(1);
        Assert.True(dog.isOnCall);
        Assert.Equal(player.GetDogSpawnPosition().x, dog.transform.position.x);
        AssertNoExceptions();
    }

    /// <summary>
    /// In Super Tayalman mode every force charges: the charged acid wave runs along the floor,
    /// leaving a pillar each 0.1 s that hurts an enemy who walks into it after the wave has gone.
    /// </summary>
    [Fact]
    public void SuperModeChargedAcidWaveLeavesPillarsThatHurt()
    {
        Play((int)WeaponType.Acid);
        GameDataCenter.isSuperTayalmanMode = true;
        GameHost.Press(KeyCode.W);
        Input.Press(KeyCode.X);
        GameHost.Wait(2);
        // The press fires a plain shot, and a charged one waits until the force's shots are gone:
        // it flies out of the camera's view.
        Object.FindObjectOfType<BulletAcid>().transform.position = new Vector3(1000f, 0f, 0f);
        GameHost.Wait(100);
        Input.Release(KeyCode.X);
        GameHost.Wait(1);
        var wave = Object.FindObjectOfType<BulletAcidCharged>();
        for (int i = 0; i < 30; i++)   // the stand-in's bodies don't move: the wave goes by its velocity
        {
            wave.transform.position += (Vector3)(wave.GetComponent<Rigidbody2D>().velocity * Time.deltaTime);
            GameHost.Wait(1);
        }
        Assert.True(wave.gameObject.activeInHierarchy);
        var pillars = Object.FindObjectsOfType<BulletAcidSplashPillar>();
        Assert.InRange(pillars.Length, 3, 5);
        var first = pillars.OrderBy(p => Mathf.Abs(p.transform.position.x - wave.transform.position.x)).Last();

        var enemy = (Enemy)GameHost.Place(typeof(EnemySnail), first.transform.position, e => Set(e, "m_lifePoint", 12));
        enemy.Spawn();                                  // the stage's spawn, in the camera's view
        GameHost.Wait(2);
        Assert.True(enemy.life < 12);
        AssertNoExceptions();
    }

    /// <summary>
    /// Boots into a stage with these forces owned (as a save would hold them) and runs until play
    /// starts.
    /// </summary>
    private WeaponDataCenter Play(params int[] owned)
    {
        Boot();
        GameDataCenter.ResetAllGameAttribute();   // a new game's progress
        foreach (int force in owned)
            GameDataCenter.isWeaponGet[force] = true;
        SceneManager.instance.LoadLevel(SceneType.IceFieldStage);
        GameHost.Wait(1);
        Assert.True(WaitFor(() => PlayCore.instance.Player.isEnable));
        return WeaponDataCenter.instance;
    }

    private static int Queue(WeaponDataCenter weapons, WeaponType force)
    {
        return weapons.GetCurrentWeaponQueueCount(force, WeaponChargeState.Uncharge);
    }
}
