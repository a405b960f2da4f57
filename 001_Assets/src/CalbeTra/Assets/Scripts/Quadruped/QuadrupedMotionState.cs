/// <summary>
/// Motion state base for quadrupeds
/// </summary>
public class QuadrupedMotionState : CharacterMotionState
{
    protected QuadrupedAnimController m_quadrupedCtrl;

	/// <summary>
	/// CTOR
	/// </summary>
	public QuadrupedMotionState(UnityEngine.GameObject obj) : base(obj)
	{
        m_quadrupedCtrl = m_animCtrl as QuadrupedAnimController;
	}

	/// <summary>
	/// Called when entering state
	/// </summary>
	public override void OnEnter()
	{
		base.OnEnter();

        // Turn off stealth after igc or ragdoll
        m_quadrupedCtrl.StealthMode = false;
        m_quadrupedCtrl.ShouldAdjustQuadrupedRotation = true;
        // Unlike idle and crouch turn, the first collider option is false. Rotation adjustment is
        // re-enabled here because turns switch it off.
        m_quadrupedCtrl.AdjustCharacterCollider(false, true, true, true);		
	}
}
