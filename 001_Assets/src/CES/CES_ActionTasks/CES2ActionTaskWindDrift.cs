/*
 * Sets wind drift flags on a character's CharacterAnimBase in one step. Init picks the subject:
 * the assigned character when the subject type is Other, otherwise the player that PlayerManager
 * returns for that type. DoWork writes both flags and completes at once.
 */
using System.Collections.Generic;
using UnityEngine;

public class CES2ActionTaskWindDrift : CESActionTask 
{
	// The other object.
	public CharacterAnimBase m_otherWindDriftSubject;
    public bool m_allowWindDrift;
    public bool m_allowFullMotion;
    private CharacterAnimBase m_theSubject;

	public override ActionTaskType GetTaskType()
	{
		return ActionTaskType.WindDrift;
	}

	public override string GetTaskIconPath()
	{
		return "Assets/Gizmos/CES/ces_action_wind_drift.png";
	}
	
	public static string GetCategorizedType()
	{
		return CES2Object.GetTaskCategoryName(CESTaskCategory.Animation) + "/" + CES2Action.GetTaskTypeName(ActionTaskType.WindDrift);
	}

	public override void AddReferences(CES2Object theObject, ref List<CESReferenceObject> referenceList)
	{	
		// The validated mapping replaces the field; a reference is added only when it is non-null.
		m_otherWindDriftSubject = theObject.ValidateCESMapping<CharacterAnimBase>("m_otherWindDriftSubject", m_otherWindDriftSubject);

		if( m_otherWindDriftSubject )
		{
			referenceList.Add(new CESReferenceObject(m_otherWindDriftSubject.gameObject, CESObjectType.Action) );
		}
	}
	
	public override void Init(CES2Action parent)
	{
		base.Init(parent);

        if( m_parent.m_subjectType == CESSubjectType.Other )
		{
            m_theSubject = m_otherWindDriftSubject;
		}
		else
		{
            var player = PlayerManager.GetPlayer(m_parent.m_subjectType);
            if (player != null)
            {
                m_theSubject = player.GetComponent<CharacterAnimBase>();
            }
        }
	}

	public override void DoWork ()
	{
        // With no subject, it returns before ActionCompleted is set.
        if (m_theSubject == null)
        {
            return;
        }

		DebugTools.BeginProfile("CES2ActionTaskWindDrift.DoWork");

        m_theSubject.AllowWindDrift = m_allowWindDrift;
        // Slow motion only when both flags are false; drift off with full motion on gives false.
        m_theSubject.SlowWindMotionAnimation = !m_allowWindDrift && !m_allowFullMotion;

		m_parent.ActionCompleted = true;
					
		DebugTools.EndProfile();
	}
}
