using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

public class HeroWeaponTests
{
    static readonly Vector3 Up = Vector3.up * 0.5f;

    /// <summary>The player starts at (4, 0, 0) on an open space port; a gunner on lane 4 of row z.</summary>
    static Enemy GunnerAt(int z, int x = 4) { return Gunner.Create(MapGenerator.Instance.SliceAt(z), x); }

    /// <summary>A hero loaded by index at the player, trigger down, its attack timer full.</summary>
    static Hero ArmedHero(int index, MainPlayer player)
    {
        Hero hero = Hero.LoadHero(index, player.transform.position, Quaternion.identity);
        hero.TriggerDown();
        Host.Run(0.6f);
        return hero;
    }

    /// <summary>A pickup's weapon (0 pistol, 2 lightning gun) held by the player, trigger down, timer full.</summary>
    static Weapon HeldWeapon(int pickup, MainPlayer player)
    {
        Weapon weapon = PrefabFactory.Instance.CreatePickup(pickup).GetComponent<Pickup>().weapon;
        weapon.StartHolding(player);
        weapon.TriggerDown();
        Host.Run(0.6f);
        return weapon;
    }

    // One hero per attack path: melee with a laser (Luke), melee with no effect (C3P0), beam (Solo).
    [Theory]
    [InlineData(0)]
    [InlineData(2)]
    [InlineData(1)]
    public void HeroLoadedByIndexKillsTheEnemyInFrontAndRecordsTheKill(int index)
    {
        MainPlayer player = TestScene.Game();
        Hero hero = ArmedHero(index, player);
        Enemy enemy = GunnerAt(1);
        int kills = GameServiceManager.Instance.kills;

        hero.PrimaryAttack(Up, Vector3.forward);
        Host.Run(1f);

        Assert.True(enemy == null, "the enemy is removed");
        Assert.Equal(kills + 1, GameServiceManager.Instance.kills);
        Assert.True(UnityEngine.Object.FindObjectOfType<Beam>() == null, "the beam is gone");
        Assert.Empty(Host.exceptions);
    }

    [Theory]
    [InlineData(true, Piercing.NONE, false, false)]
    [InlineData(true, Piercing.ENEMIES, false, true)]
    [InlineData(true, Piercing.ENEMIES, true, false)]
    [InlineData(true, Piercing.ALL, true, true)]
    [InlineData(false, Piercing.NONE, false, false)]
    [InlineData(false, Piercing.ENEMIES, false, true)]
    [InlineData(false, Piercing.ENEMIES, true, false)]
    [InlineData(false, Piercing.ALL, true, true)]
    public void ShotStopsAtTheFirstEnemyUnlessPiercingAndAtAnObstacleItCannotPierce(bool beam, Piercing piercing, bool obstacle, bool farHit)
    {
        MainPlayer player = TestScene.Game();
        Action fire;
        if (beam)
        {
            BeamHero hero = (BeamHero)ArmedHero(1, player);
            hero.primaryAttackPiercing = piercing;
            fire = () => hero.PrimaryAttack(Up, Vector3.forward);
        }
        else
        {
            Weapon pistol = HeldWeapon(0, player);
            pistol.piercing = piercing;
            fire = () => pistol.Attack(Up, Vector3.forward);
        }
        Enemy near = GunnerAt(2), far = GunnerAt(5);
        if (obstacle)
        {
            GameObject rock = new GameObject("Rock", typeof(Obstacle), typeof(BoxCollider));
            rock.layer = 10;
            rock.transform.position = new Vector3(4f, 0.5f, 3.5f);
        }

        fire();

        Assert.True(near.Health() <= 0);
        Assert.Equal(farHit, far.Health() <= 0);
    }

    [Fact]
    public void LightningArcsFromTheHitEnemyToANeighbourInRange()
    {
        MainPlayer player = TestScene.Game();
        LightningWeapon gun = (LightningWeapon)HeldWeapon(2, player);
        Enemy hit = GunnerAt(3), neighbour = GunnerAt(3, 5), away = GunnerAt(3, 8);

        gun.Attack(Up, Vector3.forward);
        LineRenderer bolt = UnityEngine.Object.FindObjectOfType<LightningEffect>().GetComponent<LineRenderer>();
        Assert.Equal(gun.tracerEndColor.a, bolt.endColor.a);
        Assert.True(neighbour.Health() > 0, "the arc waits its delay");
        Host.Run(0.5f);

        Assert.True(hit.Health() <= 0 && neighbour.Health() <= 0);
        Assert.Equal(1, away.Health());
        Assert.True(UnityEngine.Object.FindObjectOfType<LightningEffect>() == null, "the bolts are gone");
        Assert.Empty(Host.exceptions);
    }

    [Fact]
    public void WeaponFiresOncePerPeriodWhileTheTriggerIsDownAndReportsEmptyWhenItsAmmoIsSpent()
    {
        MainPlayer player = TestScene.Game();
        Weapon pistol = HeldWeapon(0, player);
        pistol.ammo = 2;
        PlayerWeaponModel model = player.GetComponentInChildren<PlayerWeaponModel>();

        pistol.TriggerUp();
        Assert.False(pistol.Attack(Up, Vector3.forward));
        Assert.Equal(2, pistol.ammo);
        pistol.TriggerDown();
        Assert.False(pistol.Attack(Up, Vector3.forward));
        Assert.Equal(model.muzzleTransform.position, UnityEngine.Object.FindObjectOfType<LineFader>().GetComponent<LineRenderer>().positions[0]);
        Assert.False(pistol.Attack(Up, Vector3.forward));
        Assert.Equal(1, pistol.ammo);
        Host.Run(pistol.period);
        Assert.True(pistol.Attack(Up, Vector3.forward), "the last round empties it");

        pistol.Discard();
        Host.Run(0.2f);
        Assert.True(model.transform.parent == null && model.transform.position.y > player.transform.position.y, "the model pops off");
        Host.Run(3f);
        Assert.True(model == null && UnityEngine.Object.FindObjectOfType<LineFader>() == null);
    }

    [Theory]
    [InlineData(0.8f, true)]
    [InlineData(-1f, false)]
    public void MeleeHeroDeflectsAProjectileInFrontOfIt(float z, bool deflected)
    {
        MainPlayer player = TestScene.Game();
        Hero luke = ArmedHero(0, player);
        EnemyProjectile shot = ((GameObject)UnityEngine.Object.Instantiate(PrefabFactory.Instance.EnemyBulletPrefab)).GetComponent<EnemyProjectile>();
        shot.Init(player.transform.position + new Vector3(0f, 0.5f, z), Vector3.back);

        luke.PrimaryAttack(Up, Vector3.forward);

        Assert.Equal(deflected ? 1f : -1f, shot.transform.forward.z, 3);
    }

    [Theory]
    [InlineData(true)]
    [InlineData(false)]
    public void AnEnabledMagnetPullsAPickupInItsRange(bool enabled)
    {
        TestScene.Game();
        Magnet magnet = new GameObject("Magnet", typeof(SphereCollider), typeof(Magnet)).GetComponent<Magnet>();
        magnet.GetComponent<SphereCollider>().radius = 3f;
        magnet.GetComponent<SphereCollider>().isTrigger = true;
        magnet.transform.position = new Vector3(4f, 0.5f, 2f);
        Host.Step();
        if (enabled)
            magnet.Enable();
        Pickup pickup = Pickup.CreatePistol();
        pickup.transform.position = new Vector3(6f, 0.5f, 2f);

        Host.Run(0.3f);

        Assert.Equal(enabled, pickup.transform.position.x < 5.5f);
    }
}
