/// <summary>
/// AI state IDs of the blizzard man, numbered from zero in the order listed.
/// </summary>
public enum BlizzardManAIStateID
{
	ADZE,
	SHOVEL,
	TRAVERSE,
	DISTRACTED,
	VICTORY,
	PURSUE,
}
