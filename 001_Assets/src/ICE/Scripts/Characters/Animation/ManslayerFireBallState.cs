using UnityEngine;

/// <summary>
/// Animation state for firing the Fire Ball projectile
/// </summary>
public class ManslayerFireBallState : ManslayerAnimState
{
	/// <summary>
	/// Constructor
	/// </summary>
	/// <param name="obj">The object having the animator component</param>
	public ManslayerFireBallState(GameObject obj) : base(obj) {}
	
	/// <summary>
	/// Reset the "FireBall" parameter upon entering the state
	/// </summary>
	public override void OnEnterTransition ()
	{
		base.OnEnterTransition();
		// Clearing the flag on entry consumes the request, so the fireball transition does not
		// fire again when this state ends.
		m_manslayerCtrl.SetAnimFlag("FireBall",false);
	}
	
	/// <summary>
	/// Fires the projectile when the event is triggered
	/// </summary>
	/// <param name="paramName">The name of the fired animation event</param>
	public override void OnAnimationEventFired (string paramName)
	{
		base.OnAnimationEventFired(paramName);
		
		// Other event names are ignored here. The base call above still receives every event.
		if(paramName == "EventFireBallThrow")
			m_manslayerCtrl.ThrowRollingFireball();
	}
}
