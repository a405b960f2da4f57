/*
 * Sneaks the fox boy up behind its partner for a surprise. Each update targets a point
 * m_suprirseTrailDistance behind the partner's facing and m_suprirseElevation above it. On
 * arrival, both animators get FidgetSurprise, the AI returns to following, and any FidgetManager
 * on the same object is restored.
 */
using UnityEngine;

public class FoxBoyAISurpriseState : PartnerAIState
{
    protected FoxBoyCompanionAI m_companionAI;
    protected FoxBoyAnimController m_foxBoyAnimCtrl;

    public FoxBoyAISurpriseState(int stateId, GameObject obj) : 
        base(stateId, obj)
    {
        m_companionAI = m_ai as FoxBoyCompanionAI;
        m_foxBoyAnimCtrl = m_animCtrl as FoxBoyAnimController;
    }

    public override void OnEnter(int previousStateID = -1)
    {
        base.OnEnter(previousStateID);
        m_companionAI.ClampSpeed = 1f;
        // With no match bone set, the girl's transform is used, but only when the partner's
        // controller is a GirlAnimController; otherwise the bone stays null.
        if (m_foxBoyAnimCtrl.SurpriseMatchBone == null)
        {
            GirlAnimController girlAnimCtrl = m_companionAI.PartnerAnimCtrl as GirlAnimController;
            if (girlAnimCtrl)
            {
                m_foxBoyAnimCtrl.SurpriseMatchBone = girlAnimCtrl.transform;
            }
        }
    }

    public override void OnUpdate()
    {
        base.OnUpdate();

        Vector3 dest = m_companionAI.Partner.transform.position -
                       m_companionAI.Partner.transform.forward * m_foxBoyAnimCtrl.m_suprirseTrailDistance +
                       Vector3.up * m_foxBoyAnimCtrl.m_suprirseElevation;
        m_companionAI.MoveToSwimPoint(dest);
        m_companionAI.UpdateSwimDestination();
    }

    public override void OnReachedDestination(bool arriving)
    {
        m_foxBoyAnimCtrl.SetAnimFlag("FidgetSurprise", true);
        m_companionAI.PartnerAnimCtrl.SetAnimFlag("FidgetSurprise", true);
        // Both surprise flags are set before the state change to following.
        m_companionAI.GotoFollowState();

        FidgetManager fidget_manager = m_companionAI.GetComponent<FidgetManager>();
        if (fidget_manager != null)
        {
            fidget_manager.RestoreFromAI();
        }
    }
}
