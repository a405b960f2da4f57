/// <summary>
/// Turn state for quadrupeds
/// </summary>
public class QuadrupedTurnState : CharacterTurnState
{
    protected QuadrupedAnimController m_quadrupedCtrl;

    /// <summary>
	/// Called on state construction
	/// </summary>
    public QuadrupedTurnState(UnityEngine.GameObject obj) : base(obj)
    {
        m_quadrupedCtrl = m_animCtrl as QuadrupedAnimController;
    }

	/// <summary>
	/// Called when entering state
	/// </summary>
	public override void OnEnterTransition()
	{
		base.OnEnterTransition();
        // Off for the whole turn. OnExit restores it, and idle, motion and slide also turn it on
        // when entered.
        m_quadrupedCtrl.ShouldAdjustQuadrupedRotation = false;
	}

    /// <summary>
    /// Called when we are colliding with something during the turn
    /// </summary>
    public override void OnCapsuleIntersection()
    {
        // Pushes opposite the direction sign by pushback × deltaTime each frame. With 15 at 60
        // fps, that is about 0.25 units.
        base.OnCapsuleIntersection();
        
        // Reverse the actual player by the degree to which we are turning (cur facing - turn desired)
        m_quadrupedCtrl.AddAccumulatedMotion(UnityEngine.Vector3.right * m_quadrupedCtrl.m_turnIntersectPushback * -m_quadrupedCtrl.GetDirectionSign() *
            UnityEngine.Time.deltaTime);
    }

    /// <summary>
    /// Called when exiting the state
    /// </summary>
    public override void OnExit()
    {
        base.OnExit();
        m_quadrupedCtrl.ShouldAdjustQuadrupedRotation = true;
    }
}
