/*
 * Sequence action task that puts a character into swimming at a given water height. Init picks the
 * subject, either from the mapped reference or from the player matching the subject type. DoWork
 * uses that subject with the water level Transform to trigger the swim transition.
 */
using UnityEngine;
using System.Collections.Generic;

public class CES2ActionTaskSwim : CESActionTask
{
	public CharacterAnimBase m_otherSwimSubject;			// Object with which to access the new swimming v
	/// <summary>
	/// Only its world Y position is read, as the water surface height.
	/// </summary>
	public Transform m_waterLevel;
	public bool m_startSubmerged = true;

	private CharacterAnimBase m_theSubject;
	
	#region task type

	public override ActionTaskType GetTaskType() { return ActionTaskType.Swim; }
	public override string GetTaskIconPath() { return "Assets/Gizmos/CES/ces_action_swimming.png"; }

	static public string GetCategorizedType() { return CES2Object.GetTaskCategoryName(CESTaskCategory.Gameplay) + "/" + CES2Action.GetTaskTypeName(ActionTaskType.Swim); }

	#endregion

	public override void AddReferences(CES2Object theObject, ref List<CESReferenceObject> referenceList)
	{
		m_otherSwimSubject = theObject.ValidateCESMapping<CharacterAnimBase>("m_otherSwimSubject", m_otherSwimSubject);
		if(m_otherSwimSubject) referenceList.Add(new CESReferenceObject(m_otherSwimSubject.gameObject, CESObjectType.Action));
	}

	public override void Init(CES2Action parent)
	{
		base.Init(parent);

		// OBJECT_REF uses the editor reference; any other subject type asks PlayerManager for that
		// player.
		if(m_parent.m_subjectType == CESSubjectType.OBJECT_REF)
		{
			m_theSubject = m_otherSwimSubject;
		}
		else
		{
			GameObject obj = PlayerManager.GetPlayer(m_parent.m_subjectType);
			// If no player object is found, m_theSubject is not assigned here, and DoWork skips
			// the transition.
			if(obj)
				m_theSubject = obj.GetComponent<CharacterAnimBase>();
		}
	}

	public override void DoWork()
	{
		DebugTools.BeginProfile("CES2ActionTaskSwim.DoWork");

		// set the swimming
		if(m_theSubject != null && m_waterLevel != null)
		{
			// Enter water
			m_theSubject.OnSwimTransition(true, m_waterLevel.position.y, true);

			// When starting submerged, reflective sliding is turned on, the Swim flag is set and
			// Tread is cleared. Otherwise only the transition call above runs.
			if(m_startSubmerged)
			{
				m_theSubject.CharController.UseReflectiveSliding = true;
				m_theSubject.SetAnimFlag("Swim", true);
				m_theSubject.SetAnimFlag("Tread", false);
			}
			
			// Completion needs both a subject and a water level; if either is missing, the action
			// is not marked completed.
			m_parent.ActionCompleted = true;
		}

		DebugTools.EndProfile();
	}
}
