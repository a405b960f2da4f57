/// <summary>
/// Idle styles of a waiting partner, given to PartnerAI.GotoWaitState (the same numbers as PlayerWaitType).
/// </summary>
public enum WaitIdleType
{
	Smelling = (int)PlayerWaitType.Hunting
}
