/*
 * Freezes or unfreezes a BaseAI as a one-shot action. Init resolves the subject: the mapped
 * m_freezeSubject for Other, or the matching player's BaseAI otherwise. DoWork applies m_freeze to
 * that subject and marks the action done.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class CES2ActionTaskFreezeAI : CESActionTask
{
    public BaseAI m_freezeSubject = null;
    /// <summary>
    /// True freezes and false unfreezes; the value goes straight to Freeze.
    /// </summary>
    public bool m_freeze = false;


    private BaseAI m_theSubject;


    public override ActionTaskType GetTaskType() { return ActionTaskType.FreezeAI; }
    public override string GetTaskIconPath() { return "Assets/Gizmos/CES/ces_action_freeze.png"; }
    public static string GetCategorizedType() { return CES2Object.GetTaskCategoryName(CESTaskCategory.AI) + "/" + CES2Action.GetTaskTypeName(ActionTaskType.FreezeAI); }

    public override void AddReferences(CES2Object theObject, ref List<CESReferenceObject> referenceList)
    {
        m_freezeSubject = theObject.ValidateCESMapping<BaseAI>("m_freezeSubject", m_freezeSubject);
        if (m_freezeSubject)
        {
            referenceList.Add(new CESReferenceObject(m_freezeSubject.gameObject, CESObjectType.Action));
        }
    }

    public override void Init(CES2Action parent)
    {
        base.Init(parent);

        if (m_parent.m_subjectType == CESSubjectType.Other)
        {
            m_theSubject = m_freezeSubject;
        }
        else
        {
            GameObject play = PlayerManager.GetPlayer(m_parent.m_subjectType);
            if (play)
            {
                m_theSubject = play.GetComponent<BaseAI>();
            }
        }
    }

    public override void DoWork()
    {
        DebugTools.BeginProfile("CES2ActionTaskFreezeAI.DoWork");

        // The action is marked complete only when a subject was found.
        if (m_theSubject)
        {
            m_theSubject.Freeze(m_freeze);
            m_parent.ActionCompleted = true;
        }

        DebugTools.EndProfile();
    }
}
