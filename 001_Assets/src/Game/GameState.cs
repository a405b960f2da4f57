// The game states by the names of the platform input layer, mapped onto GamestateManager.Gamestate
public static class GameState
{
    // From the start screen on, the game waits for and polls controllers
    public const GamestateManager.Gamestate GS_InGame = GamestateManager.Gamestate.Starting;
}
