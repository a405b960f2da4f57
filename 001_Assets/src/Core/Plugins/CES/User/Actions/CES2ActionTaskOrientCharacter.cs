/*
 * Sets a character to face forward or backward according to m_orientCharDirection, optionally
 * triggering a turn animation, and completes in the same call. Init resolves the subject: the
 * assigned component for the Other type, or the matching player's CharacterAnimBase.
 */
using UnityEngine;
using System.Collections.Generic;

public class CES2ActionTaskOrientCharacter : CESActionTask
{
    public CharacterAnimBase    m_otherOrientCharSubject = null;
    public CurrentDirection     m_orientCharDirection;

    CharacterAnimBase m_theSubject = null;

    /// <summary>
    /// When true, a change of facing also sets ForceTurn and raises the "Turn" animation flag. When
    /// false, the facing flips without either.
    /// </summary>
    public bool                m_animateTurn = true;


    public override ActionTaskType GetTaskType() { return ActionTaskType.OrientCharacter; }
    public override string GetTaskIconPath() { return "Assets/Gizmos/CES/ces_action_orient.png"; }
    public static string GetCategorizedType()
    {
        return (CES2Object.GetTaskCategoryName(CESTaskCategory.Animation) + "/" + CES2Action.GetTaskTypeName(ActionTaskType.OrientCharacter));
    }
    public override void AddReferences(CES2Object theObject, ref List<CESReferenceObject> referenceList)
    {
        m_otherOrientCharSubject = theObject.ValidateCESMapping<CharacterAnimBase>("m_otherOrientCharSubject", m_otherOrientCharSubject);
        if (m_otherOrientCharSubject)
        {
            referenceList.Add(new CESReferenceObject(m_otherOrientCharSubject.gameObject, CESObjectType.Action));
        }
    }
    public override void Init(CES2Action parent)
    {
        base.Init(parent);
                     
        if (m_parent.m_subjectType == CESSubjectType.Other)
        {
            m_theSubject = m_otherOrientCharSubject;
        }
        else            
        {
            GameObject gameObj = PlayerManager.GetPlayer(m_parent.m_subjectType);
            if (gameObj)
            {
                m_theSubject = gameObj.GetComponent<CharacterAnimBase>();
            }
        }
    }

    public override void DoWork()
    {
        // Without a subject, the method returns without setting ActionCompleted.
        if (!m_theSubject)
            return;

        DebugTools.BeginProfile("CES2ActionTaskOrientCharacter.DoWork");


        // This is true when the requested direction is forward. For example, if DirForward is
        // requested while IsForwardDirection is false, the two differ, so facing is set to true
        // and the turn can play. If they already match, nothing changes and no turn is triggered.
        bool isDirAlreadyForward = m_orientCharDirection == CurrentDirection.DirForward;
        if (m_theSubject.IsForwardDirection != isDirAlreadyForward)
        {
            m_theSubject.IsForwardDirection = isDirAlreadyForward;
            if (m_animateTurn)
            {
                m_theSubject.ForceTurn = true;
                m_theSubject.SetAnimFlag("Turn", true);
            }
        }
        
        m_parent.ActionCompleted = true; 
        
        DebugTools.EndProfile();
    }

}
