using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Starts in the menu, where a scripted controller picks Play; then hops the player forward along
/// open lanes, firing at enemies in reach, and prints the map as it is made.
/// Args: [frames] [--tutorial-done] [--seed N] [--hero N]
/// </summary>
public static class Program
{
    static readonly Dictionary<string, string> zoneOf = new Dictionary<string, string> {
        { "Water", "Forest" }, { "SpeederBikeLane", "Forest" }, { "TonTonLane", "Snow" }, { "SnowSpeederLane", "Snow" },
        { "MammothLane", "Desert" }, { "StarshipConveyor", "Starship" }, { "LavaPlatforms", "Lava" }, { "LavaFlyingPlatforms", "Lava" } };

    public static int Main(string[] args)
    {
        int frames = args.Length > 0 && int.TryParse(args[0], out int f) ? f : 6000;
        int seed = Option(args, "--seed", 1);
        Scenes.heroIndex = Option(args, "--hero", 0);
        Host.echoLog = false;
        Host.Reset(seed);
        GameData.hasDoneTutorial = Array.IndexOf(args, "--tutorial-done") >= 0 ? 1 : 0;
        Scenes.Register();
        Scenes.BuildMenu();

        int lastIndex = int.MinValue;
        string zone = null;
        string playerZone = null;
        int logged = 0;
        for (int frame = 0; frame < frames; frame++)
        {
            if (Host.loadedLevel != Scenes.Game)
            {
                Menu(frame);
            }
            else if (MainPlayer.Instance != null && MainPlayer.Instance.curSlice() != null)
            {
                Pilot(MainPlayer.Instance, frame);
            }
            Host.Step();
            Kills();
            Hints();
            Ship();

            for (; logged < Host.log.Count; logged++)
            {
                Console.WriteLine("  log: " + Host.log[logged]);
            }
            if (Host.loadedLevel == Scenes.Game && MainPlayer.Instance != null && MainPlayer.Instance.curSlice() != null)
            {
                for (int i = 0; i < 20; i++)
                {
                    Slice slice = MapGenerator.Instance.SliceAtIndex(i);
                    if (slice == null || slice.Index() <= lastIndex)
                    {
                        continue;
                    }
                    lastIndex = slice.Index();
                    string kind = slice.GetType().Name;
                    string sliceZone = ZoneOf(slice);
                    if (sliceZone != zone)
                    {
                        Console.WriteLine("zone: " + sliceZone);
                        zone = sliceZone;
                    }
                    Console.WriteLine($"slice {slice.Index(),4} {kind,-20} {Lanes(slice)}");
                }
                if (ZoneOf(MainPlayer.Instance.curSlice()) != playerZone)
                {
                    playerZone = ZoneOf(MainPlayer.Instance.curSlice());
                    Console.WriteLine($"player: enters {playerZone} at row {MainPlayer.Instance.SliceIndex()}");
                }
            }
        }

        MainPlayer player = MainPlayer.Instance;
        if (player != null)
        {
            Console.WriteLine($"player at row {player.SliceIndex()}, lane {player.GroundPosition().x:0.#}, health {player.health}, dead {player.IsDead()}");
            Console.WriteLine($"hero {Name(player.GetComponentInChildren<Hero>())}, weapon held {Name(player.HeldWeapon())}, kills recorded {GameServiceManager.Instance.kills}");
        }
        Console.WriteLine($"frames {frames}, time {Time.time:0.0}s, level loads {Host.levelLoads}, sounds {Host.sounds.Count}, errors {Host.errors.Count}");
        foreach (string error in new HashSet<string>(Host.errors))
        {
            Console.WriteLine("  error: " + error);
        }
        Console.WriteLine("exceptions logged: " + Host.exceptions.Count);
        return Host.exceptions.Count == 0 ? 0 : 1;
    }

    // The number after a named argument, or the default without one.
    static int Option(string[] args, string name, int otherwise)
    {
        int at = Array.IndexOf(args, name);
        return at >= 0 ? int.Parse(args[at + 1]) : otherwise;
    }

    static string ZoneOf(Slice slice)
    {
        string kind = slice.GetType().Name;
        return zoneOf.ContainsKey(kind) ? zoneOf[kind] : kind;
    }

    // Walkable lanes as '.', blocked as '#', death lanes as '~'.
    static string Lanes(Slice slice)
    {
        char[] lanes = new char[10];
        for (int x = 0; x < 10; x++)
        {
            lanes[x] = slice.DeathAt(x) ? '~' : slice.WalkableAt(x) ? '.' : '#';
        }
        return new string(lanes);
    }

    static bool dropping, raising, starsOn, exitShut;
    static Color sky, lastSky;

