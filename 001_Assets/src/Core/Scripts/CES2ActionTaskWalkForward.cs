using UnityEngine;

public class CES2ActionTaskWalkForward : CESActionTask
{
	public CharacterAnimBase m_otherWalkSubject;

	private CharacterAnimBase m_theSubject;
	private Timer m_timer;
	
	public float m_walkDuration = 1;	// how long to walk after executing
	public float m_walkSpeed;			// the walk speed

	public override ActionTaskType GetTaskType()
	{
		return ActionTaskType.WalkForward;
	}

	public override string GetTaskIconPath()
	{
		return "Assets/Gizmos/CES/ces_action_walk.png";
	}

    public static string GetCategorizedType()
    {
        return CES2Object.GetTaskCategoryName(CESTaskCategory.AI) + "/" + CES2Action.GetTaskTypeName(ActionTaskType.WalkForward);
    }
	
	public override void AddReferences(CES2Object theObject, ref System.Collections.Generic.List<CESReferenceObject> referenceList)
	{
		// validate
		m_otherWalkSubject = theObject.ValidateCESMapping<CharacterAnimBase>("m_otherWalkSubject", m_otherWalkSubject);
		
		if(m_otherWalkSubject)
			referenceList.Add(new CESReferenceObject(m_otherWalkSubject.gameObject, CESObjectType.Action));
	}

	public override void Init(CES2Action parent)
	{
		base.Init(parent);
		
		m_timer = new Timer();
		
		if(m_parent.m_subjectType == CESSubjectType.Subject)
		{
			// if this task ahs a subject type of Subject, this task does not require a mapped GameObject from the component window
			// we'll map it here
			m_theSubject = m_otherWalkSubject;
		}
		else
		{
			GameObject obj = PlayerManager.GetPlayer(m_parent.m_subjectType);
			
			if(obj)
				m_theSubject = obj.GetComponent<CharacterAnimBase>();
		}
	}
	
	// This is the beginning of the action. We're going to prime and subscribe variables here so that they'll be good to go in update.
	public override void DoWork()
	{
		// Without a subject, the timer is never started.
		if (!m_theSubject)
		{
			return;
		}
			
		DebugTools.BeginProfile("CES2ActionTaskWalkForward.DoWork");

		// Turning is prohibited for the same span as the walk.
		m_theSubject.ProhibitedTurnDuration = m_walkDuration;
		m_theSubject.ProhibitTurnForDuration();
		m_timer.StartTiming();

		DebugTools.EndProfile();
	}
	
	public override void DoUpdate()
	{
		DebugTools.BeginProfile("CES2ActionTaskWalkForward.DoUpdate");

		base.DoUpdate();
		
		// Manually update the character.
		if(m_theSubject)
		{
			// Reapplied every frame while walking.
			m_theSubject.OverrideSpeed = m_walkSpeed;
			
			if(m_timer.IsRunElapsed(m_walkDuration))
			{
				// We're done. Don't loop. Just stop timing and don't reset.
				m_theSubject.OverrideSpeed = -1;
				m_parent.ActionCompleted = true;
				m_timer.StopTiming();
			}
		}
		
		DebugTools.EndProfile();
	}
	
	// manually interrupt it
	public override void OnInterrupt ()
	{
		m_timer.StopTiming();
		
		if(m_theSubject)
			m_theSubject.OverrideSpeed = -1;
		m_parent.ActionCompleted = true;
	}
	
	public override bool UsesProgressBar ()
	{
		return (m_parent.IsActivated && !m_parent.ActionCompleted && m_walkDuration > 0);
	}
	
	public override float ProgressBarPct
	{
		get { return (m_timer != null) ? m_timer.GetElapsedPercentage(m_walkDuration) : 0.0f; }
	}
}
