using UnityEngine;

/// <summary>
/// Arguments of the Land game event: what the character landed on and how.
/// </summary>
public class JumpLandArgs : GameEventArgs
{
	public Transform m_landObject;
	public JumpLandEventType m_landType;

	public JumpLandArgs(Transform landObject, JumpLandEventType landType)
	{
		m_landObject = landObject;
		m_landType = landType;
	}
}