    // The ship's take-off and landing as the scene shows them: rows dropping behind and rising
    // ahead, the star particles, the ship's exit, and the background colour each time it settles.
    static void Ship()
    {
        if (Host.loadedLevel != Scenes.Game || MainPlayer.Instance == null || MainPlayer.Instance.curSlice() == null)
        {
            return;
        }
        int dropped = int.MinValue, raised = int.MaxValue;
        bool shut = false;
        for (int i = 0; i < 20; i++)
        {
            Slice s = MapGenerator.Instance.SliceAtIndex(i);
            dropped = s.transform.position.y < -1 ? Math.Max(dropped, s.Index()) : dropped;
            raised = s.transform.position.z > s.Index() + 0.5f ? Math.Min(raised, s.Index()) : raised;
            shut |= !s.PlayerCanProgress();
        }
        CameraFollow rig = UnityEngine.Object.FindObjectOfType<CameraFollow>();
        Flag(ref dropping, dropped > int.MinValue, $"rows up to {dropped} dropped", null);
        Flag(ref raising, raised < int.MaxValue, $"rows from {raised} raised", null);
        Flag(ref starsOn, rig.starParticles.particleSystem.isPlaying, "stars on", "stars off");
        Flag(ref exitShut, shut, "exit shut", "exit opened");
        Color c = rig.transform.GetChild(1).camera.backgroundColor;
        if (Difference(c, lastSky) < 0.001f && Difference(c, sky) > 0.05f)
        {
            Console.WriteLine($"ship: background settled at {c}");
            sky = c;
        }
        lastSky = c;
    }

    static float Difference(Color a, Color b)
    {
        return Mathf.Abs(a.r - b.r) + Mathf.Abs(a.g - b.g) + Mathf.Abs(a.b - b.b);
    }

    static void Flag(ref bool state, bool now, string on, string off)
    {
        if (state != now && (now ? on : off) != null)
        {
            Console.WriteLine("ship: " + (now ? on : off));
        }
        state = now;
    }

    static int menuStep;

    // The scripted controller: up to the hero list, scroll it, back down, right to credits, left to
    // play, and press Action1 there.
    static void Menu(int frame)
    {
        Vector2[] pushes = { Vector2.up, Vector2.right, -Vector2.up, Vector2.right, -Vector2.right };
        InControl.InputDevice device = InControl.InputManager.ActiveDevice;
        if (frame % 10 == 6 && menuStep <= pushes.Length)
        {
            foreach (MenuSelectionItem item in UnityEngine.Object.FindObjectOfType<MenuControllerSupport>().GetComponentsInChildren<MenuSelectionItem>())
            {
                if (item.highlighted)
                {
                    Console.WriteLine("menu: highlighted " + item.name);
                }
            }
        }
        if (frame % 10 != 5)
        {
            device.LeftStick.Set(Vector2.zero);
            device.Action1.Set(false);
            return;
        }
        if (menuStep < pushes.Length)
        {
            device.LeftStick.Set(pushes[menuStep]);
            Console.WriteLine("menu: stick " + pushes[menuStep]);
        }
        else
        {
            device.Action1.Set(true);
            Console.WriteLine("menu: Action1");
        }
        menuStep++;
    }

    static HashSet<string> hintsShown = new HashSet<string>();

    static System.Reflection.FieldInfo isFlashing = typeof(UIFlasher).GetField("isFlashing", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance);

    // Prints each tutorial hint the first time it shows: a hint object turned on, or a flasher flashing.
    static void Hints()
    {
        TutorialController tutorial = UnityEngine.Object.FindObjectOfType<TutorialController>();
        if (tutorial == null || MainPlayer.Instance == null || MainPlayer.Instance.curSlice() == null)
        {
            return;
        }
        foreach (Component hint in new Component[] { tutorial.hopGUI, tutorial.turnLeftGUI, tutorial.turnRightGUI, tutorial.shootLeftFlasher, tutorial.shootUpFlasher })
        {
            UIFlasher flasher = hint as UIFlasher;
            bool showing = flasher != null ? (bool)isFlashing.GetValue(flasher) : hint.gameObject.activeSelf;
            if (showing && hintsShown.Add(hint.name))
            {
                Console.WriteLine($"hint: {hint.name} shows, player at row {MainPlayer.Instance.SliceIndex()}, lane {MainPlayer.Instance.GroundPosition().x:0.#}");
            }
        }
    }

    // The autopilot's turn before a frame: it notes the shocker beams that are on, then every 20
    // frames, or at once when standing in a beam's way, fires at an enemy in reach or else hops on.
    public static void Pilot(MainPlayer player, int frame)
    {
        Beams(player);
        if ((frame % 20 == 0 || !Safe(player.curSlice(), player.GroundPosition().x)) && !Aim(player))
        {
            Autopilot(player);
        }
    }

