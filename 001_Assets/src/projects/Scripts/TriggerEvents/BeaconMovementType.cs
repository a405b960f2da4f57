/// <summary>
/// Which movement a beacon tests for: none, horizontal, vertical or any.
/// </summary>
public enum BeaconMovementType
{
	None,
	Horizontal,
	Vertical,
	Any,
}
