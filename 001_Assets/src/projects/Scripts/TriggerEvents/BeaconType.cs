/// <summary>
/// Conditions a beacon checks; BeaconTrigger.m_beaconType holds a mask of them (bit 1 << type).
/// </summary>
public enum BeaconType
{
	Wind,
	Active,
	Distance,
	Position,
	LineOfSight,
	Movement,
	IntentDirection,
	AIThreat,
}
