using UnityEngine;

public class RigidBodyCollisionTest : MonoBehaviour 
{
	// Use this for initialization
	void Start () 
	{
	
	}
	
	// Update is called once per frame
	void Update () 
	{
       Vector3 currPos = transform.position;
       // Sinks one unit per second regardless of frame rate by moving the transform directly.
       currPos.y -= 1.0f * Time.deltaTime;

       transform.position = currPos;
	}

	void OnCollisionEnter (Collision other) 
	{
		Logging.Log("Bingo! (Collision)", false);
	}
}
