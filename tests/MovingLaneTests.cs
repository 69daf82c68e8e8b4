/*
 * Checks the moving rows: water and lava liquids with floaters, herders that walk off the field,
 * the snow speeder lane and the starship conveyor. Rows are built through each slice class's
 * Create method, with one open lane on the left. PlaceInMap swaps a built row into MapGenerator's
 * private slices array by reflection, so a forward hop lands on it. Steps and Host.Run advance
 * frames while positions are compared before and after.
 */
using System;
using System.Reflection;
using UnityEngine;
using Xunit;

public class MovingLaneTests
{
    // Only lane 0 open before the row, so a stream or lava row flows right (toward +x).
    static bool[] LeftLane() => new[] { true, false, false, false, false, false, false, false, false, false };

    // Puts the row into the map's window in place of the slice with its index, as the map would.
    static void PlaceInMap(Slice row)
    {
        // Reads the private slices field, finds the slot whose slice shares the new row's index,
        // destroys that slice and stores the row there. FindIndex gives -1 when nothing matches,
        // so the row's index must lie inside the current window.
        Slice[] slices = (Slice[])typeof(MapGenerator).GetField("slices", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(MapGenerator.Instance);
        int i = Array.FindIndex(slices, s => s.Index() == row.Index());
        UnityEngine.Object.Destroy(slices[i].gameObject);
        slices[i] = row;
    }

    static float Steps(Func<bool> until)
    {
        float t = 0;
        // Steps one frame at a time until the condition holds or 30 s of frame time pass, and
        // returns the elapsed time. Timing out is not a failure, so callers check the condition
        // themselves.
        for (; !until() && t < 30; t += Host.frameTime) Host.Step();
        return t;
    }

    [Fact]
    public void OnAWaterRowTheLogsDriftAndAPlayerOnALogMovesWithIt()
    {
        MainPlayer player = TestScene.Game(true, 5);
        // Index 1 is the row straight ahead of the start, so one forward hop lands the player on
        // it.
        Liquid water = (Liquid)Water.Create(1, true, LeftLane());
        PlaceInMap(water);
        Host.Step();
        // Waits until a floater is over lane 4, then hops onto that floater.
        Steps(() => water.FloaterAt(4) != null);
        Floater log = water.FloaterAt(4);

        Assert.True(player.Hop(Direction.Forward));
        Host.Run(0.5f);
        float playerX = player.GroundPosition().x, logX = log.transform.position.x;
        Host.Run(1f);

        // Over one second the log drifts 0.9 to 2.1 units toward +x, and the rider's x changes by
        // the same amount to three decimals.
        Assert.InRange(log.transform.position.x - logX, 0.9f, 2.1f);
        Assert.Equal(log.transform.position.x - logX, player.GroundPosition().x - playerX, 3);
        Assert.False(player.IsDead());
        Assert.Same(water, player.curSlice());
        Assert.Empty(Host.exceptions);
    }

    [Fact]
    public void FloatersAndHerdersThatLeaveTheFieldAreDestroyedAndTheRowForgetsThem()
    {
        TestScene.Game(true, 2);
        Liquid water = (Liquid)Water.Create(30, true, LeftLane());
        Herder right = PrefabFactory.Instance.CreateTonTon().GetComponent<Herder>();
        // At 2 units per second, right goes from x 13 to 14.8 by 0.9 s and still exists. By 1.1 s
        // it would be at 15.2 and left at -5.2, and both must be gone.
        right.Init(new Vector3(13, 0, 31), Vector3.right, 2);
        Herder left = PrefabFactory.Instance.CreateLavaRobot().GetComponent<Herder>();
        left.Init(new Vector3(-3, 0, 32), Vector3.left, 2);
        Host.Run(0.9f);
        Assert.True(right != null && left != null);
        Assert.InRange(right.transform.position.x, 14.5f, 15f);
        Host.Run(0.2f);
        Assert.True(right == null && left == null);

        Floater leading = null;
        // Scans leftward from x 15 in half-unit steps for the floater nearest the right edge.
        for (float x = 15; leading == null; x -= 0.5f) leading = water.FloaterAt(x);

        float lastX = 0;
        // Keeps the last x seen while the floater lives. It must pass 14.9 before being destroyed,
        // and the row must stop reporting it.
        Steps(() => { if (leading != null) lastX = leading.transform.position.x; return leading == null; });
        Assert.True(leading == null);
        Assert.True(lastX > 14.9f);
        Assert.Null((object)water.FloaterAt(lastX));
        Assert.Empty(Host.exceptions);
    }

    [Fact]
    public void ALiquidRowsLanesAreAllDeathLanesAndAPlayerLandingOffAFloaterDies()
    {
        MainPlayer player = TestScene.Game(true, 3);
        // The lava row is only checked for death lanes; the water row is placed in the map so the
        // player can hop onto it.
        Slice lava = LavaFlyingPlatforms.Create(30, true, LeftLane());
        Liquid water = (Liquid)Water.Create(1, true, LeftLane());
        PlaceInMap(water);
        Host.Step();
        // Every one of the ten lanes on a liquid row is deadly, so only a floater keeps a player
        // alive.
        for (int x = 0; x < 10; x++)
            Assert.True(water.DeathAt(x) && lava.DeathAt(x));

        // Waits until neither FloaterAt(4) nor FloaterAt(4, 0.3f) finds a floater, so the hop
        // lands in open liquid.
        Steps(() => water.FloaterAt(4) == null && water.FloaterAt(4, 0.3f) == null);
        Assert.True(player.Hop(Direction.Forward));
        Host.Run(0.5f);

        Assert.True(player.IsDead());
        Assert.Empty(Host.exceptions);
    }

    [Fact]
    public void AFlyingPlatformRowWhoseOpenLanesAreAllOnTheRightMovesLeft()
    {
        TestScene.Game(true, 2);
        bool[] rightHalf = { false, false, false, false, false, true, true, true, true, true };

        // Lanes 5 to 9 are open, and each of four such rows must report a Direction of false.
        for (int i = 0; i < 4; i++)
            Assert.False(((Liquid)LavaFlyingPlatforms.Create(30 + i, true, rightHalf)).Direction());
    }

    [Fact]
    public void ASpeederLanesSpeederCrossesTheRowAndIsParkedAgain()
    {
        TestScene.Game(true, 4);
        // Only the left lane is open. The parked speeder's collider is off.
        SnowSpeederLane.Create(30, LeftLane());
        Host.Step();
        SnowSpeeder speeder = UnityEngine.Object.FindObjectOfType<SnowSpeeder>();
        Collider body = speeder.speeder.collider;
        Assert.False(body.enabled);

        // Waits for the collider to switch on and records x, then waits for it to switch off. A
        // crossing from -5 must end past 15, and one from 15 must end below -6.
        Steps(() => body.enabled);
        float from = speeder.transform.position.x;
        Steps(() => !body.enabled);

        float to = speeder.transform.position.x;
        Assert.True(from == -5 ? to > 15 : from == 15 && to < -6);
        Assert.False(body.enabled);
        // The speeder ends at z 30.5, half a row past the lane's index 30.
        Assert.Equal(30.5f, speeder.transform.position.z);
        Assert.Empty(Host.exceptions);
    }

    [Fact]
    public void AStarshipConveyorCarriesItsRiderAtItsSpeed()
    {
        MainPlayer player = TestScene.Game(true, 6);
        // The conveyor replaces row 1, so the first hop puts the player on the tread.
        StarshipConveyor conveyor = (StarshipConveyor)StarshipConveyor.Create(1, LeftLane());
        PlaceInMap(conveyor);
        Host.Step();

        Assert.True(player.Hop(Direction.Forward));
        Host.Run(0.5f);
        float x = player.GroundPosition().x;
        Host.Run(1f);

        // The tread speed has magnitude 1 to 1.5, and in one second the rider's x moves by exactly
        // that speed, to two decimals.
        Assert.InRange(Mathf.Abs(conveyor.gibPusher.speed), 1f, 1.5f);
        Assert.Equal(x + conveyor.gibPusher.speed, player.GroundPosition().x, 2);
        // An obstacle snaps by the tread's fraction: offset x 3.3 gives x + 0.7.
        typeof(StarshipConveyor).GetField("positionOffset", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(conveyor, 0.3f);
        Assert.Equal(3.7f, conveyor.OffsetTarget(new Vector3(3, 0, 1)).x, 3);
        Assert.Empty(Host.exceptions);
    }
}
