/// <summary>Global game state shared by the scripts.</summary>
public static class GameData
{
    public static GameState gameState = GameState.GAME_PLAY;
    public static int lowQualityMode = 0;
    public static int hasDoneTutorial = 0;
}
