/*
 * Applies the configured bypass and gravity flags to an ActorController and completes in one
 * DoWork call. Init resolves the controller: the mapped m_otherActorController for Custom
 * subjects, otherwise the ActorController on the player of the subject type.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class CES2ActionTaskBypassCharCtrl : CESActionTask
{
	public ActorController m_otherActorController;
	public bool m_bypass;
	public bool m_useGravity;
	
	private ActorController m_theSubject;

	public override ActionTaskType GetTaskType()
	{
		return ActionTaskType.BypassCharacterController;
	}
	
	public override string GetTaskIconPath()
	{
		return "Assets/Gizmos/CES/ces_action_charctrl_bypass.png";
	}
	
	public static string GetCategorizedType() {
		return CES2Object.GetTaskCategoryName(CESTaskCategory.Physics) + "/" +
			CES2Action.GetTaskTypeName(ActionTaskType.BypassCharacterController);
	}

	public override void AddReferences(CES2Object theObject, ref List<CESReferenceObject> referenceList)
	{
		// mapping - circular reference
		m_otherActorController = theObject.ValidateCESMapping<ActorController>("m_otherActorController", m_otherActorController);
		if (m_otherActorController) {
			referenceList.Add(new CESReferenceObject(m_otherActorController.gameObject, CESObjectType.Action));	
		}
	}
	
	public override void Init(CES2Action parent)
	{
		base.Init(parent);
		
		if(m_parent.m_subjectType == CESSubjectType.Custom) {
			m_theSubject = m_otherActorController;
		}
		else {
			GameObject player = PlayerManager.GetPlayer(m_parent.m_subjectType);
			// If no player is found, the subject stays null.
			if(player) {
				m_theSubject = player.GetComponent<ActorController>();
			}
		}
	}
	
	public override void DoWork()
	{
		// With no subject, DoWork returns without setting ActionCompleted.
		if(m_theSubject == null)
			return;

		DebugTools.BeginProfile("CES2ActionTaskBypassCharCtrl.DoWork");

		m_theSubject.Bypass = m_bypass;
		m_theSubject.UseGravity = m_useGravity;

		m_parent.ActionCompleted = true;
		
		DebugTools.EndProfile();
	}
}
