using UnityEngine;

/// <summary>
/// Either follows a GameObject with smoothed position and look-at, or copies a Transform directly.
/// Results go to the *Lock properties and reach the transform only when CalculateValuesOnly is
/// false.
/// </summary>
public class LockedCamera : MonoBehaviour
{
	GameObject m_theSubject = null;
	public Transform m_lockedToTransform = null;
	
	Vector3 m_prevLookat = Vector3.zero;
	Vector3 m_prevPosition = Vector3.zero;

	public float m_lerpSpeed = 3.0f;
	
	// For modifying the camera value before the lock is calculated.
	public Vector3 OffsetPosition { get; set; }
	public Vector3 OffsetLookat { get; set; }
	public bool CalculateValuesOnly { get; set; }
	
	// Locking results
	public Vector3 PositionLock { get; set; }
	public Vector3 LookatLock { get; set; }
	public Quaternion RotationLock { get; set; }
	public float FovLocked { get; set; }
	public float ApertureLocked { get; set; }
	public float FocalSizeLocked { get; set; }
	public bool IsLocked { get; set; }

	void Update()
	{
		// Calculate lock position and rotation
		if (m_theSubject != null)
		{
			// Please note that while the lock values are split into separate variables there might still be a need in the future for the Camera GameobjectSetting system.
			Vector3 subLookat = m_theSubject.transform.position + OffsetLookat;
			Vector3 subPosition = subLookat + OffsetPosition;

			// Vector3.zero is read as "no history", so a subject at the world origin snaps instead
			// of blending.
			if (m_prevLookat == Vector3.zero) m_prevLookat = subLookat;
			if (m_prevPosition == Vector3.zero) m_prevPosition = subPosition;

			// Each frame closes deltaTime * m_lerpSpeed of the gap. Example: 1/60 s * 3 = 0.05.
			// Lerp clamps t at 1, so a long frame snaps.
			LookatLock = Vector3.Lerp(m_prevLookat, subLookat, Time.deltaTime * m_lerpSpeed);
			PositionLock = Vector3.Lerp(m_prevPosition, subPosition, Time.deltaTime * m_lerpSpeed);

			if (!CalculateValuesOnly)
			{
				transform.position = PositionLock;
				transform.LookAt(LookatLock);
				// RotationLock is refreshed only when applying. In calculate-only mode it keeps
				// the value set by LockTarget.
				RotationLock = transform.localRotation;
			}

			m_prevLookat = LookatLock;
			m_prevPosition = PositionLock;
		}
		else if(m_lockedToTransform != null)
		{
			PositionLock = m_lockedToTransform.position;
			RotationLock = m_lockedToTransform.rotation;
			
			if (!CalculateValuesOnly)
			{
				transform.position = PositionLock;
				transform.rotation = RotationLock;
			}
		}
	}
	
	#region accessors

	// Only for single target locking.
	public GameObject LockTarget
	{
		get{ return m_theSubject; }
		set
		{
			m_theSubject = value;
			if (m_theSubject != null) m_prevLookat = m_theSubject.transform.position;
			m_prevPosition = transform.position;
			RotationLock = Quaternion.LookRotation(m_prevLookat - m_prevPosition);
		}
	}

	// Only for direct locking.
	public Transform LockCamera { set { m_lockedToTransform = value; } }
	#endregion
	
	// Reset all the data back to default for the next shot.
	public void Reset()
	{
		// Reset leaves CalculateValuesOnly true, so the next shot only computes values until a
		// caller turns it off.
		CalculateValuesOnly = true;
		m_theSubject = null;
		LockCamera = null;
		OffsetLookat = Vector3.zero;
		OffsetPosition = Vector3.zero;
	}
}
