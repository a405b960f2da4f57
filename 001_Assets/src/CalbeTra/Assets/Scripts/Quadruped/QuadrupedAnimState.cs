/// <summary>
/// Character animation state for quadrupeds
/// </summary>
public class QuadrupedAnimState : CharacterAnimState
{
    protected QuadrupedAnimController m_quadrupedCtrl;

	/// <summary>
	/// CTOR
	/// </summary>
	/// <param name="obj"></param>
	public QuadrupedAnimState(UnityEngine.GameObject obj) : base(obj)
	{
        // Null if the controller is a different type. States using it assume a quadruped
        // controller.
        m_quadrupedCtrl = m_animCtrl as QuadrupedAnimController;
	}
}
