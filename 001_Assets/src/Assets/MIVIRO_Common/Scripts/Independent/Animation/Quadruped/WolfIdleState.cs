using UnityEngine;

/*****************************************************************************************
 * 
 * @class WolfIdleState
 * @brief This class handles information relating to the "Idle" state of the wolf AI.
 * 
 * *************************************************************************************/
public class WolfIdleState : QuadrupedIdleState
{
    protected WolfAnimController m_wolfCtrl;

    // Constructor
    public WolfIdleState(GameObject obj) : base(obj)
    {        
        // The "as" cast gives null if the controller is not a WolfAnimController. Every later use
        // assumes the cast succeeded.
        m_wolfCtrl = m_animCtrl as WolfAnimController;
    }

    // OnUpdate override
    public override bool OnUpdate()
    {
        base.OnUpdate();

        if(m_wolfCtrl.CanJump())
        {
          m_wolfCtrl.SetAnimFlag("Jump", true);
        }

        // Facing and turn checks wait until the enter transition has finished.
        if(!m_inTransition)
        {
          m_wolfCtrl.EnsureProperFacingDirection();
          m_wolfCtrl.CheckForTurn(true);
        }

        return true;
    }

}
