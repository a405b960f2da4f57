/// <summary>
/// Local class to hold boat axis states
/// </summary>
public class PlayerBoatingClimbTipState : PlayerBoatingClimbState
{
	/// <summary>
	/// CTOR
	/// </summary>
	/// <param name="obj"></param>
	public PlayerBoatingClimbTipState(UnityEngine.GameObject obj) : base(obj)
	{
	}
	
	/// <summary>
	/// Called when entering transition state
	/// </summary>
	public override void OnEnterTransition()
	{
		base.OnEnterTransition();
		// Tip climbs take the mount point nearest the player rather than the center one.
		m_animCtrl.BoatMountObject = m_animCtrl.InfluencedByBoat.TheBoat.GetClosestMountPoint(m_animCtrl.transform);
		
		// Do not allow player facing towards the boat
		if (m_animCtrl.transform.position.x > m_animCtrl.InfluencedByBoat.TheBoat.transform.position.x)
		{
			m_animCtrl.FlipFacingDirection();
			m_animCtrl.IsForwardDirection = false;			
		}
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
			// Passes true, unlike the side climb, and only once the transition has ended.
			m_animCtrl.MatchBoatDive(true);
		}
		
		return true;
	}
}
