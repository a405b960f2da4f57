using UnityEngine;

/// <summary>
/// The screen an insight movie plays on, with the on-screen playback controls.
/// </summary>
public class VideoPlayback : MonoBehaviour
{
	/// <summary>
	/// Labels showing the playback controls.
	/// </summary>
	public GameObject m_controls;

	/// <summary>
	/// The movie has been closed: the controls go away.
	/// </summary>
	public void Close()
	{
		if (m_controls != null)
		{
			m_controls.SetActive(false);
		}
	}
}
