using UnityEngine;
using Xunit;

public class HazardTests
{
    // A parked car as a scene places it: solid (health above a blast's damage), set off only by an explosion's trigger.
    static Car MakeCar(float x, float z)
    {
        GameObject g = new GameObject("Car");
        g.layer = 10;
        g.transform.position = new Vector3(x, 0, z);
        BoxCollider box = g.AddComponent<BoxCollider>();
        box.center = new Vector3(0, 0.5f, 0);
        box.size = new Vector3(1.8f, 1, 0.9f);
        Car car = g.AddComponent<Car>();
        car.health = 10;
        car.honkSounds = new AudioClip[0];
        car.explosionObject = PrefabFactory.Instance.ExplosionPrefab;
        car.tireGib = PrefabFactory.Instance.TireGibPrefab;
        return car;
    }

    static void Shoot(Vector3 at)
    {
        GameObject shot = new GameObject("Shot", typeof(Projectile));
        shot.transform.position = at;
        shot.AddComponent<SphereCollider>().isTrigger = true;
        shot.AddComponent<Rigidbody>().isKinematic = true;
        Host.Step();
    }

    [Fact]
    public void ExplosionSetsOffTheNearestCarWhichSetsOffItsNeighbourAndHurtsAnEnemy()
    {
        TestScene.Game();
        Slice row = MapGenerator.Instance.SliceAt(5);
        Enemy enemy = Gunner.Create(row, 0);
        Car nearest = MakeCar(1.5f, 5), neighbour = MakeCar(3.5f, 5), far = MakeCar(7.5f, 5);
        Host.Step();

        PrefabFactory.Instance.CreateExplosion().transform.position = new Vector3(0, row.SurfaceHeight(), 5);
        Host.Run(0.5f);

        Assert.True(enemy.Health() < 1);
        Assert.True(nearest == null);
        Assert.True(neighbour == null);
        Assert.False(far == null);
        Assert.Contains("explosion", Host.sounds);
        Assert.Empty(Host.exceptions);
    }

    [Fact]
    public void ObstacleStaysBelowItsHealthAndIsRemovedAtZero()
    {
        TestScene.Empty();
        new GameObject("PrefabFactory").AddComponent<PrefabFactory>();
        Slice ship = PrefabFactory.Instance.CreateSlice("starship").GetComponent<Slice>();
        ShakeObstacle pod = ((GameObject)Object.Instantiate(ship.specialPrefabs[3])).GetComponent<ShakeObstacle>();

        pod.Hit(pod.health - 1, ImpactStrength.Low);
        Host.Step();
        Assert.False(pod == null);
        Assert.Equal(new[] { "podShake" }, Host.sounds);

        pod.Hit(1, ImpactStrength.Low);
        Host.Step();
        Assert.True(pod == null);
        Assert.Single(Host.sounds);
    }

    [Fact]
    public void TurretIsHurtOnlyWhileRaised()
    {
        TestScene.Empty();
        new GameObject("PrefabFactory").AddComponent<PrefabFactory>();
        GameObject g = new GameObject("Turret");
        g.SetActive(false);
        g.AddComponent<AudioSource>();
        Animation animation = g.AddComponent<Animation>();
        foreach (string name in new[] { "up", "upDiagonal" })
            animation.AddClip(new AnimationClip { name = name, length = 1f }, name);
        Turret turret = g.AddComponent<Turret>();
        turret.straightAnimation = "up";
        turret.diagonalAnimation = "upDiagonal";
        turret.turretTop = new GameObject("Top", typeof(TurretTop));
        turret.turretTop.transform.parent = g.transform;
        turret.turretTop.AddComponent<BoxCollider>().isTrigger = true;
        turret.emitters = new[] { turret.turretTop.transform };
        turret.projectile = PrefabFactory.Instance.EnemyBulletPrefab;
        g.SetActive(true);
        Host.Step();

        // The first rise starts within 1 s and is hittable from half its clip (0.5 s) for 2 s; it is down again from 3.5 to 4.5 s.
        Shoot(Vector3.zero);
        Assert.Equal(4, turret.health);
        Host.Run(1.9f);
        Shoot(Vector3.zero);
        Assert.Equal(3, turret.health);
        Host.Run(2f);
        Shoot(Vector3.zero);
        Assert.Equal(3, turret.health);
        Assert.Empty(Host.exceptions);
    }

    [Fact]
    public void TeslaStrikeHurtsOnlyThePlayerOnItsCell()
    {
        MainPlayer player = TestScene.Game();
        player.health = 100;
        // Strikes fall on (4,0) where the player stands, or on (6,0) in its row, (4,2) in its lane, or (6,2).
        TeslaCoil.Create(1.5f, 0.5f, 1f, 1).transform.position = new Vector3(5, 0, 1);
        int onCell = 0, inRow = 0, inLane = 0;
        GroundShockEffect last = null;
        while ((onCell == 0 || inRow == 0 || inLane == 0) && Time.time < 60)
        {
            Host.Step();
            GroundShockEffect shock = Object.FindObjectOfType<GroundShockEffect>();
            if (shock != null && shock != last)
            {
                last = shock;
                Vector3 p = shock.transform.position;
                onCell += p.x == 4 && p.z == 0 ? 1 : 0;
                inRow += p.x != 4 && p.z == 0 ? 1 : 0;
                inLane += p.x == 4 && p.z != 0 ? 1 : 0;
            }
        }

        Assert.True(onCell > 0 && inRow > 0 && inLane > 0);
        Assert.Equal(100 - onCell, player.health);
    }

    [Fact]
    public void ShockerBeamColliderIsOnOnlyWhileTheBeamShowsAndHurtsThePlayerEachTimeItComesOn()
    {
        MainPlayer player = TestScene.Game();
        Slice ship = PrefabFactory.Instance.CreateSlice("starship").GetComponent<Slice>();
        // Pylons on lanes 2 and 4 of the player's row: the beam between them crosses lane 3.
        ShipShocker left = ((GameObject)Object.Instantiate(ship.specialPrefabs[5], new Vector3(2, 0, 0), Quaternion.identity)).GetComponent<ShipShocker>();
        ShipShocker right = ((GameObject)Object.Instantiate(ship.specialPrefabs[5], new Vector3(4, 0, 0), Quaternion.identity)).GetComponent<ShipShocker>();
        right.SetLeftSlave(left);
        Assert.True(player.Hop(Direction.Left));

        int framesOn = 0, framesOffAfterOn = 0, turnedOn = 0;
        for (int i = 0; i < 240; i++)
        {
            bool wasOn = right.lCollider.enabled;
            Host.Step();
            Assert.Equal(Object.FindObjectOfType<Beam>() != null, right.lCollider.enabled);
            if (right.lCollider.enabled) framesOn++; else if (framesOn > 0) framesOffAfterOn++;
            if (right.lCollider.enabled && !wasOn) turnedOn++;
            Assert.Equal(3 - turnedOn, player.health);
        }
        Assert.True(framesOn > 0 && framesOffAfterOn > 0);
        Assert.False(left.lCollider.enabled || left.bCollider.enabled || right.bCollider.enabled);
    }
}
