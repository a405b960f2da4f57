using UnityEngine;

// Shakes the camera it is on: for the length of the curve, the camera's position
// and look-at point are offset at random by up to the curve's value (in units,
// scaled per axis).
public class CameraShake : MonoBehaviour
{
	public Vector3 m_positionScale = Vector3.one;
	public Vector3 m_lookatScale = Vector3.one;

	AnimationCurve m_curve = null;
	Timer m_timer = new Timer();
	float m_duration = 0.0f;

	public void Shake(AnimationCurve curve)
	{
		if (curve == null || curve.keys.Length == 0)
		{
			return;
		}

		m_curve = curve;
		m_duration = curve.keys[curve.keys.Length - 1].time;
		m_timer.StartTiming();
	}

	void Update()
	{
		if (!m_timer.IsTiming())
		{
			return;
		}

		if (m_timer.HasElapsed(m_duration))
		{
			m_timer.StopTiming();
			SetOffsets(Vector3.zero, Vector3.zero);
			return;
		}

		float amount = m_curve.Evaluate(m_timer.GetElapsed());
		Vector3 position = Vector3.Scale(Random.insideUnitSphere * amount, m_positionScale);
		Vector3 lookat = Vector3.Scale(Random.insideUnitSphere * amount, m_lookatScale);
		SetOffsets(position, lookat);
	}

	void SetOffsets(Vector3 position, Vector3 lookat)
	{
		DynamicCamera dynamicCamera = GetComponent<DynamicCamera>();
		if (dynamicCamera != null)
		{
			dynamicCamera.m_shakePositionOffset = position;
			dynamicCamera.m_shakeRotationOffset = lookat;
		}

		CameraBehavior behavior = GetComponent<CameraBehavior>();
		if (behavior != null)
		{
			behavior.m_shakePositionOffset = position;
			behavior.m_shakeRotationOffset = lookat;
		}
	}
}
