/*
 * Sets the PlummetHeight float from the fall distance on bottom hits and then hands the hit to the
 * base; any other hit returns early and skips the base.
 */
using UnityEngine;


public class FoxPlummetFallState : CharacterPlummetFallState
{
	
	protected FoxAnimController m_foxCtrl;
	
	public FoxPlummetFallState(GameObject obj)
		: base(obj)
	{
		m_foxCtrl = m_animCtrl as FoxAnimController;
	}

	public override void OnCapsuleHit(ActorControllerHit hit)
	{
		if (hit.side != ActorControllerHitSide.Bottom)
		{
			return;
		}

		if (m_foxCtrl.GetAnimFlag("PlummetRise") == false)
		{
			float fallDistance = m_foxCtrl.GetFallDistance(hit.point.y);

			// -1 stays for falls at or below the medium height: with medium 2 and big 5, a fall of
			// 3 gives 0 and a fall of 6 gives 1. Exactly 5 gives 0 because the tests are strict.
			float heightVal = -1f;

			if (fallDistance > m_foxCtrl.m_bigPlummetHeight)
			{
				heightVal = 1;
			}
			else if (fallDistance > m_foxCtrl.m_mediumPlummetHeight)
			{
				heightVal = 0.0f;
			}

			m_foxCtrl.SetAnimFloat("PlummetHeight", heightVal);
		}

		base.OnCapsuleHit(hit);
	}
}
