using UnityEngine;

public class CES2ActionTaskTreadmillJumpMode : CESActionTask
{
	public CharacterAnimBase m_otherTreadmillSubject;
	public bool m_enter = true;		// Will this task change the jump mode into entering the jump (true) or into jumping (false)?
	
	private CharacterAnimBase m_theSubject;

	public override ActionTaskType GetTaskType()
	{
		return ActionTaskType.TreadmillJumpMode;
	}

	public override string GetTaskIconPath()
	{
		return "Assets/Gizmos/CES/ces_action_treadmill.png";
	}

    public static string GetCategorizedType()
    {
        return CES2Object.GetTaskCategoryName(CESTaskCategory.Animation) + "/" + CES2Action.GetTaskTypeName(ActionTaskType.TreadmillJumpMode);
    }
	
	public override void AddReferences(CES2Object theObject, ref System.Collections.Generic.List<CESReferenceObject> referenceList)
	{
		// validate
        m_otherTreadmillSubject = theObject.ValidateCESMapping<CharacterAnimBase>("m_otherTreadmillSubject", m_otherTreadmillSubject);
		
		if(m_otherTreadmillSubject)
			referenceList.Add(new CESReferenceObject(m_otherTreadmillSubject.gameObject, CESObjectType.Action));
	}

	public override void Init(CES2Action parent)
	{
		base.Init(parent);
		
		// With subject type Subject, the mapped field is used; otherwise the player's
		// CharacterAnimBase is used, which may be missing.
		if(m_parent.m_subjectType == CESSubjectType.Subject)
		{
			// if this task ahs a subject type of Subject, this task does not require a mapped GameObject from the component window
			// we'll map it here
			m_theSubject = m_otherTreadmillSubject;
		}
		else
		{
			GameObject obj = PlayerManager.GetPlayer(m_parent.m_subjectType);
			if(obj)
			{
				m_theSubject = obj.GetComponent<CharacterAnimBase>();
			}
		}
	}
	
	public override void DoWork()
	{
		DebugTools.BeginProfile("CES2ActionTaskTreadmillJumpMode.DoWork");
		
		// With no subject, this call does not mark the action complete.
		if(m_theSubject != null)
		{
			// One-shot: sets the mode and completes in the same frame.
			m_theSubject.TreadmillJumpMode = m_enter;
			m_parent.ActionCompleted = true;
		}
		
		DebugTools.EndProfile();
	}
}
