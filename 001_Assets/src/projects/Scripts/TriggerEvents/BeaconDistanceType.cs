/// <summary>
/// Which part of a distance a beacon uses: horizontal, vertical, planar or total.
/// </summary>
public enum BeaconDistanceType
{
	Horizontal,
	Vertical,
	Planar,
	Total,
}
