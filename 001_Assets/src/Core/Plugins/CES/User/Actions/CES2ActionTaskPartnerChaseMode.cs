/*
 * Switches a player's PartnerAI into its chase state, forward or not depending on
 * m_chaseDirection, and completes immediately. Only subject types other than Other resolve a
 * PartnerAI in Init. When none is found, DoWork still completes without any effect.
 */
using UnityEngine;

public class CES2ActionTaskPartnerChaseMode : CESActionTask
{
    public CurrentDirection     m_chaseDirection;

    PartnerAI                   m_theSubject = null;

    public override ActionTaskType GetTaskType() { return ActionTaskType.PartnerChaseMode; }
    public override string GetTaskIconPath() { return "Assets/Gizmos/CES/ces_action_chase.png"; }
    public static string GetCategorizedType()
    {
        return (CES2Object.GetTaskCategoryName(CESTaskCategory.AI) + "/" + CES2Action.GetTaskTypeName(ActionTaskType.PartnerChaseMode));
    }


    public override void Init(CES2Action parent)
    {
        base.Init(parent);

        if (m_parent.m_subjectType != CESSubjectType.Other)
        {
            GameObject gameObj = PlayerManager.GetPlayer(m_parent.m_subjectType);
            if (gameObj)
            {
                m_theSubject = gameObj.GetComponent<PartnerAI>();
            }
        }
    }

    public override void DoWork()
    {
        DebugTools.BeginProfile("CES2ActionTaskPartnerChaseMode.DoWork");
        if (m_theSubject!=null)
        {
            // The direction enum is reduced to a bool: true only for DirForward.
            m_theSubject.GotoChaseState(m_chaseDirection == CurrentDirection.DirForward);
        }

        m_parent.ActionCompleted = true;

        DebugTools.EndProfile();
    }

}
