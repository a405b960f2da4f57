using UnityEngine;

/// <summary>
/// Animation state for summoning from the ground
/// </summary>
public class ManslayerSummonState : ManslayerAnimState
{
	/// <summary>
	/// Constructor
	/// </summary>
	/// <param name="obj">The object having the animator component</param>
	public ManslayerSummonState(GameObject obj) : base(obj) {}
	
	/// <summary>
	/// Reset the "Summon" parameter upon entering the state
	/// </summary>
	public override void OnEnterTransition ()
	{
		base.OnEnterTransition();
		// Cleared on entry so the summon request is consumed and does not fire again.
		m_manslayerCtrl.SetAnimFlag("Summon",false);	
	}
}