    // Forward when the next row has footing in this lane (ground, or a floater over a death lane),
    // else sideways toward the nearest lane that has it.
    static void Autopilot(MainPlayer player)
    {
        if (player.IsDead())
        {
            return;
        }
        Slice next = MapGenerator.Instance.SliceAt(player.SliceIndex() + 1);
        if (next == null)
        {
            return;
        }
        float x = player.GroundPosition().x;
        int lane = (int)Mathf.Round(x);
        if (Footing(next, x) && Safe(next, x) && player.Hop(Direction.Forward))
        {
            return;
        }
        Slice here = player.curSlice();
        for (int d = 1; d < 10; d++)
        {
            foreach (int side in new[] { -1, 1 })
            {
                int target = lane + d * side;
                if (target >= 0 && target < 10 && Footing(next, target) && Safe(next, target)
                    && here.FloaterAt(x) == null && here.WalkableAt(lane + side) && !here.DeathAt(lane + side) && Safe(here, lane + side)
                    && player.Hop(side < 0 ? Direction.Left : Direction.Right))
                {
                    return;
                }
            }
        }
    }

    static Enemy target;
    static string targetName;

    static string Name(Component c)
    {
        return c == null ? "none" : c.name.Replace("(Clone)", "");
    }

    // Prints the death of the enemy the player last fired at.
    static void Kills()
    {
        if (targetName != null && (target == null || target.Health() <= 0))
        {
            Console.WriteLine("player: killed " + targetName);
            targetName = null;
        }
    }

    // Presses the trigger toward an enemy in reach ahead in the player's lane or beside it in its row,
    // and releases it otherwise. Returns whether it fired: the player holds its ground while it does.
    static bool Aim(MainPlayer player)
    {
        if (player.IsDead())
        {
            return false;
        }
        Weapon weapon = player.HeldWeapon();
        Hero hero = player.GetComponentInChildren<Hero>();
        float range = weapon != null ? weapon.range : hero.primaryAttackRange;
        foreach (Collider c in Physics.OverlapSphere(player.GroundPosition(), range + 0.5f, 1 << 9))
        {
            Enemy enemy = c.GetComponentInParent<Enemy>();
            if (enemy == null)
            {
                continue;
            }
            Vector3 d = enemy.transform.position - player.GroundPosition();
            bool ahead = Mathf.Abs(d.x) < 0.5f && d.z > 0.5f && d.z <= range;
            bool beside = Mathf.Abs(d.z) < 0.5f && Mathf.Abs(d.x) > 0.5f && Mathf.Abs(d.x) <= range;
            if (enemy.Health() > 0 && (ahead || beside))
            {
                Direction direction = ahead ? Direction.Forward : d.x < 0 ? Direction.Left : Direction.Right;
                if (target != enemy)
                {
                    target = enemy;
                    targetName = $"{Name(enemy)} at row {enemy.transform.position.z:0}, lane {enemy.transform.position.x:0} with {(weapon != null ? Name(weapon) : Name(hero))}";
                    Console.WriteLine($"player: fires {direction} at {targetName}");
                }
                player.TriggerDown(direction);
                return true;
            }
        }
        player.TriggerUp();
        return false;
    }

    static Dictionary<Collider, float> beamOnAt = new Dictionary<Collider, float>();

    // Notes the last time each ship shocker beam near the player was seen on (only enabled colliders
    // are found).
    static void Beams(MainPlayer player)
    {
        foreach (Collider c in Physics.OverlapSphere(player.GroundPosition(), 30f, 1 << 26))
        {
            if (c.GetComponentInParent<ShipShocker>() != null)
            {
                beamOnAt[c] = Time.time;
            }
        }
    }

    // A cell is unsafe while a shocker beam that reaches it is on, and from a second after it went
    // off until it next fires: a beam stays off for its cool down.
    static bool Safe(Slice slice, float x)
    {
        Bounds cell = new Bounds(new Vector3(x, slice.SurfaceHeight() + 0.5f, slice.Index()), new Vector3(0.8f, 1f, 0.8f));
        foreach (KeyValuePair<Collider, float> beam in beamOnAt)
        {
            if (beam.Key != null && beam.Key.bounds.Intersects(cell) && (beam.Key.enabled || Time.time - beam.Value > 1f))
            {
                return false;
            }
        }
        return true;
    }

    static bool Footing(Slice slice, float x)
    {
        int lane = (int)Mathf.Round(x);
        return slice.FloaterAt(x, 0.3f) != null || (slice.WalkableAt(lane) && !slice.DeathAt(lane));
    }
}
