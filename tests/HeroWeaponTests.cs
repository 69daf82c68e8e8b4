using UnityEngine;
using Xunit;

public class HeroWeaponTests
{
    const int Luke = 0, Solo = 1, C3P0 = 2, Soldier = 8;

    /// <summary>The player starts at (4, 0, 0) on an open space port; a gunner on lane 4 of row z.</summary>
    static Enemy GunnerAt(int z, int x = 4) { return Gunner.Create(MapGenerator.Instance.SliceAt(z), x); }

    /// <summary>The game scene's player carrying a hero, trigger up, its attack timer full.</summary>
    static MainPlayer Player(int hero, System.Action beforeStart = null)
    {
        MainPlayer player = TestScene.Game(hero: hero, beforeStart: beforeStart);
        Host.Run(0.6f);
        return player;
    }

    /// <summary>One shot forward: the player pulls the trigger for a frame.</summary>
    static void FireOnce(MainPlayer player)
    {
        player.TriggerDown(Direction.Forward);
        Host.Step();
        player.TriggerUp();
    }

    // One hero per attack path: melee with a laser (Luke), melee with no effect (C3P0), beam (Solo).
    [Theory]
    [InlineData(Luke)]
    [InlineData(C3P0)]
    [InlineData(Solo)]
    public void ThePlayersHeroKillsTheGunnerAheadAndRecordsTheKill(int hero)
    {
        MainPlayer player = Player(hero);
        Enemy enemy = GunnerAt(1);
        int kills = GameServiceManager.Instance.kills;

        FireOnce(player);
        Host.Run(1f);

        Assert.True(enemy == null, "the enemy is removed");
        Assert.Equal(kills + 1, GameServiceManager.Instance.kills);
        Assert.True(Object.FindObjectOfType<Beam>() == null, "the beam is gone");
        Assert.Empty(Host.exceptions);
    }

    [Fact]
    public void TheSoldierHoldsItsStartPistolAndThePlayerKillsTheGunnerAheadWithIt()
    {
        MainPlayer player = Player(Soldier);
        Weapon pistol = player.HeldWeapon();
        Enemy enemy = GunnerAt(3);

        FireOnce(player);
        Host.Run(1f);

        Assert.Equal("Pistol", pistol.name);
        Assert.True(enemy == null, "the enemy is removed");
        Assert.Equal(11, pistol.ammo);
        Assert.Contains("fleshImpact", Host.sounds);
        Assert.DoesNotContain(Host.sounds, s => s.StartsWith("soldierAttack"));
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
        MainPlayer player = Player(beam ? Solo : Soldier);
        if (beam)
            ((BeamHero)player.GetComponentInChildren<Hero>()).primaryAttackPiercing = piercing;
        else
            player.HeldWeapon().piercing = piercing;
        Enemy near = GunnerAt(2), far = GunnerAt(5);
        if (obstacle)
        {
            GameObject rock = new GameObject("Rock", typeof(Obstacle), typeof(BoxCollider));
            rock.layer = 10;
            rock.transform.position = new Vector3(4f, 0.5f, 3.5f);
        }

        FireOnce(player);

        Assert.True(near.Health() <= 0);
        Assert.Equal(farHit, far.Health() <= 0);
    }

    [Fact]
    public void LightningArcsFromTheHitEnemyToANeighbourInRange()
    {
        // The Soldier starts with the lightning gun instead of its pistol.
        MainPlayer player = Player(Soldier, () => ((GameObject)Resources.Load("Prefabs/Heroes/Soldier")).GetComponent<Hero>().startPickups =
            new Object[] { PrefabFactory.Instance.CreatePickup(2) });
        LightningWeapon gun = (LightningWeapon)player.HeldWeapon();
        Enemy hit = GunnerAt(3), neighbour = GunnerAt(3, 5), away = GunnerAt(3, 8), behind = GunnerAt(4);
        behind.health = 3;

        FireOnce(player);
        LineRenderer bolt = Object.FindObjectOfType<LightningEffect>().GetComponent<LineRenderer>();
        Assert.Equal(gun.tracerEndColor.a, bolt.endColor.a);
        Assert.True(neighbour.Health() > 0, "the arc waits its delay");
        Host.Run(0.5f);

        Assert.True(hit.Health() <= 0 && neighbour.Health() <= 0);
        Assert.Equal(1, away.Health());
        Assert.Equal(2, behind.Health());
        Assert.True(Object.FindObjectOfType<LightningEffect>() == null, "the bolts are gone");
        Assert.Empty(Host.exceptions);
    }

    [Fact]
    public void HeldWeaponFiresOncePerPeriodWhileTheTriggerIsDownAndWhenEmptyIsDiscardedForTheHero()
    {
        MainPlayer player = Player(Soldier);
        Weapon pistol = player.HeldWeapon();
        pistol.ammo = 2;
        PlayerWeaponModel model = player.GetComponentInChildren<PlayerWeaponModel>();

        Host.Step();
        Assert.Equal(2, pistol.ammo);
        player.TriggerDown(Direction.Forward);
        Host.Step();
        Assert.Equal(model.muzzleTransform.position, Object.FindObjectOfType<LineFader>().GetComponent<LineRenderer>().positions[0]);
        Host.Step();
        Assert.Equal(1, pistol.ammo);
        Host.Run(pistol.period);

        Assert.Equal(0, pistol.ammo);
        Assert.True(player.HeldWeapon() == null, "the empty pistol is discarded");
        Assert.True(player.GetComponentInChildren<Hero>().IsAttacking(), "the trigger passes to the hero");
        Host.Run(0.2f);
        Assert.True(model.transform.parent == null && model.transform.position.y > player.transform.position.y, "the model pops off");
        Host.Run(3f);
        Assert.True(model == null && Object.FindObjectOfType<LineFader>() == null);
    }

    [Theory]
    [InlineData(0.8f, true)]
    [InlineData(-1f, false)]
    public void MeleeHeroDeflectsAProjectileInFrontOfIt(float z, bool deflected)
    {
        MainPlayer player = Player(Luke);
        EnemyProjectile shot = ((GameObject)Object.Instantiate(PrefabFactory.Instance.EnemyBulletPrefab)).GetComponent<EnemyProjectile>();
        shot.Init(player.transform.position + new Vector3(0f, 0.5f, z), Vector3.back);

        FireOnce(player);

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
