using UnityEngine;

// Put on the first point of a path segment: while the camera's path guide is on
// that segment, the camera takes the modifier's offsets.
public class CameraModifier : MonoBehaviour
{
	public Vector3 m_offsetPosition;
	public Vector3 m_offsetRotation;
	public Vector3 m_offsetLookat;

	public void DoWork(CameraBehavior behavior)
	{
		behavior.m_cameraOffsetPosition = m_offsetPosition;
		behavior.m_cameraOffsetRotation = m_offsetRotation;
		behavior.m_cameraOffsetLookat = m_offsetLookat;
	}
}
