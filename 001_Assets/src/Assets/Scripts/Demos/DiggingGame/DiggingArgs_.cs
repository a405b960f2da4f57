using UnityEngine;

// class for holding callback arguments associated with digging and breaking stamina gauges
public class DiggingArgs : GameEventArgs
{
	public DiggingEvent m_type;
	/// <summary>
	/// Null unless a morph group is passed in.
	/// </summary>
	public MorphGroup m_morpher;

	public DiggingArgs(DiggingEvent type, MorphGroup morph = null)
	{
		m_type = type;
		m_morpher = morph;
	}
}
