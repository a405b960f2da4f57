/*
 * Runs each frame the wolf is moving: after the shared quadruped motion update succeeds, it raises
 * the Jump flag when a jump is possible and, outside transitions, keeps facing and turning in
 * check.
 */
using UnityEngine;

/*****************************************************************************************
 * 
 * @class WolfMotionState
 * @brief This class handles information relating to the moving state of the wolf AI.
 * 
 * *************************************************************************************/
public class WolfMotionState : QuadrupedMotionState
{
    protected WolfAnimController m_wolfCtrl;

    // Constructor
    public WolfMotionState(GameObject obj) : base(obj)
    {        
        // The as cast gives null unless the controller is a WolfAnimController, so this state
        // needs one.
        m_wolfCtrl = m_animCtrl as WolfAnimController;
    }

    public override bool OnUpdate()
    {
        // A failed base update skips the jump and turn checks and passes false on.
        if (!base.OnUpdate())
        {
            return false;
        }

        if(m_wolfCtrl.CanJump())
        {
            // Records the jump start only on the first frame the flag goes up, so repeat frames
            // keep the original position.
            if( !m_wolfCtrl.GetAnimFlag("Jump") )
            {
                m_wolfCtrl.InitialJumpPosition = m_target.transform.position;
            }
            m_wolfCtrl.SetAnimFlag("Jump", true);
        }

        if( !m_inTransition )
        {
            m_wolfCtrl.EnsureProperFacingDirection();
            m_wolfCtrl.CheckForTurn(true);
        }

        return true;
    }                                           
}
