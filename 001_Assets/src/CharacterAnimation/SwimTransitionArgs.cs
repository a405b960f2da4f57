/// <summary>
/// Arguments of CharacterAnimBase.SwimTransitionOccurred: whether the character started or stopped swimming.
/// </summary>
public class SwimTransitionArgs : GameEventArgs
{
	public bool m_isSwimming;

	public SwimTransitionArgs(bool isSwimming)
	{
		m_isSwimming = isSwimming;
	}
}
