/*
 * Puts a player's partner AI into a styled wait state with its FSM locked, or unlocks it and sends
 * it back to following, then completes at once. The partner comes from PlayerManager in Init, for
 * subject types other than Other.
 */
using UnityEngine;

public class CES2ActionTaskPartnerWait : CESActionTask
{
    public bool                  m_partnerWait = true;
    public PlayerWaitType        m_partnerWaitStyle;

    PartnerAI m_partner = null;

    public override ActionTaskType GetTaskType() { return ActionTaskType.PartnerWait; }
    public override string GetTaskIconPath() { return "Assets/Gizmos/CES/ces_action_wait.png"; }
    public static string GetCategorizedType()
    {               
        return (CES2Object.GetTaskCategoryName(CESTaskCategory.AI) + "/" + CES2Action.GetTaskTypeName(ActionTaskType.PartnerWait));
    }

    
    public override void Init(CES2Action parent)
    {
        base.Init(parent);

        if (m_parent.m_subjectType != CESSubjectType.Other)
        {
            GameObject gameObj = PlayerManager.GetPlayer(m_parent.m_subjectType);
            if (gameObj)
            {
                m_partner = gameObj.GetComponent<PartnerAI>();
            }
        }
    }

    public override void DoWork()
    {
        // Without a partner, the method returns without setting ActionCompleted.
        if (!m_partner)
            return;

        DebugTools.BeginProfile("CES2ActionTaskPartnerWait.DoWork");

        if (m_partnerWait)
        {
            // The wait-style enum is passed as its integer value, and the FSM is locked only after
            // the wait state has been entered.
            m_partner.GotoWaitState((int)m_partnerWaitStyle);
            m_partner.LockFSM = true;
        }
        else
        {
            // Unlocking comes before the follow request, the reverse of the wait branch, so the
            // state change is requested on an unlocked FSM.
            m_partner.LockFSM = false;
            m_partner.GotoFollowState();
        }
        m_parent.ActionCompleted = true;
        DebugTools.EndProfile();
    }

}
