/*
 * Raises a flag on a character that asks it to start or stop an interaction, then completes. Init
 * resolves the subject as the mapped CharacterAnimBase for Other, or the matching player's
 * component otherwise. DoWork finishes without effect when no subject was found.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class CES2ActionTaskInteraction : CESActionTask
{
    public CharacterAnimBase m_otherInteractionSubject = null;
    /// <summary>
    /// True raises ForceInteractionStart; false raises ForceInteractionStop.
    /// </summary>
    public bool m_interactionStart = true;


    private CharacterAnimBase m_theSubject;


    public override ActionTaskType GetTaskType() { return ActionTaskType.Interaction; }
    public override string GetTaskIconPath() { return "Assets/Gizmos/CES/ces_action_interact.png"; }
    public static string GetCategorizedType() { return CES2Object.GetTaskCategoryName(CESTaskCategory.Gameplay) + "/" + CES2Action.GetTaskTypeName(ActionTaskType.Interaction); }

    public override void AddReferences(CES2Object theObject, ref List<CESReferenceObject> referenceList)
    {
        m_otherInteractionSubject = theObject.ValidateCESMapping<CharacterAnimBase>("m_otherInteractionSubject", m_otherInteractionSubject);
        if (m_otherInteractionSubject)
        {
            referenceList.Add(new CESReferenceObject(m_otherInteractionSubject.gameObject, CESObjectType.Action));
        }
    }

    public override void Init(CES2Action parent)
    {
        base.Init(parent);

        if (m_parent.m_subjectType == CESSubjectType.Other)
        {
            m_theSubject = m_otherInteractionSubject;
        }
        else
        {
            GameObject play = PlayerManager.GetPlayer(m_parent.m_subjectType);
            if (play)
            {
                m_theSubject = play.GetComponent<CharacterAnimBase>();
            }
        }
    }

    public override void DoWork()
    {
        if (m_theSubject == null)
        {
            m_parent.ActionCompleted = true;
            return;
        }

        DebugTools.BeginProfile("CES2ActionTaskInteraction.DoWork");

        // Only one of the two flags is set; the other is left as it was, and neither is cleared
        // here.
        if (m_interactionStart)
            m_theSubject.ForceInteractionStart = true;
        else
            m_theSubject.ForceInteractionStop = true;

        m_parent.ActionCompleted = true;

        DebugTools.EndProfile();
    }
}
