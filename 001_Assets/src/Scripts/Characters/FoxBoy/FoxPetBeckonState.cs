/*
 * Beckon state that clears the PetBeckon animator flag as its entry transition starts.
 */
using UnityEngine;

public class FoxPetBeckonState : FoxAnimState
{
	public FoxPetBeckonState( GameObject obj ) : base(obj)
	{
	}

	public override void OnEnterTransition()
	{
		base.OnEnterTransition();
		m_foxCtrl.SetAnimFlag( "PetBeckon", false );
	}
}
