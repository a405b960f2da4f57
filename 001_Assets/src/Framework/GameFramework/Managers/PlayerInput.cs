public class PlayerInput
{
    // Who drives a character: the AI, or the player whose session user is at index (PID - 1).
    public enum PID
    {
        AI,
        Player1,
        Player2,
    }
}
