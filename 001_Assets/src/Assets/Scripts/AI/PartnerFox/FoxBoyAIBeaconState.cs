/*
 * Holds the fox boy still at an active beacon. OnEnter stores the previous state in
 * BeaconExitState, and the AI returns to that state once the beacon gives a green light or is
 * cleared. While it waits, the SwimBubble animation may play; exiting clears that flag.
 */
using UnityEngine;

public class FoxBoyAIBeaconState : PartnerAIState
{
    protected FoxBoyCompanionAI m_companionAI;
    protected FoxBoyAnimController m_foxBoyAnimCtrl;

    public FoxBoyAIBeaconState(int stateId, GameObject obj) : 
        base(stateId, obj)
    {
        m_companionAI = m_ai as FoxBoyCompanionAI;
        m_foxBoyAnimCtrl = m_animCtrl as FoxBoyAnimController;
    }

    public override void OnEnter(int previousStateID = -1)
    {
        base.OnEnter(previousStateID);
        m_companionAI.BeaconExitState = previousStateID;
    }

    public override void OnUpdate()
    {
        base.OnUpdate();
        m_companionAI.StopMoving();

        // If the beacon has been cleared, the state is left at once, and the return skips the
        // beacon accesses below.
        if (m_companionAI.ActiveBeacon == null)
        {
            m_companionAI.GotoState(m_companionAI.BeaconExitState);
            return;
        }

        if (m_companionAI.ActiveBeacon.m_playAnimation)
        {
            // The flag is on only while the AI drives the input.
            m_foxBoyAnimCtrl.SetAnimFlag("SwimBubble", m_foxBoyAnimCtrl.InputProxy.IsAI());
        }

        if (m_companionAI.ActiveBeacon.GreenLight)
        {
            m_companionAI.ActiveBeacon = null;
            m_companionAI.GotoState(m_partnerAI.BeaconExitState);
        }
    }

    public override void OnExit()
    {
        base.OnExit();
        m_foxBoyAnimCtrl.SetAnimFlag("SwimBubble", false);
    }
}
