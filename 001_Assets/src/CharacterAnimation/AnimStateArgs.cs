/// <summary>
/// Arguments of BasicAnimation.AnimStateChanged: the state that changed and the state on the other end of the change.
/// </summary>
public class AnimStateArgs : GameEventArgs
{
	public AnimStateChangeType m_changeType;
	public int m_animHash;
	/// <summary>
	/// This can be 0, as on the first frame, when no earlier state was seen. Only a 0 in m_animHash
	/// suppresses the report.
	/// </summary>
	public int m_otherAnimHash;

	public AnimStateArgs(AnimStateChangeType changeType, int animHash, int otherAnimHash)
	{
		m_changeType = changeType;
		m_animHash = animHash;
		m_otherAnimHash = otherAnimHash;
	}
}
