using UnityEngine;

/// <summary>
/// Animation state for recoiling after being attacked
/// </summary>
public class ManslayerRecoilState : ManslayerAnimState
{
	/// <summary>
	/// Constructor
	/// </summary>
	/// <param name="obj">The object having the animator component</param>
	public ManslayerRecoilState(GameObject obj) : base(obj) {}
	
	/// <summary>
	/// Reset the "RecoilLight" parameter upon entering the state
	/// </summary>
	public override void OnEnterTransition ()
	{
		base.OnEnterTransition();
		// Cleared on entry so one hit produces one recoil and the flag cannot re-trigger the
		// transition.
		m_manslayerCtrl.SetAnimFlag("RecoilLight",false);	
	}
}

/// <summary>
/// State that doesn't play recoil animation (used by Fire)
/// </summary>
public class ManslayerNoRecoilState : ManslayerAnimState
{	
	/// <summary>
	/// Constructor
	/// </summary>
	/// <param name="obj">The object having the animator component</param>
	public ManslayerNoRecoilState(GameObject obj) : base(obj) {}
}

/// <summary>
/// Death due to drowning
/// </summary>
public class ManslayerDrownDeathState : ManslayerAnimState
{
	/// <summary>
	/// Constructor
	/// </summary>
	/// <param name="obj">The object having the animator component</param>
	public ManslayerDrownDeathState(GameObject obj) : base(obj) {}
	
	/// <summary>
	/// Resets the "Killed" parameter upon entering the state
	/// </summary>
	public override void OnEnterTransition ()
	{
		base.OnEnterTransition();
		// Cleared on entry so the drowning death transition is taken only once.
		m_manslayerCtrl.SetAnimFlag("Killed",false);
	}
}
