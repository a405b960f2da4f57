/*
 * Plummet fall state that acts only on bottom capsule hits: it picks the landing size, fires
 * HeavyFall, tests a footfall, then defers to the base.
 */
using UnityEngine;

public class GirlPlummetFallState : HumanoidPlummetFallState
{
	// Components
	protected GirlAnimController	m_girlCtrl;

	// Constructor
	public GirlPlummetFallState(GameObject obj) : base(obj)
	{
		m_girlCtrl = m_animCtrl as GirlAnimController;
	}

	// Overridden commands

	public override void OnCapsuleHit(ActorControllerHit hit)
	{
		if(hit.side != ActorControllerHitSide.Bottom)
			return;

		// PlummetHeight becomes 1 when the fall distance exceeds m_bigPlummetHeight, else 0, and
		// is left unchanged if PlummetRise is already set.
		if(!m_girlCtrl.GetAnimFlag("PlummetRise"))
			m_girlCtrl.SetAnimFloat("PlummetHeight", m_girlCtrl.GetFallDistance(hit.point.y) > m_girlCtrl.m_bigPlummetHeight ? 1.0f : 0.0f);

		GameEventManager.Instance.FireEvent(GameEvent.HeavyFall, null, GameEventManager.DefaultGameEventArgs);
		m_girlCtrl.TestFootfall(m_girlCtrl.m_ladderMountBone.transform.position);

		base.OnCapsuleHit(hit);
	}
}
