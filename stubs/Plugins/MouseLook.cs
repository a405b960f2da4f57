// Stands in for Standard Assets' MouseLook (Character Controllers): turns its transform with the mouse
// ("Mouse X" / "Mouse Y" axes), around y, around x (clamped), or both.
using UnityEngine;

public class MouseLook : MonoBehaviour
{
	public enum RotationAxes
	{
		MouseXAndY = 0,
		MouseX = 1,
		MouseY = 2,
	}

	public RotationAxes axes = RotationAxes.MouseXAndY;
	public float sensitivityX = 15f;
	public float sensitivityY = 15f;
	public float minimumX = -360f;
	public float maximumX = 360f;
	public float minimumY = -60f;
	public float maximumY = 60f;

	float m_rotationY;

	void Start()
	{
		// A rigidbody must not turn the object by itself.
		if (rigidbody != null)
		{
			rigidbody.freezeRotation = true;
		}
		float pitch = transform.localEulerAngles.x;
		m_rotationY = -(pitch > 180f ? pitch - 360f : pitch);
	}

	void Update()
	{
		float dx = Input.GetAxis("Mouse X") * sensitivityX;
		float dy = Input.GetAxis("Mouse Y") * sensitivityY;
		if (axes == RotationAxes.MouseXAndY)
		{
			float yaw = transform.localEulerAngles.y + dx;
			yaw = ClampAngle(yaw, minimumX, maximumX);
			m_rotationY = Mathf.Clamp(m_rotationY + dy, minimumY, maximumY);
			transform.localEulerAngles = new Vector3(-m_rotationY, yaw, 0f);
		}
		else if (axes == RotationAxes.MouseX)
		{
			transform.Rotate(new Vector3(0f, dx, 0f));
		}
		else
		{
			m_rotationY = Mathf.Clamp(m_rotationY + dy, minimumY, maximumY);
			transform.localEulerAngles = new Vector3(-m_rotationY, transform.localEulerAngles.y, 0f);
		}
	}

	static float ClampAngle(float angle, float min, float max)
	{
		if (min <= -360f && max >= 360f)
		{
			return angle;
		}
		float a = angle > 180f ? angle - 360f : angle;
		return Mathf.Clamp(a, min, max);
	}
}
