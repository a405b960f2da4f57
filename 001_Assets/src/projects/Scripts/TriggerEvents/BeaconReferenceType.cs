/// <summary>
/// Whom a beacon measures against: another object, the girl, companion or partner.
/// </summary>
public enum BeaconReferenceType
{
	Other,
	Girl,
	Companion,
	Partner,
}
