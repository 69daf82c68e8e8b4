/*
 * Builds every map prefab in code when the scene starts, keeps the templates in private fields and
 * a name-keyed dictionary, and hands out copies through the Create methods. Awake publishes the
 * static Instance, then runs the character builder and then BuildMapPrefabs, with
 * Host.BuildingPrefabs raised for the whole build. BuildMapPrefabs works zone by zone: it builds a
 * Kit of pools, special pieces, fences, a step sound and a background colour, then calls MakeSlice
 * once per slice name to attach the Slice subclass, its ground and the kit's contents. Small
 * helpers (Node, Shape, Collide, Obst, Deco, Edge, Floater, Ship) assemble each template from
 * empty objects, boxes, colliders and named materials.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>Scene singleton that builds every prefab in code at Awake and hands out live copies; this half holds the map: slices, lane things and hazards.</summary>
public partial class PrefabFactory : MonoBehaviour
{
    /// <summary>
    /// Assigned in Awake and read by callers such as Pickup, GlowEffect and GroundShockEffect, so
    /// it stays null until this component has woken.
    /// </summary>
    public static PrefabFactory Instance;

    // Ground is a 1-unit slab under lanes x = 0..9; the slice root is its centre, so the surface is at y = 0.
    private const float slab = 1f;
    /// <summary>
    /// A lane is one unit wide, so a 0.9 box leaves a 0.1 gap and boxes on neighbouring lanes do
    /// not touch.
    /// </summary>
    private static readonly Vector3 cell = new Vector3(0.9f, 1f, 0.9f);

    /// <summary>
    /// Filled by MakeSlice under the name it is given, and read by CreateSlice.
    /// </summary>
    private Dictionary<string, GameObject> slicePrefabs;
    private GameObject[] logPrefabs;
    /// <summary>
    /// These single templates are set during BuildMapPrefabs, so the Create methods below depend on
    /// Awake having run.
    /// </summary>
    private GameObject starshipTriggerPrefab, flyingLavaPlatformPrefab, tonTonPrefab, mammothPrefab, speederBikePrefab, lavaRobotPrefab, teslaCoilPrefab;

    /// <summary>What the slices of one zone share.</summary>
    private class Kit
    {
        /// <summary>
        /// Pools from Pool give every entry weight 1.
        /// </summary>
        public ProbabilisticPrefab[] inner, outer;
        public Object[] special, fences;
        public AudioClip[] steps;
        public Color background;
    }

    void Awake()
    {
        Instance = this;
        // The finally block lowers the flag even when a builder throws, so it is only up while
        // building.
        Host.BuildingPrefabs = true;
        try
        {
            BuildCharacterPrefabs();
            BuildMapPrefabs();
        }
        finally
        {
            Host.BuildingPrefabs = false;
        }
    }

    /// <summary>
    /// An unknown name throws ArgumentException rather than returning null.
    /// </summary>
    public GameObject CreateSlice(string name)
    {
        GameObject prefab;
        if (!slicePrefabs.TryGetValue(name, out prefab))
            throw new System.ArgumentException("No slice prefab named " + name);
        return (GameObject)Instantiate(prefab);
    }

    public GameObject CreateStarshipTrigger() { return (GameObject)Instantiate(starshipTriggerPrefab); }
    /// <summary>
    /// The index is clamped to 0..2, so 5 gives log3 and -1 gives log1; the three templates are 1,
    /// 2 and 3 lanes long, in that order.
    /// </summary>
    public GameObject CreateLog(int i) { return (GameObject)Instantiate(logPrefabs[Mathf.Max(0, Mathf.Min(i, 2))]); }
    public GameObject CreateFlyingLavaPlatform() { return (GameObject)Instantiate(flyingLavaPlatformPrefab); }
    public GameObject CreateTonTon() { return (GameObject)Instantiate(tonTonPrefab); }
    public GameObject CreateMammoth() { return (GameObject)Instantiate(mammothPrefab); }
    public GameObject CreateSpeederBike() { return (GameObject)Instantiate(speederBikePrefab); }
    public GameObject CreateLavaRobot() { return (GameObject)Instantiate(lavaRobotPrefab); }
    public GameObject CreateTeslaCoil() { return (GameObject)Instantiate(teslaCoilPrefab); }

    private void BuildMapPrefabs()
    {
        slicePrefabs = new Dictionary<string, GameObject>();
        Object[] none = new Object[0];
        // One fence template is shared by the tutorial, lava and starship kits.
        Object fence = Fence("fence");

        // Tutorial: full rows, and narrow rows whose ground covers only the course lanes.
        Kit tutorial = NewKit("tutorial", new Color(0.45f, 0.6f, 0.75f, 1f), Pool(Obst<Obstacle>("crate", cell).gameObject), Pool(Deco("hedge", 1, 1f)),
            new Object[] { Deco("signpost", 1, 1.5f) },
            new Object[] { fence, Fence("fenceEndLeft"), Fence("fenceEndRight"), Fence("fenceExitLeft"), Fence("fenceExitRight") });
        // The triggers are built in this order, and the same array instance is given to every
        // tutorial slice.
        TutorialTriggerType[] hints = { TutorialTriggerType.Hop, TutorialTriggerType.TurnRight, TutorialTriggerType.ShootUp, TutorialTriggerType.TurnLeft, TutorialTriggerType.ShootLeft, TutorialTriggerType.Clear };
        Object[] triggers = new Object[hints.Length];
        for (int i = 0; i < hints.Length; i++)
        {
            // Each trigger is a cell-sized trigger box raised half a unit, tagged with its hint
            // type.
            GameObject trigger = Node("tutorialTrigger" + hints[i], null, Vector3.zero);
            Collide(trigger, new Vector3(0, 0.5f, 0), cell, true);
            trigger.AddComponent<TutorialTrigger>().triggerType = hints[i];
            triggers[i] = trigger;
        }
        string[] tutorialNames = { "tutorial", "tutorial4", "tutorial6", "tutorial8", "tutorial6to8", "tutorial8to4", "tutorialFirst", "tutorialPre" };
        // Each name pairs with one lane range: "tutorial4" covers lane 3 only (centre 3, width 1),
        // and "tutorial6to8" covers lanes 5..7 (centre 6, width 3).
        int[] fromLane = { 0, 3, 5, 7, 5, 3, 4, 1 }, toLane = { 9, 3, 5, 7, 7, 7, 5, 5 };
        for (int i = 0; i < tutorialNames.Length; i++)
            MakeSlice<Tutorial>(tutorialNames[i], tutorial, 1, fromLane[i], toLane[i]).triggers = triggers;
        // No script places the hop trigger: the first row holds it, on lane 5 where the player is shifted.
        GameObject hopTrigger = Node("tutorialTriggerHop", slicePrefabs["tutorialFirst"].transform, new Vector3(5, slab * 0.5f, 0));
        Collide(hopTrigger, new Vector3(0, 0.5f, 0), cell, true);
        // triggerType is not set here, so this trigger keeps the enum's default value.
        hopTrigger.AddComponent<TutorialTrigger>();

        // Space port: two marker lights on the walled-off edge lanes.
        Kit port = NewKit("spacePort", new Color(0.35f, 0.4f, 0.5f, 1f), Pool(), Pool(), none, none);
        foreach (string name in new[] { "spacePort", "spacePortStart", "spacePortPenultimate", "spacePortUltimate" })
        {
            Transform root = MakeSlice<SpacePort>(name, port).transform;
            // Steps of 9 give x = 0 and x = 9, one marker on each edge lane.
            for (int x = 0; x < 10; x += 9)
            {
                GameObject marker = Node("marker", root, new Vector3(x, slab * 0.5f, 0));
                marker.AddComponent<SpacePortMarker>().bulbOn = Shape("bulbOn", marker.transform, new Vector3(0, 1f, 0), new Vector3(0.3f, 0.3f, 0.3f), "markerBulb");
            }
        }

        // Desert: rocks, bones lying on open lanes, a four-lane sarlacc pit, mammoth lanes.
        Kit desert = NewKit("desert", new Color(0.9f, 0.75f, 0.5f, 1f), Pool(Obst<Obstacle>("desertRock", cell).gameObject, Obst<Obstacle>("cactus", cell).gameObject),
            Pool(Deco("dune", 1, 1f)), new Object[] { Deco("bones", 1, 0.1f) }, none);
        MakeSlice<Desert>("desert", desert);
        MakeSlice<Desert>("desertFirst", desert);
        MakeSlice<Desert>("desertLast", desert);
        // MakeSlice first assigns the kit's bones, then this line replaces them for the sarlacc
        // slice alone; two ground parts leave room for the pit.
        MakeSlice<Desert>("sarlacc", desert, 2).specialPrefabs = new Object[] { Deco("sarlaccPit", 4, 0.1f) };
        MakeSlice<MammothLane>("mammothLane", desert);
        // Its box is nearly two lanes square, and with health 1 one shot destroys it.
        mammothPrefab = Obst<Herder>("mammoth", new Vector3(1.8f, 1.5f, 1.8f), 1).gameObject; // walks at z + 0.5, over the lane and the blank row after it

        // Forest: tree obstacles that grow a tree (with leaves) and a bush, streams with logs, speeder bike lanes.
        GameObject leaves = Deco("leaves", 1, 0.5f);
        GameObject tree = Node("tree", null, Vector3.zero);
        TreeGen treeGen = tree.AddComponent<TreeGen>();
        // The two branch points sit at different heights and on opposite sides of the trunk.
        treeGen.attachmentPoints = new[] { Node("branch0", tree.transform, new Vector3(0.2f, 1.2f, 0)).transform, Node("branch1", tree.transform, new Vector3(-0.2f, 1.6f, 0)).transform };
        treeGen.leafPool = Pool(leaves);
        TreeObstacle forestTree = Obst<TreeObstacle>("forestTree", new Vector3(0.9f, 2f, 0.9f));
        forestTree.mainTreePool = Pool(tree);
        forestTree.extraTreePool = Pool(Deco("bush", 1, 0.5f));
        // Each placed tree obstacle grows two trees: one from the main pool and one from the extra
        // pool.
        forestTree.numTrees = 2;
        Kit forest = NewKit("forest", new Color(0.35f, 0.55f, 0.3f, 1f), Pool(forestTree.gameObject), Pool(Deco("forestBackdrop", 1, 2f)), none, none);
        MakeSlice<Forest>("forest", forest);
        MakeSlice<Forest>("forestFirst", forest);
        MakeSlice<Forest>("forestLast", forest);
        MakeSlice<Water>("forestStream", forest);
        MakeSlice<SpeederBikeLane>("speederBikeLane", forest);
        // The two bump sounds are shared by all three log lengths.
        AudioClip[] logBumps = { Sound("logBump1"), Sound("logBump2") };
        logPrefabs = new[] { Floater("log1", 1, logBumps), Floater("log2", 2, logBumps), Floater("log3", 3, logBumps) };
        speederBikePrefab = Obst<Herder>("speederBike", cell, 1).gameObject;

        // Lava: rocks, chasms with dock pieces of width 1..3, walkway borders and pipes, flying platforms, robots.
        Kit lava = NewKit("lava", new Color(0.35f, 0.1f, 0.05f, 1f), Pool(Obst<Obstacle>("lavaRock", cell).gameObject), Pool(Deco("volcano", 1, 2f)), none, new[] { fence });
        MakeSlice<Lava>("lava", lava);
        MakeSlice<Lava>("lavaFirst", lava);
        MakeSlice<Lava>("lavaLast", lava);
        MakeSlice<Lava>("lavaChasm", lava, 2).specialPrefabs = new Object[] { Edge("lavaDock1", 1), Edge("lavaDock2", 2), Edge("lavaDock3", 3) };
        Object[] borders = { Deco("lavaBorder", 1, 0.1f), Deco("lavaBorderPipe", 1, 0.1f) };
        MakeSlice<Lava>("lavaBorderStart", lava).specialPrefabs = borders;
        MakeSlice<Lava>("lavaBorderEnd", lava).specialPrefabs = borders;
        Object[] pipes = new Object[16]; // index = back 1 | forward 2 | left 4 | right 8 (PipeJunction.ObstacleIndex)
        for (int i = 0; i < pipes.Length; i++)
            pipes[i] = Deco("pipe" + ((i & 1) != 0 ? "B" : "") + ((i & 2) != 0 ? "F" : "") + ((i & 4) != 0 ? "L" : "") + ((i & 8) != 0 ? "R" : ""), 1, 0.2f);
        MakeSlice<LavaPlatforms>("lavaPlatforms", lava).specialPrefabs = pipes;
        MakeSlice<LavaFlyingPlatforms>("lavaFlyingPlatforms", lava);
        flyingLavaPlatformPrefab = Floater("flyingLavaPlatform", 1, new[] { Sound("platformBump") });
        lavaRobotPrefab = Obst<Herder>("lavaRobot", cell, 1).gameObject;
        teslaCoilPrefab = TeslaCoilPrefab();

        // Snow: rocks, a two-lane ice pocket, chasms with bridge ends of width 1..3, speeder and tonton lanes.
        tonTonPrefab = Obst<TonTon>("tonTon", cell, 1).gameObject;
        // A 1.9-wide box shifted half a lane covers lanes x and x + 1; health 100 keeps it
        // standing.
        Obstacle pocket = Obst<Obstacle>("icePocket", new Vector3(1.9f, 1f, 0.9f), 100, 0.5f);
        Shape("mesh", pocket.transform, new Vector3(0.5f, 0.5f, 0), new Vector3(2f, 1f, 1f), "icePocket");
        // Colorable lets the slice recolour the pocket with its alternate material.
        pocket.gameObject.AddComponent<Colorable>();
        Kit snow = NewKit("snow", new Color(0.8f, 0.88f, 0.95f, 1f), Pool(Obst<Obstacle>("snowRock", cell).gameObject, Obst<Obstacle>("iceBlock", cell).gameObject),
            Pool(Deco("snowPine", 1, 2f)), new Object[] { pocket.gameObject }, none);
        MakeSlice<Snow>("snow", snow);
        MakeSlice<Snow>("snowFirst", snow);
        MakeSlice<Snow>("snowLast", snow);
        MakeSlice<Snow>("snowChasm", snow, 2).specialPrefabs = new Object[] { Edge("snowBridge1", 1), Edge("snowBridge2", 2), Edge("snowBridge3", 3) };
        MakeSlice<TonTonLane>("tonTonLane", snow);
        SnowSpeederLane speederLane = MakeSlice<SnowSpeederLane>("snowSpeeder", snow);
        speederLane.speederPrefab = SnowSpeederPrefab();
        speederLane.landingLights = new GameObject[10];
        for (int x = 0; x < 10; x++)
            speederLane.landingLights[x] = Shape("landingLight" + x, speederLane.transform, new Vector3(x, slab * 0.5f, 0.5f), new Vector3(0.2f, 0.05f, 0.2f), "landingLight");

        // Starship: floors [0]/[1] by row parity, hull [2] at lane 0, pods [3], a two-lane crate [4], shocker pylons [5].
        GameObject floorA = Deco("shipFloorA", 1, 0.05f), floorB = Deco("shipFloorB", 1, 0.05f);
        GameObject hull = Node("shipHull", null, Vector3.zero);
        Shape("wallLeft", hull.transform, new Vector3(0, 1f, 0), new Vector3(1f, 2f, 1f), "shipHull");
        Shape("wallRight", hull.transform, new Vector3(9, 1f, 0), new Vector3(1f, 2f, 1f), "shipHull");
        // The pod keeps the default health of 3; its shake clip is the Animation's default clip.
        ShakeObstacle pod = Obst<ShakeObstacle>("storagePod", new Vector3(0.9f, 1.5f, 0.9f));
        AddClips(pod.gameObject, Clip("podShake", 0.5f));
        pod.shakeAudio = Sound("podShake");
        // Two lanes wide like the ice pocket, with health 100.
        GameObject bigCrate = Obst<Obstacle>("bigCrate", new Vector3(1.9f, 1.5f, 0.9f), 100, 0.5f).gameObject;
        // The order of the special array is what the starship slices index into, so new entries
        // belong at the end.
        Kit ship = NewKit("starship", Color.black, Pool(pod.gameObject, Obst<Obstacle>("smallCrate", cell).gameObject), Pool(Deco("shipExterior", 1, 2f)),
            new Object[] { floorA, floorB, hull, pod.gameObject, bigCrate, ShipShockerPrefab() }, new[] { fence });
        MakeSlice<Starship>("starship", ship);
        StarshipConveyor conveyor = MakeSlice<StarshipConveyor>("conveyor", ship);
        conveyor.conveyorPart = Shape("conveyorTread", conveyor.transform, new Vector3(4.5f, slab * 0.5f, 0), new Vector3(8f, 0.02f, 1f), "conveyorTread");
        GameObject pusher = Node("gibPusher", conveyor.transform, new Vector3(0, slab * 0.5f, 0));
        Collide(pusher, new Vector3(4.5f, 0.5f, 0), new Vector3(8f, 1f, 1f), true);
        conveyor.gibPusher = pusher.AddComponent<GibPusher>();

        // Boarding: the ship's back [0] takes off (ShipBack), then floors [1]/[2] and five hull sections [3]..[7].
        ShipBack back = Ship<ShipBack>("shipBack", Clip("shipTakeoff", 10f));
        back.doorAudio = Sound("shipDoorClose");
        back.blastOffAudio = Sound("shipBlastOff");
        Object[] entrance = new Object[8];
        entrance[0] = back.gameObject; entrance[1] = floorA; entrance[2] = floorB;
        // Sections are ten lanes wide; i - 2 numbers them from one, so i = 3 gives
        // entranceSection1 and i = 7 gives entranceSection5.
        for (int i = 3; i < 8; i++) entrance[i] = Deco("entranceSection" + (i - 2), 10, 2f);
        MakeSlice<Starship>("starshipEntrance", ship).specialPrefabs = entrance;
        // Leaving: the ship's front [0] opens (ShipFront; StarshipTrigger waits for its clip), floors [1]/[2], seven sections [3]..[9].
        ShipFront front = Ship<ShipFront>("shipFront", Clip("shipDoorOpen", 2f));
        front.doorAudio = Sound("shipDoorOpen");
        Object[] exit = new Object[10];
        exit[0] = front.gameObject; exit[1] = floorA; exit[2] = floorB;
        // In the same way, i = 3..9 gives exitSection1..exitSection7.
        for (int i = 3; i < 10; i++) exit[i] = Deco("exitSection" + (i - 2), 10, 2f);
        MakeSlice<Starship>("starshipExit", ship).specialPrefabs = exit;

        // Take-off and landing trigger: a row-wide trigger box at its z, on the layer that meets only the player.
        starshipTriggerPrefab = Node("starshipTrigger", null, Vector3.zero, 2);
        // Centred at 4.5 and 10 wide, the box spans x = -0.5..9.5, so it covers all ten lanes; it
        // is half a row deep.
        Collide(starshipTriggerPrefab, new Vector3(4.5f, 0.5f, 0), new Vector3(10f, 1f, 0.5f), true);
        starshipTriggerPrefab.AddComponent<StarshipTrigger>().landingSound = Sound("shipLanding");
    }

    /// <summary>
    /// The root sits half a slab down, so the ground part centred at its origin has its top face at
    /// y = 0.
    /// </summary>
    private T MakeSlice<T>(string name, Kit kit, int groundParts = 1, int fromLane = 0, int toLane = 9) where T : Slice
    {
        GameObject go = Node(name, null, new Vector3(0, -slab * 0.5f, 0));
        T slice = go.AddComponent<T>();
        // Chasm slices get two full-width parts; their code shrinks and moves them around the gap.
        slice.alternateMaterialParts = new Transform[groundParts];
        for (int i = 0; i < groundParts; i++)
            slice.alternateMaterialParts[i] = Shape("ground" + i, go.transform, new Vector3((fromLane + toLane) * 0.5f, 0, 0), new Vector3(toLane - fromLane + 1, slab, 1f), name + "Ground").transform;
        slice.alternateMaterials = new[] { Mat(name + "Alternate") };
        // The kit arrays are assigned by reference, so every slice of a zone shares them; a caller
        // that reassigns specialPrefabs changes only that slice's reference.
        slice.innerPrefabs = kit.inner;
        slice.outerPrefabs = kit.outer;
        slice.specialPrefabs = kit.special;
        slice.fencePrefabs = kit.fences;
        slice.stepSounds = kit.steps;
        slice.backgroundColor = kit.background;
        // The dictionary indexer replaces an earlier template registered under the same name.
        slicePrefabs[name] = go;
        return slice;
    }

    private static Kit NewKit(string zone, Color background, ProbabilisticPrefab[] inner, ProbabilisticPrefab[] outer, Object[] special, Object[] fences)
    {
        // Each kit gets exactly one step sound, named after the zone plus "Step".
        return new Kit { inner = inner, outer = outer, special = special, fences = fences, steps = new[] { Sound(zone + "Step") }, background = background };
    }

    private static ProbabilisticPrefab[] Pool(params GameObject[] prefabs)
    {
        // Called with no prefabs, it returns an empty pool, as the space port kit uses.
        ProbabilisticPrefab[] pool = new ProbabilisticPrefab[prefabs.Length];
        for (int i = 0; i < prefabs.Length; i++)
            pool[i] = new ProbabilisticPrefab { prefab = prefabs[i], weight = 1 };
        return pool;
    }

    private static GameObject Node(string name, Transform parent, Vector3 localPosition, int layer = 0)
    {
        GameObject go = new GameObject(name);
        go.layer = layer;
        // The parent is set before the position, so localPosition is measured from the parent; a
        // null parent leaves a root object.
        go.transform.parent = parent;
        go.transform.localPosition = localPosition;
        return go;
    }

    /// <summary>A drawn box: a child scaled to its size, with a renderer and a material.</summary>
    private static GameObject Shape(string name, Transform parent, Vector3 localPosition, Vector3 size, string material)
    {
        GameObject go = Node(name, parent, localPosition);
        go.transform.localScale = size;
        // Mat makes a new material on every call, so shapes never share one.
        go.AddComponent<Renderer>().material = Mat(material);
        return go;
    }

    private static BoxCollider Collide(GameObject go, Vector3 center, Vector3 size, bool trigger = false)
    {
        BoxCollider box = go.AddComponent<BoxCollider>();
        box.center = center;
        box.size = size;
        // Colliders are solid unless a caller asks for a trigger.
        box.isTrigger = trigger;
        return box;
    }

    /// <summary>An obstacle placeholder: pivot on the ground at its first lane, a box collider on layer 10, no art.
    /// Health 3 outlasts a hero's shot and falls to one explosion (damage 3); 100 falls only to a walker's legs.</summary>
    private static T Obst<T>(string name, Vector3 size, int health = 3, float offsetX = 0f) where T : Obstacle
    {
        // Obstacles go on layer 10. The collider's centre at half the height puts its base on the
        // ground, and offsetX moves two-lane boxes to sit over their second lane.
        GameObject go = Node(name, null, Vector3.zero, 10);
        Collide(go, new Vector3(offsetX, size.y * 0.5f, 0), size);
        T obstacle = go.AddComponent<T>();
        obstacle.health = health;
        return obstacle;
    }

    /// <summary>
    /// Fences are cell-sized obstacles with health 100.
    /// </summary>
    private static GameObject Fence(string name) { return Obst<Obstacle>(name, cell, 100).gameObject; }

    /// <summary>Scenery that blocks nothing: a drawn box from its lane rightwards over width lanes.</summary>
    private static GameObject Deco(string name, int width, float height)
    {
        GameObject go = Node(name, null, Vector3.zero);
        // The box is shifted (width - 1) / 2, so width 3 is centred at 1 and spans x = -0.5..2.5,
        // covering lanes 0..2.
        Shape("mesh", go.transform, new Vector3((width - 1) * 0.5f, height * 0.5f, 0), new Vector3(width, height, 1f), name);
        return go;
    }

    /// <summary>A chasm edge piece recoloured like the ground; mirrored pieces reach leftwards.</summary>
    private static GameObject Edge(string name, int width)
    {
        GameObject go = Deco(name, width, 0.1f);
        // Unlike plain Deco pieces, edges get a Colorable so the slice can recolour them.
        go.AddComponent<Colorable>();
        return go;
    }

    private static GameObject Floater(string name, int length, AudioClip[] bumpSounds)
    {
        GameObject go = Node(name, null, Vector3.zero);
        go.transform.localScale = new Vector3(length, 0.3f, 0.8f); // Floater reads its surface from localScale.y
        go.AddComponent<Renderer>().material = Mat(name);
        go.AddComponent<AudioSource>();
        // The AudioSource is added alongside the Log so it has something to play its bump sounds
        // through.
        go.AddComponent<Log>().bumpSounds = bumpSounds;
        return go;
    }

    private static T Ship<T>(string name, AnimationClip clip) where T : Obstacle
    {
        GameObject go = Node(name, null, Vector3.zero);
        // The mesh is ten lanes wide and three units tall, centred over the row like the ground.
        Shape("mesh", go.transform, new Vector3(4.5f, 1.5f, 0), new Vector3(10f, 3f, 1f), name);
        AddClips(go, clip);
        return go.AddComponent<T>();
    }

    private GameObject ShipShockerPrefab()
    {
        // The pylon stands on a walkable lane, so it has no collider of its own; its beams' triggers (layer 26) reach the left and back pylons, two lanes or rows away.
        GameObject go = Node("shipShocker", null, Vector3.zero, 10);
        Shape("mesh", go.transform, new Vector3(0, 0.9f, 0), new Vector3(0.2f, 1.8f, 0.2f), "shockerPylon");
        ShipShocker shocker = go.AddComponent<ShipShocker>();
        shocker.health = 100;
        shocker.tTransform = Node("top", go.transform, new Vector3(0, 1.6f, 0)).transform;
        shocker.bTransform = Node("bottom", go.transform, new Vector3(0, 0.2f, 0)).transform;
        // The left beam is centred one lane left and is 1.6 long, so it spans x = -1.8..-0.2; the
        // back beam spans the same distance behind the pylon.
        shocker.lCollider = Collide(Node("leftBeam", go.transform, Vector3.zero, 26), new Vector3(-1f, 0.9f, 0), new Vector3(1.6f, 1.4f, 0.4f), true);
        shocker.bCollider = Collide(Node("backBeam", go.transform, Vector3.zero, 26), new Vector3(0, 0.9f, -1f), new Vector3(0.4f, 1.4f, 1.6f), true);
        // Both beams start disabled, so a fresh pylon is not firing.
        shocker.lCollider.enabled = shocker.bCollider.enabled = false;
        shocker.beamDuration = 1f;
        shocker.beamCoolDown = 2f;
        shocker.beamAudio = Sound("shockerZap");
        GameObject beam = Node("shockerBeam", null, Vector3.zero);
        beam.AddComponent<LineRenderer>().material = Mat("shockerBeam");
        // The drawn beam is destroyed after beamDuration, so it lasts exactly as long as the beam
        // is on.
        beam.AddComponent<Beam>().duration = shocker.beamDuration;
        shocker.beamEffect = beam;
        return go;
    }

    private GameObject SnowSpeederPrefab()
    {
        GameObject go = Node("snowSpeeder", null, Vector3.zero);
        // The take-off clip is passed first, so it is the default clip.
        AddClips(go, Clip("speederTakeoff", 1f), Clip("speederLanding", 1f));
        SnowSpeeder speeder = go.AddComponent<SnowSpeeder>();
        speeder.takeoffAnim = "speederTakeoff";
        speeder.landingAnim = "speederLanding";
        speeder.takeoffSound = Sound("speederTakeoff");
        speeder.landingSound = Sound("speederLanding");
        // Rides at z + 0.5, so its collider covers the lane and the blank row after it.
        speeder.speeder = Node("speeder", go.transform, Vector3.zero, 10);
        // The collider is 1.8 square, two cells across.
        Collide(speeder.speeder, new Vector3(0, 0.5f, 0), new Vector3(1.8f, 1f, 1.8f));
        AudioSource engine = speeder.speeder.AddComponent<AudioSource>();
        engine.clip = Sound("speederEngine");
        engine.loop = true;
        for (int side = -1; side <= 1; side += 2)
        {
            // side runs -1 then 1, giving two trails mirrored at x = ±0.4 behind the speeder.
            GameObject trail = Node("trail", speeder.speeder.transform, new Vector3(0.4f * side, 0.3f, -0.8f));
            trail.AddComponent<ParticleSystem>();
            trail.AddComponent<ParticleFix>();
        }
        return go;
    }

    private GameObject TeslaCoilPrefab()
    {
        GameObject go = Node("teslaCoil", null, Vector3.zero, 10);
        // The coil is a two-unit-tall solid box on the obstacle layer, and its emitter is at the
        // top.
        Collide(go, new Vector3(0, 1f, 0), new Vector3(0.8f, 2f, 0.8f));
        TeslaCoil coil = go.AddComponent<TeslaCoil>();
        coil.emitter = Node("emitter", go.transform, new Vector3(0, 2f, 0)).transform;
        coil.startColor = new Color(0.6f, 0.8f, 1f, 1f);
        coil.endColor = new Color(1f, 1f, 1f, 0.2f);
        coil.sparks = new ParticleSystem[3];
        for (int i = 0; i < coil.sparks.Length; i++)
            coil.sparks[i] = Node("spark" + i, coil.emitter, Vector3.zero).AddComponent<ParticleSystem>();
        return go;
    }

    /// <summary>Adds an Animation holding the clips; the first is the default one Play() runs.</summary>
    private static void AddClips(GameObject go, params AnimationClip[] clips)
    {
        Animation animation = go.AddComponent<Animation>();
        foreach (AnimationClip clip in clips)
            animation.AddClip(clip, clip.name);
        // Every call here passes at least one clip, since clips[0] is read.
        animation.clip = clips[0];
    }

    /// <summary>
    /// Materials only carry a name; no shader or colour is set here.
    /// </summary>
    private static Material Mat(string name) { return new Material { name = name }; }
    /// <summary>
    /// Clips hold only a name and a length, and the length is what waits on a clip read.
    /// </summary>
    private static AnimationClip Clip(string name, float length) { return new AnimationClip { name = name, length = length }; }
}
