/*
 * Exercises stick navigation over MenuSelectionItem children of a MenuControllerSupport, and the
 * tutorial hints in a game scene. Input goes in through InControl's active device, and each effect
 * is read after a Host.Step. The selection is read back by finding the highlighted item. Menu adds
 * the controller to an inactive canvas and activates it only after the items and firstMenuItem are
 * set, because Unity runs a component's Awake and OnEnable only once its object is active.
 */
using InControl;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class MenuTutorialTests
{
    static MenuSelectionItem Item(string name)
    {
        // Searches the first MenuControllerSupport found in the scene and returns null if no child
        // has that name.
        foreach (MenuSelectionItem item in Object.FindObjectOfType<MenuControllerSupport>().GetComponentsInChildren<MenuSelectionItem>())
            if (item.name == name) return item;
        return null;
    }

    static string Selected()
    {
        // Gives the name of the first highlighted item, or null when nothing is highlighted.
        foreach (MenuSelectionItem item in Object.FindObjectOfType<MenuControllerSupport>().GetComponentsInChildren<MenuSelectionItem>())
            if (item.highlighted) return item.name;
        return null;
    }

    // One push: the stick held for a frame, then let go.
    static void Push(Vector2 dir)
    {
        InputManager.ActiveDevice.LeftStick.Set(dir);
        Host.Step();
        // Releasing the stick for a frame lets the next push count as a fresh press; a held stick
        // moves only once.
        InputManager.ActiveDevice.LeftStick.Set(Vector2.zero);
        Host.Step();
    }

    // A menu with a first item A at the origin and items at the given positions, the first selected.
    static MenuSelectionItem[] Menu(params Vector3[] positions)
    {
        TestScene.Empty();
        GameObject canvas = new GameObject("Canvas");
        canvas.SetActive(false);
        MenuSelectionItem[] items = new MenuSelectionItem[positions.Length + 1];
        for (int i = 0; i < items.Length; i++)
        {
            // Items are named A, B, C and so on by array position, so A is always the item at the
            // origin.
            items[i] = new GameObject(((char)('A' + i)).ToString()).AddComponent<MenuSelectionItem>();
            items[i].transform.parent = canvas.transform;
            items[i].transform.position = i == 0 ? Vector3.zero : positions[i - 1];
        }
        canvas.AddComponent<MenuControllerSupport>().firstMenuItem = items[0];
        canvas.SetActive(true);
        Host.Step();
        return items;
    }

    [Fact]
    public void StickPushMovesTheSelectionAndAction1OnPlayLoadsTheGame()
    {
        TestScene.Empty();
        Scenes.Register();
        Scenes.BuildMenu();
        Host.Step();
        Assert.Equal("Play", Selected());

        Push(Vector2.right);
        Assert.Equal("Credits", Selected());
        Push(-Vector2.right);
        Assert.Equal("Play", Selected());

        // A load asked for during a frame takes effect only at that frame's end, so a second step
        // comes before the loaded level is checked.
        InputManager.ActiveDevice.Action1.Set(true);
        Host.Step();
        Host.Step();

        Assert.Equal(Scenes.Game, Host.loadedLevel);
        Assert.NotNull(MainPlayer.Instance.curSlice());
        Assert.Empty(Host.exceptions);
    }

    [Fact]
    public void HintListWinsOverTheNearestItem()
    {
        // B at x 100 is the nearest item to the right, but A's rightHints lists C at x 300, and
        // the hint wins.
        MenuSelectionItem[] items = Menu(new Vector3(100, 0, 0), new Vector3(300, 0, 0));
        items[0].rightHints.Add(items[2]);

        Push(Vector2.right);

        Assert.Equal("C", Selected());
    }

    [Fact]
    public void OnlyItemsWithin30DegreesOfThePushAreChosen()
    {
        // B is nearer but 35 degrees off the push; C is farther, 20 degrees off.
        Menu(new Vector3(100, 70, 0), new Vector3(275, 100, 0));
        // B lies atan(70/100), about 35 degrees, off the push, which is outside the 30-degree
        // cone. C lies atan(100/275), about 20 degrees off, which is inside.
        Push(Vector2.right);
        Assert.Equal("C", Selected());
    }

    [Fact]
    public void HoldingTheStickMovesOnce()
    {
        Menu(new Vector3(100, 0, 0), new Vector3(200, 0, 0));

        // Ten frames with the stick held move the selection only from A to B. The stick must
        // return to zero before a push reaches C.
        InputManager.ActiveDevice.LeftStick.Set(Vector2.right);
        for (int i = 0; i < 10; i++) Host.Step();
        Assert.Equal("B", Selected());

        InputManager.ActiveDevice.LeftStick.Set(Vector2.zero);
        Host.Step();
        Push(Vector2.right);
        Assert.Equal("C", Selected());
    }

    [Fact]
    public void ScrollableItemScrollsOnMostlyHorizontalInputOnly()
    {
        TestScene.Empty();
        Scenes.BuildMenu();
        Host.Step();
        // Pushing up is expected to select HeroList, whose ScrollRect content is checked below.
        Push(Vector2.up);
        RectTransform content = Item("HeroList").GetComponent<ScrollRect>().content;

        // The push (1, 0.5) is mostly horizontal, so the selection stays on HeroList and the
        // content scrolls to x -1. The push (0.4, -1) is mostly vertical, so the selection moves
        // to Play and the content stays put.
        Push(new Vector2(1, 0.5f));
        Assert.Equal("HeroList", Selected());
        Assert.Equal(-1f, content.localPosition.x, 3);

        Push(new Vector2(0.4f, -1));
        Assert.Equal("Play", Selected());
        Assert.Equal(-1f, content.localPosition.x, 3);
    }

    [Fact]
    public void TutorialTriggerShowsItsHintHidesTheOthersAndIsGone()
    {
        MainPlayer player = TestScene.Game(tutorialDone: false);
        TutorialController tutorial = Object.FindObjectOfType<TutorialController>();
        // The hop hint is already showing once the game starts, and row 3 still holds a
        // TutorialTrigger.
        Assert.True(tutorial.hopGUI.gameObject.activeSelf, "the first row's trigger shows the hop hint");
        Assert.NotEmpty(MapGenerator.Instance.SliceAt(3).GetComponentsInChildren<TutorialTrigger>());

        // Three forward hops, each given 0.4 s to land, reach the trigger on row 3. That trigger
        // shows the turn-right hint, hides the hop hint and removes itself.
        for (int i = 0; i < 3; i++)
        {
            Assert.True(player.Hop(Direction.Forward));
            Host.Run(0.4f);
        }

        Assert.True(tutorial.turnRightGUI.gameObject.activeSelf);
        Assert.False(tutorial.hopGUI.gameObject.activeSelf);
        Assert.Empty(MapGenerator.Instance.SliceAt(3).GetComponentsInChildren<TutorialTrigger>());
        Assert.Empty(Host.exceptions);
    }

    [Fact]
    public void HintHidesItselfAfterItsTime()
    {
        TestScene.Game(tutorialDone: false);
        GameObject hop = Object.FindObjectOfType<TutorialController>().hopGUI.gameObject;

        // The hint is still up at 3.9 s and gone by 4.1 s, which brackets its display time.
        Host.Run(3.9f);
        Assert.True(hop.activeSelf);
        Host.Run(0.2f);
        Assert.False(hop.activeSelf);
    }
}
