using UnityEngine;

public class AlphaAffector : ObjectEventListener 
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
		
		// Only the bypass object's own activeSelf flag counts. A bypass object under an inactive
		// parent does not block the fade in.
		if(m_bypassObject && !m_bypassObject.gameObject.activeSelf)
		{
			return;
		}
		
		AlphaFade fader = gameObject.GetComponent<AlphaFade>();
		
		if(fader)
		{
			fader.TriggerOn();
		}
	}
	/// <summary>
	/// There is no bypass check here, so fading out always runs when an AlphaFade is present.
	/// </summary>
	public override void OnEventStop()
	{
		AlphaFade fader = gameObject.GetComponent<AlphaFade>();
		
		if(fader)
		{
			fader.TriggerOff();
		}
	}
}
