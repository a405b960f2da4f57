/// <summary>
/// Behavior identifiers shared by the AI state machines.
/// </summary>
public static class Behavior
{
	/// <summary>
	/// AI state IDs. The floating threat ones follow FloatingThreatAIStateID, the partner ones PartnerAIStateID.
	/// </summary>
	public static class AI
	{
		// Floating threats
		public const int FLTH_IDLE		= (int)FloatingThreatAIStateID.IDLE;
		public const int FLTH_PATTERNED	= (int)FloatingThreatAIStateID.PATTERN;
		public const int FLTH_PATROL	= (int)FloatingThreatAIStateID.PATROL;
		public const int FLTH_PURSUE	= (int)FloatingThreatAIStateID.PURSUIT;
		public const int FLTH_RETREAT	= (int)FloatingThreatAIStateID.RETREAT;

		// Partners
		public const int PA_FOLLOW		= (int)PartnerAIStateID.FOLLOW;
		public const int PA_WAIT		= (int)PartnerAIStateID.WAIT;
		public const int PA_AUTOMATED	= (int)PartnerAIStateID.AUTOMATON;
	}
}
