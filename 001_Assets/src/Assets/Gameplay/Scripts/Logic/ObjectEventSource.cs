/*
 * Notifies a list of listeners when this object is enabled or disabled, and each direction can be
 * switched off in the inspector. For each listed listener, it calls OnEventStart or OnEventStop on
 * every ObjectEventListener component on that listener's GameObject, not just on the listed one.
 */
using System.Collections.Generic;

using UnityEngine;

public class ObjectEventSource : MonoBehaviour 
{
    [SerializeField]
    protected List<ObjectEventListener> m_listeners;

    [SerializeField]
    private bool m_triggerOnEnable = true;

    [SerializeField]
    private bool m_triggerOnDisable = true;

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

    public void
    Add(ObjectEventListener listener)
    {
        // Duplicates aren't checked, so adding the same listener twice doubles its calls.
        m_listeners.Add(listener);
    }

    public void
    Remove(ObjectEventListener listener)
    {

    }

    private void
    OnEnable()
    {
        if(!m_triggerOnEnable)
        {
            return;
        }

        // Null or destroyed entries are skipped. A GameObject listed twice, or one carrying
        // several listener components, gets one call per component for each listing.
        foreach(ObjectEventListener listener in m_listeners)
        {
            if(listener)
            {
                ObjectEventListener[] comps = listener.GetComponents<ObjectEventListener>();
                foreach(ObjectEventListener comp in comps)
                {
                    comp.OnEventStart();
                }
            }
        }

    }

    private void
    OnDisable()
    {
        if(!m_triggerOnDisable)
        {
            return;
        }

        foreach(ObjectEventListener listener in m_listeners)
        {
            if(listener)
            {
                ObjectEventListener[] comps = listener.GetComponents<ObjectEventListener>();
                foreach(ObjectEventListener comp in comps)
                {
                    if(listener)
                    {
                        comp.OnEventStop();
                    }
                }
            }
        }
    }
}
