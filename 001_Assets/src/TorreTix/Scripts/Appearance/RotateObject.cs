using UnityEngine;

public class RotateObject : MonoBehaviour
{
	// Use this for initialization
	void Start ()
	{
	
	}
	
    public Vector3 m_axis;
    public float m_speed;
	// Update is called once per frame
	void Update ()
    {
       // The speed is in degrees per second about m_axis in local space, so a zero speed leaves
       // the object still.
       transform.Rotate(m_axis, m_speed * Time.deltaTime, Space.Self);
	}
}
