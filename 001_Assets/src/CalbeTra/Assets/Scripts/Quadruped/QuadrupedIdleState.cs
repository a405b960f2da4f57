/// <summary>
/// Idle for quadrupeds
/// </summary>
public class QuadrupedIdleState : CharacterIdleState
{
    protected QuadrupedAnimController m_quadrupedCtrl;

	/// <summary>
	/// CTOR
	/// </summary>
	public QuadrupedIdleState(UnityEngine.GameObject obj) : base(obj)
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
        // Turns rotation adjustment back on after turns switch it off, and restarts the sit delay
        // each time idle is entered.
        m_quadrupedCtrl.ShouldAdjustQuadrupedRotation = true;
        m_quadrupedCtrl.AdjustCharacterCollider(true, true, true, true);
        m_quadrupedCtrl.StartSitTimer();
	}

	/// <summary>
	/// Update after state
	/// </summary>
	/// <returns></returns>
	public override bool OnUpdate()
	{
        base.OnUpdate();

        return true;
	}
}
