/// <summary>
/// Arguments of BasicAnimation.AnimEventFired: the name of the animation event (or curve parameter) that fired.
/// </summary>
public class AnimEventArgs : GameEventArgs
{
	public string m_param;

	/// <summary>
	/// For a curve parameter, this is the name of the animator float that rose past 0.5.
	/// </summary>
	public AnimEventArgs(string param)
	{
		m_param = param;
	}
}
