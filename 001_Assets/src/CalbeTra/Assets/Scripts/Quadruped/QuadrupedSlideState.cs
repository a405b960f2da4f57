/// <summary>
/// Slide state base for quadruped
/// </summary>
public class QuadrupedSlideState : CharacterSlideState
{
    protected QuadrupedAnimController m_quadrupedCtrl;

    /// <summary>
	/// Called on state construction
	/// </summary>
    public QuadrupedSlideState(UnityEngine.GameObject obj) : base(obj)
    {
        m_quadrupedCtrl = m_animCtrl as QuadrupedAnimController;
    }
	
	/// <summary>
	/// Called when entering state
	/// </summary>
	public override void OnEnterTransition()
	{
		base.OnEnterTransition();
        m_quadrupedCtrl.ShouldAdjustQuadrupedRotation = true;
	}

	/// <summary>
	/// Called each frame
	/// </summary>
	/// <returns>True when finished</returns>
	public override bool OnUpdate()
	{
		base.OnUpdate();
		// Rotation is adjusted each frame here in addition to the controller's own LateUpdate
		// pass.
		m_quadrupedCtrl.AdjustQuadrupedRotation();
		return true;
	}
}
