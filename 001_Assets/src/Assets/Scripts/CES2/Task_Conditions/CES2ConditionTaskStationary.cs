/*
 * Reports whether a subject has stayed within m_radius of a recorded position for at least
 * m_requiredDuration. Init resolves the subject and creates the timer. Each CheckConditions call
 * starts timing if needed. It restarts the period and re-records the position whenever the subject
 * strays too far, then compares the elapsed time with the required duration.
 */
using System.Collections.Generic;
using UnityEngine;

public class CES2ConditionTaskStationary : CESConditionTask
{
	public Transform					m_otherStationarySubject;
	public float						m_radius = 1.0f;
	public float						m_requiredDuration = 1.0f;

	private Transform					m_theSubject;

	private Timer						m_timer;
	private Vector3						m_droppedPin = Vector3.zero;

	public override ConditionTaskType GetTaskType()
	{
		return ConditionTaskType.IsStationary;
	}

	public override string GetTaskIconPath()
	{
		return "Assets/Gizmos/CES/ces_condition_stationary.png";
	}

	static public string GetCategorizedType()
	{
		return CES2Object.GetTaskCategoryName(CESTaskCategory.Transform) + "/" +
			   CES2Condition.GetTaskTypeName(ConditionTaskType.IsStationary);
	}

	public override void AddReferences(CES2Object theObject, ref List<CESReferenceObject> referenceList)
	{
		m_otherStationarySubject = theObject.ValidateCESMapping<Transform>("m_otherStationarySubject", m_otherStationarySubject);
		if (m_otherStationarySubject)
		{
			referenceList.Add(new CESReferenceObject(m_otherStationarySubject.gameObject, CESObjectType.Condition));
		}
	}

	public override void Init(CES2Condition parent)
	{
		base.Init(parent);
		if (m_parent.m_subjectType == CESSubjectType.Level)
		{
			m_theSubject = m_otherStationarySubject;
		}
		else
		{
			GameObject player = PlayerManager.GetPlayer(m_parent.m_subjectType);
			if (player)
				m_theSubject = player.transform;
		}

		// The timer must exist before the first check, since CheckConditions calls it whenever a
		// subject is present.
		m_timer = new Timer();
	}

	private void ResetPeriod()
	{
		if (m_theSubject != null)
		{
			m_timer.StartTiming();
			DropPin();
		}
	}

	private void DropPin()
	{
		m_droppedPin = m_theSubject.position;
	}

	public override void CheckConditions()
	{
		m_parent.ConditionSatisfied = false;

		// Squared distance is compared with MathUtils.Square(m_radius). A pin at (0,0,0) with
		// radius 1 and the subject at (1.2,0,0) gives 1.44 against 1, which restarts the period;
		// staying inside keeps the accumulated time.
		if (m_theSubject !=	null)
		{
			// if we haven't been timing, start it now
			if (!m_timer.IsTiming())
			{
				// The first timed check drops the pin at the current position, so elapsed time
				// counts from that check.
				ResetPeriod();
			}
			
			// check distance from "pin" (dropped position)
            if (Vector3.SqrMagnitude(m_theSubject.position - m_droppedPin) > MathUtils.Square(m_radius))
			{
				// if our motion took us out of the allowed range, we reset the timer
				ResetPeriod();
			}

			// after all that, check the timer
			m_parent.ConditionSatisfied = (m_timer.GetElapsed() >= m_requiredDuration);
		}
		
	}
}
