/// <summary>
/// The groups in which the tuning fields of an animation controller are shown.
/// </summary>
public enum AnimCtrlFieldType
{
	/// <summary>
	/// Values run from 0 in this order, so Miscellaneous, the attribute's default, is 16.
	/// </summary>
	Motion,
	Sliding,
	Jumping,
	Ledge,
	WallStop,
	Swimming,
	Wind,
	Fidget,
	GroundConditions,
	Interaction,
	Traversal,
	Boating,
	Scramble,
	Digging,
	Flight,
	ClassSpecific,
	Miscellaneous
}
