using UnityEngine;

/// <summary>
/// Arguments of CharacterAnimBase.RagdollOccurred: the ragdoll that replaced the character.
/// </summary>
public class RagdollArgs : GameEventArgs
{
	public GameObject m_ragdollObject;

	public RagdollArgs(Object ragdollObject)
	{
		// An object that is not a GameObject, such as a component, leaves this field null.
		m_ragdollObject = ragdollObject as GameObject;
	}
}
