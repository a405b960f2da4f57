using UnityEngine;

/// <summary>
/// Arguments of the ledge hang and dangle events: the ledge, the step of the hang, and whether the ledge was
/// grabbed in reverse.
/// </summary>
public class LedgeDangleArgs : GameEventArgs
{
	public GameObject m_ledge;
	public LedgeDangleEventType m_dangleType;
	public bool m_reverse;

	public LedgeDangleArgs(GameObject ledge, LedgeDangleEventType dangleType, bool reverse = false)
	{
		m_ledge = ledge;
		m_dangleType = dangleType;
		m_reverse = reverse;
	}
}
