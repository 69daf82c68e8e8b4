/*
 * Builds the game and menu scenes in code and registers both builders with Host under the Menu and
 * Game names. BuildGame sets the physics layer rules, then creates the factory, map generator,
 * player, a camera rig with its starfield and particles, a death camera and the tutorial hints,
 * setting each component's fields right after adding it. BuildMenu builds its canvas inactive,
 * adds the buttons, list and controller support, and only then activates it. heroIndex is read
 * once while BuildGame runs, so it must be set before the game scene is built.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// The host's part: builds the root objects of the two scenes, as the editor's scene files would.
/// </summary>
public static class Scenes
{
    public const string Menu = "menu";
    public const string Game = "game";

    /// <summary>The hero the game scene's player carries.</summary>
    public static int heroIndex;

    /// <summary>
    /// Pairs each scene name with its builder; BuildMenu hands the Game name to LoadLevel, so that
    /// name must match the one registered here.
    /// </summary>
    public static void Register()
    {
        Host.RegisterScene(Menu, BuildMenu);
        Host.RegisterScene(Game, BuildGame);
    }

    /// <summary>
    /// The parent is set before the position, and position is a world position, so a child of the
    /// rig placed at rig.transform.position ends up at local zero.
    /// </summary>
    static GameObject Make(string name, Transform parent = null, Vector3 position = default(Vector3))
    {
        GameObject go = new GameObject(name);
        go.transform.parent = parent;
        go.transform.position = position;
        return go;
    }

    /// <summary>
    /// Returns the added component rather than the object, so callers reach the object through
    /// .gameObject.
    /// </summary>
    static T Add<T>(string name, Transform parent = null, Vector3 position = default(Vector3)) where T : Component
    {
        return Make(name, parent, position).AddComponent<T>();
    }

    public static void BuildGame()
    {
        // The project's layer settings: the ship's take-off and landing triggers (layer 2) meet only the player (layer 8).
        for (int layer = 0; layer < 32; layer++)
        {
            // The third argument is true for every layer except 8. Layer 0 gives true and is
            // ignored, layer 8 gives false and collides, and layer 2 is also ignored against
            // itself.
            Physics.IgnoreLayerCollision(2, layer, layer != 8);
        }
        Add<PrefabFactory>("PrefabFactory");
        Add<MapGenerator>("MapGenerator");

        GameObject player = Make("Player", null, new Vector3(4, 0, 0));
        player.layer = 8;
        // With centre 0.5 and height 1, the box spans heights 0 to 1 above the player's origin, so
        // its bottom sits at the feet.
        BoxCollider body = player.AddComponent<BoxCollider>();
        body.center = new Vector3(0, 0.5f, 0);
        body.size = new Vector3(0.8f, 1.0f, 0.8f);
        // A kinematic body lets the player's trigger contacts report while MainPlayer moves it
        // through its transform.
        player.AddComponent<Rigidbody>().isKinematic = true;
        // AddComponent has already run MainPlayer.Awake when heroIndex is assigned; this works
        // because MainPlayer reads heroIndex in Start, which runs later.
        player.AddComponent<MainPlayer>().heroIndex = heroIndex;

        // The camera rig: the game camera wakes first, then the background camera.
        GameObject rig = Make("CameraRig", null, new Vector3(4, 10, -8));
        Camera gameCamera = Add<Camera>("GameCamera", rig.transform, rig.transform.position);
        gameCamera.orthographicSize = 5;
        gameCamera.gameObject.AddComponent<GameCamera>();
        Camera background = Add<Camera>("BackgroundCamera", rig.transform, rig.transform.position);
        background.orthographicSize = 5;
        background.gameObject.AddComponent<GameCamera>();

        // Only the two star objects are made while this flag is set. It is cleared before anything
        // else is built, and the Starfield receives the two objects as its prefabs.
        Host.BuildingPrefabs = true;
        GameObject backgroundStar = Make("BackgroundStar");
        // Background stars outlive foreground ones: 3 seconds against 2.
        backgroundStar.AddComponent<DestroyAfter>().time = 3.0f;
        GameObject foregroundStar = Make("ForegroundStar");
        foregroundStar.AddComponent<DestroyAfter>().time = 2.0f;
        Host.BuildingPrefabs = false;

        Starfield starfield = Add<Starfield>("Starfield", rig.transform, rig.transform.position);
        starfield.backgroundStarPrefab = backgroundStar;
        starfield.foregroundStarPrefab = foregroundStar;
        GameObject stars = Make("StarParticles", rig.transform, rig.transform.position);
        stars.AddComponent<ParticleSystem>();
        // CameraFollow sits on the rig itself. It gets the starfield, the star particles'
        // ParticleFix and the fog particles, which are all children of the rig.
        CameraFollow follow = rig.AddComponent<CameraFollow>();
        follow.starfield = starfield;
        follow.starParticles = stars.AddComponent<ParticleFix>();
        follow.fogParticles = Add<ParticleSystem>("FogParticles", rig.transform, rig.transform.position);

        // A separate camera outside the rig, whose DeathCamera is pointed at the player's
        // transform.
        Add<Camera>("DeathCamera", null, new Vector3(0, 6, -4)).gameObject.AddComponent<DeathCamera>().target = player.transform;

        // The tutorial hints, active when the scene starts; each hides itself in its Start.
        TutorialController tutorial = Make("TutorialHints").AddComponent<TutorialController>();
        // Every hint is a child of the controller's object, so each moves and activates with it.
        tutorial.hopGUI = Add<TutorialGUI>("HopHint", tutorial.transform);
        tutorial.turnLeftGUI = Add<TutorialGUI>("TurnLeftHint", tutorial.transform);
        tutorial.turnRightGUI = Add<TutorialGUI>("TurnRightHint", tutorial.transform);
        tutorial.shootLeftFlasher = Flasher("ShootLeftHint", tutorial.transform);
        tutorial.shootUpFlasher = Flasher("ShootUpHint", tutorial.transform);
    }

    /// <summary>
    /// Makes a hint whose Image starts in normalColor, white at zero alpha, so it stays invisible
    /// until it flashes yellow.
    /// </summary>
    static UIFlasher Flasher(string name, Transform parent)
    {
        UIFlasher flasher = Add<UIFlasher>(name, parent);
        flasher.img = flasher.gameObject.AddComponent<Image>();
        flasher.normalColor = new Color(1, 1, 1, 0);
        // The image colour is set to normalColor here rather than left at the Image's own starting
        // colour.
        flasher.img.color = flasher.normalColor;
        flasher.flashingColor = Color.yellow;
        return flasher;
    }

    public static void BuildMenu()
    {
        Add<EventSystem>("EventSystem");
        Add<UnityAnalyticsWiz>("Analytics").projID = "menu-analytics";

        // Built inactive, so the menu wakes with its fields set.
        GameObject canvas = new GameObject("Canvas", typeof(RectTransform));
        canvas.SetActive(false);
        RectTransform canvasRect = canvas.GetComponent<RectTransform>();
        // The canvas rectangle is sized 400 wide and 300 high around its current anchors.
        canvasRect.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, 400);
        canvasRect.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, 300);
        canvas.AddComponent<UIScaler>().largeScreenScaleFactor = 1.5f;

        // A play button in the middle, a scrolling hero list above it and a credits button to its right.
        LoadLevel load = canvas.AddComponent<LoadLevel>();
        load.levelName = Game;
        MenuSelectionItem play = Add<MenuSelectionItem>("Play", canvas.transform, new Vector3(0, 0, 0));
        // Clicking Play calls the LoadLevel on the canvas, which was given the Game scene name
        // above.
        play.gameObject.AddComponent<Button>().onClick.AddListener(load.Load);

        GameObject list = Make("HeroList", canvas.transform, new Vector3(0, 100, 0));
        ScrollRect scroll = list.AddComponent<ScrollRect>();
        // The ScrollRect needs a content RectTransform; one is made here and parented under the
        // list.
        scroll.content = new GameObject("Content", typeof(RectTransform)).GetComponent<RectTransform>();
        scroll.content.parent = list.transform;
        list.AddComponent<ScrollableMenuSelectionItem>();

        MenuSelectionItem credits = Add<MenuSelectionItem>("Credits", canvas.transform, new Vector3(150, 0, 0));
        // The credits button only writes a log message.
        credits.gameObject.AddComponent<Button>().onClick.AddListener(() => Debug.Log("credits"));

        // Play is the item selected first, and the credits item serves as the back button.
        MenuControllerSupport menu = canvas.AddComponent<MenuControllerSupport>();
        menu.firstMenuItem = play;
        menu.backButton = credits;
        // Activating last wakes every component on the canvas and its children with their fields
        // already set.
        canvas.SetActive(true);
    }
}
