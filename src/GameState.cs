/// <summary>State of the game; GAME_PLAY (the default) is in play.</summary>
public enum GameState { GAME_PLAY, PAUSED }
