/*
 * Checks how MapGenerator's twenty-slice window rolls forward: slice indices, zone order, lane
 * connectivity, zone boundary prefabs, desert pit continuation and planet choice. The window
 * advances when UpdateProgress is called for a row until it returns zero. After each nonzero
 * return the newest slice is read at window position 19, and then a frame is stepped. Most rule
 * tests share one cached 500-row roll from Rolled, so that long run is built only once.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

public class MapTests
{
    static readonly string[] planets = { "Snow", "Forest", "Desert", "Lava" };
    /// <summary>
    /// Null until Rolled first runs, then kept as a static and shared by every test in this class.
    /// </summary>
    static List<(string kind, string name, bool[] open)> rolled;

    // One long run past the tutorial, shared by the rule tests: rolls the window as MainPlayer does,
    // one row further each frame, and returns the front slice of the start window, then each slice
    // made, as (class, prefab name, open lanes).
    static List<(string kind, string name, bool[] open)> Rolled()
    {
        if (rolled != null)
        {
            return rolled;
        }
        TestScene.Game(tutorialDone: true, seed: 4);
        MapGenerator map = MapGenerator.Instance;
        var made = new List<(string, string, bool[])>();
        void Add(Slice s) => made.Add((s.GetType().Name, s.name, s.Traversability()));
        // Records the start window's front slice before any roll, so the first compared pair spans
        // the start window and the first added slice.
        Add(map.SliceAtIndex(19));
        for (int row = 1; row <= 500; row++)
        {
            // Repeats for the same row until zero, so every slice that one row of progress adds is
            // recorded.
            while (map.UpdateProgress(row) != 0)
            {
                Add(map.SliceAtIndex(19));
            }
            Host.Step();
        }
        Assert.Empty(Host.exceptions);
        return rolled = made;
    }

    [Fact]
    public void ARunStartsTheMapAndTheWindowRollsThroughTutorialSpacePortStarshipAndAPlanet()
    {
        TestScene.Game(tutorialDone: false, seed: 2);
        MapGenerator map = MapGenerator.Instance;
        Slice oldest = map.SliceAtIndex(0);
        var kinds = Enumerable.Range(0, 20).Select(i => map.SliceAtIndex(i).GetType().Name).ToList();

        for (int row = 1; row <= 40; row++)
        {
            while (map.UpdateProgress(row) != 0)
            {
                kinds.Add(map.SliceAtIndex(19).GetType().Name);
            }
            Host.Step();
            for (int i = 0; i < 20; i++)
            {
                // The first window index is max(11, row+10)-19. Row 1 gives 11-19 = -8, so
                // positions 0..19 hold indices -8..11. Row 40 gives 50-19 = 31, so they hold
                // 31..50.
                Assert.Equal(System.Math.Max(11, row + 10) - 19 + i, map.SliceAtIndex(i).Index());
            }
        }

        Assert.True(oldest == null, "slices rolled out of the window are cleaned up");
        // The counts cover the 20 starting slices plus every slice added over the 40 rows.
        Assert.Equal(16, kinds.Count(k => k == "Tutorial"));
        Assert.Equal(3, kinds.Count(k => k == "SpacePort"));
        List<string> zones = kinds.Distinct().ToList();
        // Distinct keeps first-appearance order, so this fixes the zone sequence, and the fourth
        // new kind must be a planet.
        Assert.Equal(new[] { "Tutorial", "SpacePort", "Starship" }, zones.Take(3));
        Assert.Contains(zones[3], planets);
        Assert.Empty(Host.exceptions);
    }

    [Fact]
    public void EachNewRowKeepsAnOpenLaneJoinedToThePreviousRow()
    {
        var made = Rolled();

        for (int i = 1; i < made.Count; i++)
        {
            // Lanes are the ten Traversability entries, and consecutive slices must share an index
            // that is open in both.
            Assert.True(Enumerable.Range(0, 10).Any(x => made[i - 1].open[x] && made[i].open[x]), $"row {i} of the roll: {made[i].name}");
        }
    }

    [Fact]
    public void AZoneEndsWithItsLastSliceAndThePlanetStartsWithItsFirst()
    {
        var made = Rolled();
        // These are the indices where the roll enters or leaves a Starship slice. For example,
        // leaving Desert must show a name starting with desertLast, followed by one ending in
        // starshipEntrance(Clone).
        List<int> changes = Enumerable.Range(1, made.Count - 1).Where(i => (made[i - 1].kind == "Starship") != (made[i].kind == "Starship")).ToList();

        Assert.True(changes.Count >= 10);
        foreach (int i in changes)
        {
            Assert.StartsWith(made[i].kind == "Starship" ? made[i - 1].kind.ToLower() + "Last" : "starshipExit", made[i - 1].name);
            Assert.EndsWith(made[i].kind == "Starship" ? "starshipEntrance(Clone)" : "First(Clone)", made[i].name);
        }
    }

    [Fact]
    public void APitStartAskedForWhileAPitRunsContinuesItsColumns()
    {
        TestScene.Game();
        // Only lanes 0 and 1 are open. The second call comes while the first pit runs, so its
        // deadly columns must copy the first's and ignore allOpen.
        bool[] leftOpen = Enumerable.Range(0, 10).Select(x => x < 2).ToArray();
        bool[] allOpen = Enumerable.Repeat(true, 10).ToArray();

        Slice first = Desert.CreateSarlacc(1000, leftOpen, true);
        Slice next = Desert.CreateSarlacc(1001, allOpen, true);

        // The first pit makes four of the ten columns deadly.
        Assert.Equal(4, Enumerable.Range(0, 10).Count(first.DeathAt));
        Assert.All(Enumerable.Range(0, 10), x => Assert.Equal(first.DeathAt(x), next.DeathAt(x)));
        Assert.Empty(Host.exceptions);
    }

    [Fact]
    public void TheStarshipNeverLandsOnThePlanetItLastLandedOn()
    {
        // A landing is the first slice of a planet zone, found by its First(Clone) name suffix.
        List<string> landings = Rolled().Where(s => s.name.EndsWith("First(Clone)")).Select(s => s.kind).ToList();

        Assert.True(landings.Count >= 6);
        Assert.All(landings, planet => Assert.Contains(planet, planets));
        for (int i = 1; i < landings.Count; i++)
        {
            Assert.NotEqual(landings[i - 1], landings[i]);
        }
    }
}
