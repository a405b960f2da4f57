/*
 * Stops the dig particles on entry and, if a handler is subscribed, raises DiggingHappened with
 * DiggingEvent.Stopped and a null second argument.
 */
using UnityEngine;


public class FoxDigEndState : FoxAnimState
{
	
	public FoxDigEndState(GameObject obj)
		: base(obj)
	{
	}

	public override void OnEnterTransition()
	{
		base.OnEnterTransition();

		m_foxCtrl.StopDigParticles();

		if (m_foxCtrl.DiggingHappened != null)
		{
			m_foxCtrl.DiggingHappened(m_foxCtrl, new DiggingArgs(DiggingEvent.Stopped, null));
		}
	}
}
