using UnityEngine;
using Xunit;

// The scene is global: tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Starts each test on an empty scene, or on the example's game scene.
/// </summary>
public static class TestScene
{
    public static void Empty(int seed = 1)
    {
        Host.echoLog = false;
        Host.Reset(seed);
        GameData.gameState = GameState.GAME_PLAY;
    }

    public static MainPlayer Game(bool tutorialDone = true, int seed = 1)
    {
        Empty(seed);
        GameData.hasDoneTutorial = tutorialDone ? 1 : 0;
        Scenes.BuildGame();
        Host.Step();
        return MainPlayer.Instance;
    }
}
