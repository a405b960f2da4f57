/// <summary>
/// Arguments of BasicAnimation.ThumbstickEventOccurred: which stick axis left its dead zone, and to which side.
/// </summary>
public class ThumbstickEventArgs : GameEventArgs
{
	/// <summary>
	/// False means the vertical axis. m_positive gives the side along that axis.
	/// </summary>
	public bool m_horizontal;
	public bool m_positive;

	public ThumbstickEventArgs(bool horizontal, bool positive)
	{
		m_horizontal = horizontal;
		m_positive = positive;
	}
}
