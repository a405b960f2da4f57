//----------------
// Class: CES2ActionTaskEnableRenderer
// Desc:  This action will enable/disable a renderer attached to an object in the world.
//----------------
using UnityEngine;
using System.Collections.Generic;	// For using List objects

// Class: CES2ActionTaskEnableRenderer
// Desc:	This action will enable/disable a renderer attached to an object in the world.
public class CES2ActionTaskEnableRenderer : CESActionTask
{

	// Property overridden from CESActionTask class
	public override ActionTaskType GetTaskType()		{ return ActionTaskType.EnableRenderer; }
	public override string GetTaskIconPath()			{ return "Assets/Gizmos/CES/ces_action_render.png"; }
	public static string GetCategorizedType()			{ return CES2Object.GetTaskCategoryName(CESTaskCategory.Miscellaneous) + "/" + CES2Action.GetTaskTypeName(ActionTaskType.EnableRenderer); }

	// Members applicable for logic
	public Renderer m_rendererObject;					// Object's renderer to enable/disable
    /// <summary>
    /// Applied once; the renderer keeps this state after the action completes.
    /// </summary>
    public bool m_doEnable;								// True if we want to enable, False if we want to disable
	
	private GameObject m_theSubject = null;				// the subject object with with the component
		
	// Function: AddReferences
	// Desc:	This function will add all external references to the referenceList.
	public override void AddReferences(CES2Object theObject, ref List<CESReferenceObject> referenceList)
	{
		// Make sure our external references are valid
		m_rendererObject = theObject.ValidateCESMapping<Renderer>("m_rendererObject", m_rendererObject);

		// Add references to our reference list
		if(m_rendererObject)   referenceList.Add(new CESReferenceObject(m_rendererObject.gameObject, CESObjectType.Action ));
	}

	// Function:	DoWork
	// Desc:	This function carries out the work of this action task.
	public override void DoWork()
	{
        // An unmapped renderer completes the action at once so the sequence does not block.
        if (!m_rendererObject)
        {
            m_parent.ActionCompleted = true;
            return;
        }

        DebugTools.BeginProfile("CES2ActionTaskEnableRenderer.DoWork");

		// Reaches the Renderer on the same GameObject through the legacy renderer shortcut.
		m_rendererObject.renderer.enabled = m_doEnable;

        // Completes in the same call because switching a renderer is immediate.
        m_parent.ActionCompleted = true;
        
        DebugTools.EndProfile();
    }
}
