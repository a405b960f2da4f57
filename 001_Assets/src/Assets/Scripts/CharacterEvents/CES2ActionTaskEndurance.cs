//----------------
// Class: CES2ActionTaskEndurance
// Desc:  This action will toggle endurance levels
//----------------
using UnityEngine;
using System.Collections.Generic;   // For using List objects

// Class: CES2ActionTaskEndurance
// Desc:    This action will toggle endurance levels
public class CES2ActionTaskEndurance : CESActionTask
{
	// Property overridden from CESActionTask class
	public override ActionTaskType GetTaskType()		{ return ActionTaskType.Endurance; }
	public override string GetTaskIconPath()			{ return "Assets/Gizmos/CES/ces_action_endurance.png"; }
	public static string GetCategorizedType()			{ return CES2Object.GetTaskCategoryName(CESTaskCategory.Gameplay) + "/" + CES2Action.GetTaskTypeName(ActionTaskType.Endurance); }

	// Members applicable for logic
	public Endurance m_otherEnduranceSubject;			// The subject to control the endurance of
	public float m_endurancePctValue;					// Percentage value to allow for depletion
	
	
	/// <summary>
	/// Resolved in Init: the mapped Endurance for Actor subjects, otherwise the player's Endurance
	/// component. It is null when either is missing.
	/// </summary>
	private Endurance m_theSubject = null;				// the subject object with the endurance component
	
	// Function: AddReferences
	// Desc:	This function will add all external references to the referenceList.
	public override void AddReferences(CES2Object theObject, ref List<CESReferenceObject> referenceList)
	{
		// Make sure our external references are valid
		m_otherEnduranceSubject = theObject.ValidateCESMapping<Endurance>("m_otherEnduranceSubject", m_otherEnduranceSubject);

		// Add references to our reference list
		if(m_otherEnduranceSubject)			referenceList.Add(new CESReferenceObject(m_otherEnduranceSubject.gameObject, CESObjectType.Action));
	}

	// Function:	Init
	// Desc:	Initializes this action task
	public override void Init(CES2Action parent)
	{
		// Run the base method
		base.Init(parent);
		
		if(m_parent.m_subjectType == CESSubjectType.Actor)
		{
			m_theSubject = m_otherEnduranceSubject;
		}
		else
		{
			// The player is looked up by the parent's subject type, so each non-Actor subject type
			// maps to its own player.
			GameObject thePlayer = PlayerManager.GetPlayer(m_parent.m_subjectType);
			if(thePlayer)
			{	
				m_theSubject = thePlayer.GetComponent<Endurance>() as Endurance;
			}
		}	
	}

	// Function:	DoWork
	// Desc:	This function carries out the work of this action task.
	public override void DoWork()
	{
        // A missing subject completes the action at once so the sequence is not held up.
        if (m_theSubject == null)
        {
            m_parent.ActionCompleted = true;
            return;
        }

        DebugTools.BeginProfile("CES2ActionTaskEndurance.DoWork");

        m_parent.ActionCompleted = true;
        
        DebugTools.EndProfile();
    }
}
