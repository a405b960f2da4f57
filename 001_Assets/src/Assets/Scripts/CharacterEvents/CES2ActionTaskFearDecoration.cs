//----------------
// Class: CES2ActionTaskFearDecoration
// Desc:  This action will play the fear decoration animation played when the player is unable to swim in a current
//----------------
using UnityEngine;
using System.Collections.Generic;   // For using List objects

// Class: CES2ActionTaskFearDecoration
// Desc:    This action will play the fear decoration animation played when the player is unable to swim in a current
public class CES2ActionTaskFearDecoration : CESActionTask
{
	// Property overridden from CESActionTask class
	public override ActionTaskType GetTaskType()		{ return ActionTaskType.FearDecoration; }
	public override string GetTaskIconPath()			{ return "Assets/Gizmos/CES/ces_action_fear.png"; }
	public static string GetCategorizedType()			{ return CES2Object.GetTaskCategoryName(CESTaskCategory.Animation) + "/" + CES2Action.GetTaskTypeName(ActionTaskType.FearDecoration); }

	private CharacterAnimBase m_theSubject = null;				// the character to play the fear animation on
	
	// Function:	Init
	// Desc:	Initializes this action task
	public override void Init(CES2Action parent)
	{
		// Run the base method
		base.Init(parent);
		
		// Only player subjects are resolved. With an Actor subject, m_theSubject stays null and
		// DoWork just completes.
		if(m_parent.m_subjectType != CESSubjectType.Actor)
		{
			GameObject thePlayer = PlayerManager.GetPlayer(m_parent.m_subjectType);
			if(thePlayer)
			{	
				m_theSubject = thePlayer.GetComponent<CharacterAnimBase>() as CharacterAnimBase;
			}
		}	
	}

	// Function:	DoWork
	// Desc:	This function carries out the work of this action task.
	public override void DoWork()
	{
        DebugTools.BeginProfile("CES2ActionTaskFearDecoration.DoWork");

        if (m_theSubject != null)
		{
			// Only sets a pending flag; this action completes at once and does not wait for any
			// animation.
			m_theSubject.FearDecoratorPending = true;
		}
        
        m_parent.ActionCompleted = true;
        
        DebugTools.EndProfile();
    }
}
