/*
 * Sequence action task that sends one command to a SpiritObject picked in the editor.
 * AddReferences resolves the mapped object and registers its GameObject. DoWork maps m_spiritType
 * to a single call on that object, then marks the parent action completed in the same frame.
 */
using UnityEngine;
using System.Collections.Generic;

public class CES2ActionTaskSpiritPlatform : CESActionTask
{
	public SpiritObject m_spiritPlat;		// Object with which to access the platform level
	public SpiritPlatActionType m_spiritType;	// Type of spirit object action
	/// <summary>
	/// Passed to Authorize only when m_spiritType is AuthorizeMaterialization; every other type
	/// ignores it.
	/// </summary>
	public bool m_doAuthorization = true;

	#region task type

	public override ActionTaskType GetTaskType() { return ActionTaskType.SpiritObject; }
	public override string GetTaskIconPath() { return "Assets/Gizmos/CES/ces_action_spirit.png"; }

	static public string GetCategorizedType() { return CES2Object.GetTaskCategoryName(CESTaskCategory.Gameplay) + "/" + CES2Action.GetTaskTypeName(ActionTaskType.SpiritObject); }

	#endregion

	public override void AddReferences(CES2Object theObject, ref List<CESReferenceObject> referenceList)
	{
		// The validated mapping overwrites the serialized field, so the null check below and
		// DoWork both use the resolved object.
		m_spiritPlat = theObject.ValidateCESMapping<SpiritObject>("m_spiritPlat", m_spiritPlat);
		if(m_spiritPlat) referenceList.Add(new CESReferenceObject(m_spiritPlat.gameObject, CESObjectType.Action));
	}

	public override void DoWork()
	{
		// With no platform the task returns before ActionCompleted is set, so the parent action is
		// not marked completed.
		if(m_spiritPlat == null)
			return;

		DebugTools.BeginProfile("CES2ActionTaskSpiritPlatform.DoWork");

		if(m_spiritType == SpiritPlatActionType.Activate)
		{
			m_spiritPlat.ActivatePlatform();
		}
		else if(m_spiritType == SpiritPlatActionType.Deactivate)
		{
			m_spiritPlat.DeactivatePlatform();
		}
		else if(m_spiritType == SpiritPlatActionType.AuthorizeMaterialization)
		{
			m_spiritPlat.Authorize(m_doAuthorization);
		}
		else if(m_spiritType == SpiritPlatActionType.Telegraph)
		{
			m_spiritPlat.Telegraph();
		}
		else if(m_spiritPlat is SpiritPlatformBase)
		{
			// The remaining types need a SpiritPlatformBase. If the object is only a SpiritObject,
			// or the type matches no branch, no call is made, but the action is still marked
			// completed below.
			SpiritPlatformBase platform = m_spiritPlat as SpiritPlatformBase;
			if(m_spiritType == SpiritPlatActionType.LedgeTipLeft)
				platform.StartLedgeTipLeft();
			else if(m_spiritType == SpiritPlatActionType.LedgeTipRight)
				platform.StartLedgeTipRight();
			else if(m_spiritType == SpiritPlatActionType.JumpDepression)
				platform.StartJumpDepression();
			else if(m_spiritType == SpiritPlatActionType.StartMovingForward)
				platform.StartForwardMotion();
			else if(m_spiritType == SpiritPlatActionType.StartMovingReverse)
				platform.StartReverseMotion();
			else if(m_spiritType == SpiritPlatActionType.StopMoving)
				platform.StopMotion();
		}

		m_parent.ActionCompleted = true;

		DebugTools.EndProfile();
	}
}
