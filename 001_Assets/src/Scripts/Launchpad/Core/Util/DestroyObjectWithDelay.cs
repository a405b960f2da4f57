using UnityEngine;

/// <summary>
/// Destroys its GameObject m_delay seconds after it starts
/// </summary>
public class DestroyObjectWithDelay : MonoBehaviour
{
	public float m_delay = 1.0f;

	void Start()
	{
		Destroy(gameObject, m_delay);
	}
}
