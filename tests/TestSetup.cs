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

    /// <summary>The game scene with the player carrying the given hero; beforeStart may change the prefabs.</summary>
    public static MainPlayer Game(bool tutorialDone = true, int seed = 1, int hero = 0, System.Action beforeStart = null)
    {
        Empty(seed);
        GameData.hasDoneTutorial = tutorialDone ? 1 : 0;
        Scenes.heroIndex = hero;
        Scenes.BuildGame();
        beforeStart?.Invoke();
        Host.Step();
        return MainPlayer.Instance;
    }
}
