using UnityEngine;

// Arguments for Pushing  and Pulling interaction
public class PushPullArgs : InteractionArgs
{
    // a flag to determine if we are pushing or pulling the crate
	public bool m_pushing;
	
    // pass this data around with the InteractionReceiver
    // pushing is a bool to determine which interaction is playing so we can play the correct anim.
	public PushPullArgs(GameObject obj, bool pushing, bool started = true)
        : base(obj, started)
	{
		// True selects the push animation and false selects the pull one.
		m_pushing = pushing;
	}	
}
