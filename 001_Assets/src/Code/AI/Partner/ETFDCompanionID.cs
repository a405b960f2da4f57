/// <summary>
/// Controller index of a companion character (the girl's is 1, the companion's 2).
/// </summary>
public enum ETFDCompanionID
{
	FOXBOY = 2,
}
