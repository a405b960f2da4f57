/// <summary>
/// Direction of intent a beacon tests for: left to right or right to left.
/// </summary>
public enum BeaconIntentDirection
{
	LeftToRightIntent,
	RightToLeftIntent,
}
