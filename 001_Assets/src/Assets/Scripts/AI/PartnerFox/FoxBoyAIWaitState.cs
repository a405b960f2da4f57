/*
 * Parks the fox boy. Entering clears Jump, each update stops movement and shows SwimBubble only
 * while the AI drives its input, and exiting clears SwimBubble.
 */
using UnityEngine;

public class FoxBoyAIWaitState : PartnerAIState
{
    protected FoxBoyCompanionAI m_companionAI;
    protected FoxBoyAnimController m_foxBoyAnimCtrl;

    public FoxBoyAIWaitState(int stateId, GameObject obj) : 
        base(stateId, obj)
    {
        m_companionAI = m_partnerAI as FoxBoyCompanionAI;
        m_foxBoyAnimCtrl = m_animCtrl as FoxBoyAnimController;
    }

    public override void OnEnter(int previousStateID = -1)
    {
        base.OnEnter(previousStateID);
        m_foxBoyAnimCtrl.SetAnimFlag("Jump", false);
    }

    public override void OnUpdate()
    {
        base.OnUpdate();
        m_companionAI.StopMoving();

        // Checked every frame, so the flag follows any switch between AI and player control.
        m_foxBoyAnimCtrl.SetAnimFlag("SwimBubble", m_animCtrl.InputProxy.IsAI());
    }

    public override void OnExit()
    {
        base.OnExit();
        m_foxBoyAnimCtrl.SetAnimFlag("SwimBubble", false);
    }
}
