/// <summary>
/// Arguments of TimedAlphaMorpher.FadeComplete: the direction of the fade, and whether it reached its end (false
/// when it was cut short by a fade the other way).
/// </summary>
public class FadeArgs : GameEventArgs
{
	public bool m_fadeIn;
	public bool m_finalized;

	public FadeArgs(bool fadeIn, bool finalized)
	{
		m_fadeIn = fadeIn;
		m_finalized = finalized;
	}
}
