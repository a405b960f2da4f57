using UnityEngine;

/// <summary>
/// Arguments of CollisionDetector.CollisionOccurred: the object that was hit.
/// </summary>
public class CollisionDetectionArgs : GameEventArgs
{
	public Transform m_hitObject;

	public CollisionDetectionArgs(Transform hitObject)
	{
		m_hitObject = hitObject;
	}
}
