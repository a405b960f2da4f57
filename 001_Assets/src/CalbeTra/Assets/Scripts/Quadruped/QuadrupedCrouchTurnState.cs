/// <summary>
/// Crouch turn state for quadruped class
/// </summary>
public class QuadrupedCrouchTurnState : CharacterTurnState
{
    protected QuadrupedAnimController m_quadrupedCtrl;

    /// <summary>
	/// Called on state construction
	/// </summary>
    public QuadrupedCrouchTurnState(UnityEngine.GameObject obj)
        : base(obj)
    {
        m_quadrupedCtrl = m_animCtrl as QuadrupedAnimController;
    }

    /// <summary>
	/// Called when each frame
	/// </summary>
    /// <returns>True when finished</returns>
	public override bool OnUpdate()
	{
		base.OnUpdate();

        if (m_isActive)
        {            
			// Reapplies the collider setup every active frame with all four options on, matching
			// what idle applies on entry.
			m_quadrupedCtrl.AdjustCharacterCollider(true, true, true, true);
        }

		return true;
	}
}
