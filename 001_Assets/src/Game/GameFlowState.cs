// Who drives the flow of play; compared with the index of a user in the user notifications.
// GamePlay is the master user (index 0), who plays the girl.
public enum GameFlowState
{
    GamePlay,
}
