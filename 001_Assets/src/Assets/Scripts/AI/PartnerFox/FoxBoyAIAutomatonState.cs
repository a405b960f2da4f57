/*
 * Automaton state for the fox boy. Entering locks the AI's state machine, each update only
 * refreshes the swim destination, and exiting turns off AllowAutomatonPlayerSwitching.
 */
using UnityEngine;

public class FoxBoyAIAutomatonState : BaseAIAutomatonState
{
    protected FoxBoyCompanionAI m_companionAI;
    protected FoxBoyAnimController m_foxBoyAnimCtrl;

    public FoxBoyAIAutomatonState(int stateId, GameObject obj) :
        base(stateId, obj)
    {
        m_companionAI = m_ai as FoxBoyCompanionAI;
        m_foxBoyAnimCtrl = m_animCtrl as FoxBoyAnimController;
    }

    public override void OnEnter(int previousStateID = -1)
    {
        base.OnEnter(previousStateID);
        m_baseAI.LockFSM = true;
    }

    public override void OnUpdate()
    {
        // Unlike the other fox-boy states, this override does not call base.OnUpdate.
        m_companionAI.UpdateSwimDestination();
    }

    public override void OnExit()
    {
        base.OnExit();
        m_companionAI.AllowAutomatonPlayerSwitching = false;
    }
}
