/*
 * Checks the ship sequence and camera behaviour in a running game: takeoff and landing row
 * movement, sky colour and star particles, the rig following the player, the damage shake, and two
 * light components. Drive calls Program.Pilot every frame until a condition holds and fails after
 * 20 s of game time. Each phase of the long test therefore waits on a visible state, not a fixed
 * delay.
 */
using System;
using UnityEngine;
using Xunit;

public class ShipCameraTests
{
    /// <summary>
    /// A sum near zero means the colour is close to black.
    /// </summary>
    static float Sum(Color c) => c.r + c.g + c.b;

    static bool ExitShut()
    {
        // True while any of the 20 window slices says the player cannot progress, which is read as
        // the exit being shut.
        for (int i = 0; i < 20; i++)
        {
            if (!MapGenerator.Instance.SliceAtIndex(i).PlayerCanProgress()) return true;
        }
        return false;
    }

    // Steps the game with the example's autopilot playing until done, at most 20 s.
    static void Drive(Func<bool> done)
    {
        for (float end = Time.time + 20f; !done(); Host.Step())
        {
            // The time check runs before the pilot call, so a condition never reached fails the
            // test instead of looping forever.
            Assert.True(Time.time < end, "timed out");
            Program.Pilot(MainPlayer.Instance, Host.frameCount);
        }
    }

    [Fact]
    public void TakeoffDropsTheRowsBehindAndBlacksOutTheSkyThenLandingRaisesTheRowsAheadAndOpensTheExitAfterItsClip()
    {
        TestScene.Game(tutorialDone: true, seed: 1);
        MapGenerator map = MapGenerator.Instance;
        Slice behind = map.SliceAt(1), entrance = map.SliceAt(2);
        // Takeoff must drop row 1 more than a unit below this height while row 2, the entrance,
        // stays at it.
        float restY = behind.transform.position.y;
        CameraFollow rig = UnityEngine.Object.FindObjectOfType<CameraFollow>();
        // The rig's second child carries the sky camera, whose background colour is watched.
        Camera sky = rig.transform.GetChild(1).camera;

        Drive(() => behind.transform.position.y < restY - 1);
        Assert.Equal(restY, entrance.transform.position.y);
        Assert.True(MainPlayer.Instance.SliceIndex() >= 2);
        Drive(() => Sum(sky.backgroundColor) < 0.02f);
        Assert.True(rig.starParticles.particleSystem.isPlaying);

        Drive(() => MapGenerator.raiseOffset != Vector3.zero);
        // Landing starts when raiseOffset turns nonzero, and this time is the baseline for how
        // long the exit stays shut.
        float landed = Time.time;
        Host.Step();
        Slice ship = null, planet = null;
        // Walks the window from the oldest slice, noting Starship slices until the first other
        // slice, which is the planet.
        for (int i = 0; planet == null; i++)
        {
            if (map.SliceAtIndex(i) is Starship) ship = map.SliceAtIndex(i); else planet = map.SliceAtIndex(i);
        }
        Assert.True(planet.transform.position.z > planet.Index() + 10);   // rising in from 20 rows ahead
        // Ship rows stay at z equal to their index while the planet rows rise in.
        Assert.Equal(ship.Index(), ship.transform.position.z, 3);
        Assert.True(ExitShut());

        // The durations listed below add up to 6.4 s, inside the asserted 6.35 to 6.5 s window.
        Drive(() => !ExitShut());
        // fog 1 s + 0.2 s + 0.2 s, the doors 3 s, then the exit's 2 s clip
        Assert.InRange(Time.time - landed, 6.35f, 6.5f);
        // Once the exit opens the raise is done: the offset is zero, the planet sits at its index,
        // the stars stop and the sky matches the planet within 0.05.
        Assert.Equal(Vector3.zero, MapGenerator.raiseOffset);
        Assert.Equal(planet.Index(), planet.transform.position.z, 3);
        Assert.False(rig.starParticles.particleSystem.isPlaying);
        Assert.InRange(Sum(sky.backgroundColor) - Sum(planet.backgroundColor), -0.05f, 0.05f);
        Assert.Empty(Host.exceptions);
    }

    [Fact]
    public void TheCameraFollowsThePlayerButNeverGoesBackPastTheOldestRow()
    {
        MainPlayer player = TestScene.Game(tutorialDone: true, seed: 1);
        Transform rig = UnityEngine.Object.FindObjectOfType<CameraFollow>().transform;
        Assert.True(player.Hop(Direction.Forward));
        Host.Run(3f);
        Assert.InRange(rig.position.z, 2.6f, 3f);   // two rows ahead of the player on row 1

        // Forces the map on to row 12 while the player stays on row 1. The oldest index becomes
        // 12+10-19 = 3, and the rig must hold about 4.6 to 5 ahead of it.
        for (int row = 2; row <= 12; row++)
        {
            while (MapGenerator.Instance.UpdateProgress(row) != 0) { }
        }
        Host.Run(3f);
        int oldest = MapGenerator.Instance.SliceAtIndex(0).Index();
        Assert.Equal(3, oldest);
        Assert.InRange(rig.position.z, oldest + 4.6f, oldest + 5f);
        Assert.Empty(Host.exceptions);
    }

    [Fact]
    public void ADamageShakeEndsAndTheCameraReturns()
    {
        MainPlayer player = TestScene.Game(tutorialDone: true, seed: 1);
        // The camera is read in local space, so the shake is measured apart from the rig's follow
        // movement.
        Transform cam = UnityEngine.Object.FindObjectOfType<GameCamera>().transform;
        player.Damage(1, false);
        Host.Run(0.3f);
        Assert.True(cam.localPosition.magnitude > 0.05f);
        Host.Run(3f);
        Assert.True(cam.localPosition.magnitude < 1e-4f);

        player.Damage(1, false);   // the first shake has ended, so a second one starts
        Host.Run(0.3f);
        Assert.True(cam.localPosition.magnitude > 0.05f);
        Assert.Empty(Host.exceptions);
    }

    [Fact]
    public void ALightFaderReachesZeroAtItsTimeAndAnOscillatorSwingsWithinItsRange()
    {
        TestScene.Empty();
        Light faded = new GameObject("fader").AddComponent<Light>();
        faded.intensity = 2;
        // Intensity 2 with ttl 1 is expected to reach half at frame 30 and zero at frame 60, at
        // the end of the one-second ttl.
        faded.gameObject.AddComponent<LightFader>().ttl = 1;
        Light swung = new GameObject("oscillator").AddComponent<Light>();
        LightOscillator oscillator = swung.gameObject.AddComponent<LightOscillator>();
        oscillator.lowIntensity = 0.5f;
        oscillator.speed = 3;

        // The starting values lie outside any intensity, so the first sample replaces both. Over
        // 150 frames the light must reach lowIntensity 0.5 and just under 1.
        float low = 9, high = -9;
        for (int frame = 1; frame <= 150; frame++)
        {
            Host.Step();
            low = Mathf.Min(low, swung.intensity);
            high = Mathf.Max(high, swung.intensity);
            if (frame == 30) Assert.Equal(1f, faded.intensity, 3);
            if (frame == 60) Assert.Equal(0f, faded.intensity, 3);
        }
        Assert.InRange(faded.intensity, -0.04f, 0f);   // stops once at zero
        Assert.InRange(low, 0.5f, 0.51f);
        Assert.InRange(high, 0.99f, 1f);
        Assert.Empty(Host.exceptions);
    }
}
