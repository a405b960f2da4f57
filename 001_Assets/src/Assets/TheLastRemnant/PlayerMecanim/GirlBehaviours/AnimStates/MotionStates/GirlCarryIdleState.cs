/*
 * Carry idle that, while on a boat, feeds the boat's center proximity for this transform into the
 * BoatCenterProximity animator float.
 */
using UnityEngine;

public class GirlCarryIdleState : GirlCarryState
{
	// Constructor
	public GirlCarryIdleState(GameObject obj) : base(obj)
	{
	}

	public override bool OnUpdate()
	{
		base.OnUpdate();
		if(m_girlCtrl.CurrentBoat != null)
			m_girlCtrl.SetAnimFloat("BoatCenterProximity", m_girlCtrl.CurrentBoat.GetCenterProximity(m_girlCtrl.transform));

		return true;
	}
}
