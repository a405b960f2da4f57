/// <summary>
/// The states every partner AI has, by role (the state IDs of PartnerAIStateID).
/// </summary>
public enum FiniteStateType
{
	Follow			= (int)PartnerAIStateID.FOLLOW,
	WaitForPlayer	= (int)PartnerAIStateID.WAIT,
	Automaton		= (int)PartnerAIStateID.AUTOMATON,
	Swim			= (int)PartnerAIStateID.SWIM_FOLLOW,
	SwimBubble		= (int)PartnerAIStateID.SWIM_BUBBLE,
	ChasedByPartner	= (int)PartnerAIStateID.CHASED,
	BeaconPursue	= (int)PartnerAIStateID.BEACON,
	TightFollow		= (int)PartnerAIStateID.TIGHT_FOLLOW,
}
