/*
 * Reports whether a specific capture trigger is occupied. It has no Init step. The trigger comes
 * straight from the inspector field after AddReferences has passed it through the owning object's
 * mapping check, so the parent's subject type does not affect which trigger is read.
 */
using UnityEngine;
using System.Collections.Generic;

public class CES2ConditionTaskCaptureOccupancy : CESConditionTask
{
	public CaptureTrigger m_captureTrigger;
	
	//------------------------------------------------------------
    public CES2ConditionTaskCaptureOccupancy()
        : base()
    {
    }
	
	//------------------------------------------------------------
	public override ConditionTaskType GetTaskType()
	{
		return ConditionTaskType.CaptureOccupancy;
	}
	
	//------------------------------------------------------------
	public override string GetTaskIconPath()
	{
		return "Assets/Gizmos/CES/ces_condition_magnet.png";
	}
	//------------------------------------------------------------
	public static string GetCategorizedType()
	{
		return CES2Object.GetTaskCategoryName(CESTaskCategory.Gameplay) + "/" + CES2Condition.GetTaskTypeName(ConditionTaskType.CaptureOccupancy);
	}
	//------------------------------------------------------------
	public override void AddReferences(CES2Object theObject, ref List<CESReferenceObject> referenceList)
	{
		m_captureTrigger = theObject.ValidateCESMapping<CaptureTrigger>("m_captureTrigger", m_captureTrigger);
		if (m_captureTrigger)
		{
			referenceList.Add(new CESReferenceObject(m_captureTrigger.gameObject, CESObjectType.Condition));
		}
	}
	//------------------------------------------------------------
	public override void CheckConditions()
	{
		// An unassigned trigger counts as unoccupied.
		if ( m_captureTrigger == null )
		{
			m_parent.ConditionSatisfied = false;
			return;
		}
		
		// The result follows IsOccupied on every check, so it drops back to false as soon as the
		// trigger reports empty.
		m_parent.ConditionSatisfied = m_captureTrigger.IsOccupied;
	}
}
