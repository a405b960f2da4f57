using UnityEngine;

/// <summary>
/// Arguments of CharacterAnimBase.AutoparentingChangeOccurred: the character that was parented to (or released
/// from) a moving object.
/// </summary>
public class AutoparentEventArgs : GameEventArgs
{
	public Transform m_character;
	public bool m_started;

	public AutoparentEventArgs(Transform character, bool started)
	{
		m_character = character;
		m_started = started;
	}
}
