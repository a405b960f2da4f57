using UnityEngine;

/// <summary>
/// Base for components notified by ObjectEventSource. Start and stop do nothing unless overridden.
/// </summary>
public class ObjectEventListener : MonoBehaviour 
{
	// Use this for initialization
	void 
    Start () 
    {
	
	}
	
	// Update is called once per frame
	void 
    Update () 
    {
	
	}

    public virtual void
    OnEventStart()
    {

    }

    public virtual void
    OnEventStop()
    {

    }

}
