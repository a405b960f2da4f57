/// <summary>
/// Holds input limits as compile-time consts, which are copied into the code that uses them, and
/// the bind set enum, where BIND_COUNT aliases Count (3).
/// </summary>
public static class InputPrefs {
    public const int MAX_INPUT_DEVICES = 2;
    public const int MAX_AXIS_COUNT = 12;

    public enum Bindset {
        BIND_DEFAULT,
        BIND_PRIMARY,
        BIND_SECONDARY,
        Count,
        BIND_COUNT = Count,
    }
}
