using UnityEngine;

public class ObjectAffector : ObjectEventListener 
{
	[SerializeField]
	private Transform m_bypassObject;	// Need to bypass the Fade's on / off if this object is not active enough.
	// Use this for initialization
	void Start () 
	{
	}
	
	// Update is called once per frame
	void Update () 
	{
		
	}

	// ObjectEventListener overrides
	public override void OnEventStart()
	{
		// Only the bypass object's own activeSelf flag is checked. Stopping always deactivates
		// this object.
		if(m_bypassObject && !m_bypassObject.gameObject.activeSelf)
		{
			return;
		}
		
		gameObject.SetActive(true);
	}
	public override void OnEventStop()
	{
		gameObject.SetActive(false);
	}
}
