using UnityEngine;

/// <summary>
/// Fly camera: yaw and pitch come from the gamepad and optionally the mouse, and it moves along its
/// own facing.
/// </summary>
public class FreeFloatingCamera : MonoBehaviour
{
	private float rotationX = 0.0f;
	private float rotationY = 0.0f;
	public float mouseLookSpeed = 5.0f;
	public float gamepadLookSpeed = 1.0f;
	public float moveSpeed = 0.5f;
	public bool invertVerticalLook = false;
	public bool useMouse = false;
	
	// Use this for initialization
	void Start()
	{
	}
	
	// Update is called once per frame
	void Update () 
	{
		if(useMouse)
		{
			rotationX += Input.GetAxis("Mouse X") * mouseLookSpeed;
			rotationY += Input.GetAxis("Mouse Y") * mouseLookSpeed;
		}
		rotationX += Input.GetAxis("HorizontalLook") * gamepadLookSpeed;
		// Pitch is negated unless inverted, then clamped to ±90 so the view cannot flip over the
		// top.
		rotationY += Input.GetAxis("VerticalLook") * gamepadLookSpeed * (invertVerticalLook ? 1.0f : -1.0f);
		rotationY = Mathf.Clamp(rotationY, -90.0f, 90.0f);
		
		// Rotate on X axis
		transform.localRotation = Quaternion.AngleAxis(rotationX, Vector3.up);
		// Rotate on Y axis
		transform.localRotation *= Quaternion.AngleAxis(rotationY, Vector3.left);
		
		// Forward/back movement
		transform.position += transform.forward * moveSpeed * Input.GetAxis("Vertical");
		// Left/right movement
		transform.position += transform.right * moveSpeed * Input.GetAxis("Horizontal");
	}
}
