/// <summary>
/// Local class to hold boat axis states
/// </summary>
public class PlayerBoatingClimbSideState : PlayerBoatingClimbState
{
	/// <summary>
	/// CTOR
	/// </summary>
	/// <param name="obj"></param>
	public PlayerBoatingClimbSideState(UnityEngine.GameObject obj) : base(obj)
	{
	}
	
	/// <summary>
	/// Called when entering transition state
	/// </summary>
	public override void OnEnterTransition()
	{
		base.OnEnterTransition();
		// Side climbs always aim at the boat's center mount point, reached through
		// InfluencedByBoat, which must be set before this transition starts.
		m_animCtrl.BoatMountObject = m_animCtrl.InfluencedByBoat.TheBoat.GetCenterMountPoint(false);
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
			// Runs only after the transition ends. The side climb passes false here, while the tip
			// climb passes true.
			m_animCtrl.MatchBoatDive(false);
		}
				
		return true;
	}
}
