//----------------
// Class: CES2ActionTaskEnableComponent
// Desc:  This action will enable/disable a component on a GameObject.
//----------------
using System;
using UnityEngine;
using System.Collections.Generic;   // For using List objects

// Class: CES2ActionTaskEnableComponent
// Desc:    This action will enable/disable a component on a GameObject.
public class CES2ActionTaskEnableComponent : CESActionTask
{
	// Property overridden from CESActionTask class
	public override ActionTaskType GetTaskType()		{ return ActionTaskType.EnableComponent; }
	public override string GetTaskIconPath()			{ return "Assets/Gizmos/CES/ces_action_component.png"; }
	public static string GetCategorizedType()			{ return CES2Object.GetTaskCategoryName(CESTaskCategory.Miscellaneous) + "/" + CES2Action.GetTaskTypeName(ActionTaskType.EnableComponent); }

	// Members applicable for logic
	public Transform m_otherComponentObject;			// A transform of an object with the componenet
	/// <summary>
	/// Compared with GetType().ToString(), which gives the full type name, so a namespaced type
	/// needs its namespace prefix.
	/// </summary>
	public String	 m_componentName;					// The name of the component enable/disable	
		
	public int m_componentIdx = 0;						// optional component idx from list of all component types
    public bool m_enableComponent;						// True if we want to enable, False if we want to disable
	/// <summary>
	/// Set in Init: the mapped object for Actor subjects, otherwise the player's transform. It
	/// stays null when no player is found.
	/// </summary>
	private Transform m_theSubject = null;				// the subject object with with the component
	

	// Function: AddReferences
	// Desc:	This function will add all external references to the referenceList.
	public override void AddReferences(CES2Object theObject, ref List<CESReferenceObject> referenceList)
	{
		// Make sure our external references are valid
		m_otherComponentObject = theObject.ValidateCESMapping<Transform>("m_otherComponentObject", m_otherComponentObject);

		// Add references to our reference list
		if(m_otherComponentObject)   referenceList.Add(new CESReferenceObject(m_otherComponentObject.gameObject, CESObjectType.Action ));
	}

	// Function:	Init
	// Desc:	Initializes this action task
	public override void Init(CES2Action parent)
	{
		// Run the base method
		base.Init(parent);

		// Set the subject object if this is the case
		if(m_parent.m_subjectType == CESSubjectType.Actor)
		{
			m_theSubject = m_otherComponentObject;
		}
		else
		{	
			GameObject thePlayer = PlayerManager.GetPlayer(m_parent.m_subjectType);
			if(thePlayer)
			{	
				m_theSubject = thePlayer.transform as Transform;
			}
		}	
	}

	// Function:	DoWork
	// Desc:	This function carries out the work of this action task.
	public override void DoWork()
	{
        // With no subject there is nothing to change, so the action completes at once instead of
        // stalling.
        if (m_theSubject == null)
        {
            m_parent.ActionCompleted = true;
            return;
        }

        DebugTools.BeginProfile("CES2ActionTaskEnableComponent.DoWork");

		// Only MonoBehaviour components are searched, so built-in components such as colliders or
		// renderers are never matched.
		MonoBehaviour[] availableComponents = m_theSubject.GetComponents<MonoBehaviour>();
		foreach(var component in availableComponents)
		{
			// The first matching component is changed and any later ones are left alone.
			if(m_componentName == component.GetType().ToString())
			{
				component.enabled = m_enableComponent;
				// ActionCompleted is only set when a match is found.
				m_parent.ActionCompleted = true;
				return;	// component found and set, no need to proceed
			}
		}

        DebugTools.EndProfile();
    }
}
