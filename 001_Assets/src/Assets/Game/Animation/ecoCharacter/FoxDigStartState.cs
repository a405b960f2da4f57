/// <summary>
/// Starts the dig particles on entry and, if a handler is subscribed, raises DiggingHappened with
/// DiggingEvent.Started and a null second argument.
/// </summary>
public class FoxDigStartState : FoxAnimState
{
	
	public FoxDigStartState(UnityEngine.GameObject obj)
		: base(obj)
	{
	}

	public override void OnEnterTransition()
	{
		base.OnEnterTransition();

		m_foxCtrl.FireDigParticles();

		if (m_foxCtrl.DiggingHappened != null)
		{
			m_foxCtrl.DiggingHappened(m_foxCtrl, new DiggingArgs(DiggingEvent.Started, null));
		}
	}
}
