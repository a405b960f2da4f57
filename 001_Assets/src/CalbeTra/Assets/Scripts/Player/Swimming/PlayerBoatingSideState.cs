/// <summary>
/// Local class to hold boat axis states
/// </summary>
public class PlayerBoatingDiveSideState : PlayerBoatingDiveState
{
	/// <summary>
	/// CTOR
	/// </summary>
	/// <param name="obj"></param>
	public PlayerBoatingDiveSideState(UnityEngine.GameObject obj) : base(obj)
	{
	}
	
	/// <summary>
	/// Called when entering transition state
	/// </summary>
	public override void OnEnterTransition()
	{
		base.OnEnterTransition();
		// Reads CurrentBoat, not InfluencedByBoat as the climb states do, so CurrentBoat must be
		// non-null when the dive starts.
		m_animCtrl.BoatMountObject = m_animCtrl.CurrentBoat.GetCenterMountPoint(true);
	}
	
	/// <summary>
	/// Called each frame
	/// </summary>
	/// <returns>True when finished</returns>
	public override bool OnUpdate()
	{
		base.OnUpdate();
		
		// Orient to face direction (or this state can be skipped on boat)
		if (!m_inTransition)
		{
			m_animCtrl.MatchBoatDive(false);
		}
		
		// During the transition, pitch eases toward up at the boat dive lerp speed. Afterwards
		// MatchBoatDive takes over.
		if (m_isActive && m_inTransition)
		{
			m_animCtrl.ForceSwimmingPitch(UnityEngine.Vector3.up, m_animCtrl.m_boatDiveLerpSpeed);
		}
		
		return true;
	}
	
	/// <summary>
	/// Called when exiting transition state
	/// </summary>
	public override void OnExitTransition()
	{
		base.OnExitTransition();
		// The swim flag is raised only once the transition is done.
		m_animCtrl.SetAnimFlag("Swim", true);
	}
	
	/// <summary>
	/// Called when exiting the animation state
	/// </summary>
	public override void OnExit()
	{
		base.OnExit();
		// Uses the largest possible speed, so the final pitch is not held back by the eased rate
		// used during the transition.
		m_animCtrl.ForceSwimmingPitch(UnityEngine.Vector3.up, float.MaxValue);
	}
}
