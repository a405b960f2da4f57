/// <summary>
/// Anchor point for scaling an action: the center or one of the four corners.
/// </summary>
public enum ActionScaleReference {
    Center,
    TopLeft,
    TopRight,
    BottomLeft,
    BottomRight,
}
