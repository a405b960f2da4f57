/// <summary>
/// Bear AI states added after the predator ones (PredatorAIStateID).
/// </summary>
public enum BearAIStateID
{
	STALK = (int)PredatorAIStateID.NUM_PREDATOR_STATES,
}
