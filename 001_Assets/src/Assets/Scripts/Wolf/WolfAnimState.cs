/// <summary>
/// Wolf state base that caches the controller as WolfAnimController, or null for other types.
/// </summary>
public class WolfAnimState : CharacterAnimState 
{
    protected WolfAnimController m_wolfCtrl;

    public WolfAnimState(UnityEngine.GameObject obj) : base(obj)
    {
        m_wolfCtrl = m_animCtrl as WolfAnimController;
    }

}
