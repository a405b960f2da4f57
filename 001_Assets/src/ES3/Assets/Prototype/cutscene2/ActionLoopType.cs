/// <summary>
/// Repeat modes of an action; Single and None are aliases of Once.
/// </summary>
public enum ActionLoopType {
    Once,
    Loop,
    PingPong,
    Single = Once,
    None = Once,
}
