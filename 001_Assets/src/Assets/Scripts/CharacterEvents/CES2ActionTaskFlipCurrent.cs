//----------------
// Class: CES2ActionTaskFlipCurrent
// Desc:  This action will change the current to flow in a certain direction
//----------------
using UnityEngine;
using System.Collections.Generic;	// For using List objects

// Class: CES2ActionTaskFlipCurrent
// Desc:	This action will change the current direction in a surface current
public class CES2ActionTaskFlipCurrent : CESActionTask
{
	// Property overridden from CESActionTask class
	public override ActionTaskType GetTaskType()		{ return ActionTaskType.SurfaceCurrentDirection; }
	public override string GetTaskIconPath()			{ return "Assets/Gizmos/CES/ces_action_current_flip.png"; }
	/// <summary>
	/// Slash-separated path: the category name, then the task type name.
	/// </summary>
	public static string GetCategorizedType()			{ return CES2Object.GetTaskCategoryName(CESTaskCategory.Gameplay) + "/" + CES2Action.GetTaskTypeName(ActionTaskType.SurfaceCurrentDirection); }

	// Members applicable for logic
	public SurfaceCurrentTrigger m_currentTrigger;			// The current to change the direction of
	/// <summary>
	/// Passed to SetWaterDirection on every run, so the current is set to this direction, not
	/// toggled.
	/// </summary>
	public GameDirection m_direction;						// The direction to flip the current to

	// Function: AddReferences
	// Desc:	This function will add all external references to the referenceList.
	public override void AddReferences(CES2Object theObject, ref List<CESReferenceObject> referenceList)
	{
		// Make sure our external references are valid
		m_currentTrigger = theObject.ValidateCESMapping<SurfaceCurrentTrigger>("m_currentTrigger", m_currentTrigger);

		// Add references to our reference list
		if(m_currentTrigger)		referenceList.Add(new CESReferenceObject(m_currentTrigger.gameObject, CESObjectType.Action));
	}
		
	// Function:	DoWork
	// Desc:	This function carries out the work of this action task.
	public override void DoWork()
	{
        DebugTools.BeginProfile("CES2ActionTaskFlipCurrent.DoWork");

        // An unmapped trigger is skipped and the action still completes, so the sequence
        // continues.
        if (m_currentTrigger != null)
		{
			m_currentTrigger.SetWaterDirection(m_direction);
		}
        
        m_parent.ActionCompleted = true;
        
        DebugTools.EndProfile();
    }
}
