/// <summary>
/// Boat climb state
/// </summary>
public class PlayerBoatingClimbState : PlayerBoatingTransitionState
{
	/// <summary>
	/// CTOR
	/// </summary>
	/// <param name="obj"></param>
	public PlayerBoatingClimbState(UnityEngine.GameObject obj) : base(obj)
	{
	}
	
	/// <summary>
	/// Called when exiting transition state
	/// </summary>
	public override void OnExitTransition()
	{
		base.OnExitTransition();
		// Rotation adjustment is turned back on, and the tread and climb flags are cleared, so
		// none of them carry into the next state.
		m_animCtrl.ShouldAdjustQuadrupedRotation = true;
		m_animCtrl.SetAnimFlag("Tread", false);
		m_animCtrl.SetAnimFlag("ClimbIntoBoat", false);
	}
	
	/// <summary>
	/// Called each frame
	/// </summary>
	/// <returns>True when finished</returns>
	public override bool OnUpdate()
	{
		base.OnUpdate();
		m_animCtrl.ForceNonSwimRotation();
		return true;
	}
	
	/// <summary>
	/// Called when exiting the animation state
	/// </summary>
	public override void OnExit()
	{
		base.OnExit();
		// Grounding, gravity and slide checks are restored on leaving. Parenting to the boat is
		// skipped when no boat is set.
		m_animCtrl.CharController.SnapToGround = true;
		m_animCtrl.CharController.UseGravity = true;
		m_animCtrl.CharController.CheckSliding = true;
		if (m_animCtrl.CurrentBoat != null)
		{
			m_animCtrl.CurrentBoat.ParentToBoat(m_animCtrl.transform);			
		}
	}
}
