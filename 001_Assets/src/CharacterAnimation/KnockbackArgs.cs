/// <summary>
/// Arguments of CharacterAnimBase.KnockbackOccurred: whether the knockback started or ended, and whether it threw
/// the character forward.
/// </summary>
public class KnockbackArgs : GameEventArgs
{
	public bool m_started;
	public bool m_forward;

	public KnockbackArgs(bool started, bool forward)
	{
		m_started = started;
		m_forward = forward;
	}
}
