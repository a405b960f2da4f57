/// <summary>
/// Axis, horizontal or vertical, along which a beacon compares position.
/// </summary>
public enum BeaconPositionAxis
{
	Horizontal,
	Vertical,
}
