/*
 * Tests a Rigidbody's physics mode: kinematic, dynamic, or dynamic and either awake or sleeping.
 * Init resolves the body from the level reference or from the player object's rigidbody.
 * CheckConditions maps m_rbType to a check on isKinematic and IsSleeping.
 */
using System.Collections.Generic;
using UnityEngine;

public class CES2ConditionTaskRigidbodyKinematics : CESConditionTask
{
	public Rigidbody					m_rigidBody;

	/// <summary>
	/// Selects the physics state that the switch in CheckConditions tests for.
	/// </summary>
	public CESRIgidbodyType 			m_rbType;

	private Rigidbody					m_theSubject;

	public override ConditionTaskType GetTaskType()
	{
		return ConditionTaskType.RigidbodyKinematics;
	}

	public override string GetTaskIconPath()
	{
		return "Assets/Gizmos/CES/ces_condition_rigidbody.png";
	}

	static public string GetCategorizedType()
	{
		return CES2Object.GetTaskCategoryName(CESTaskCategory.Physics) + "/" +
			   CES2Condition.GetTaskTypeName(ConditionTaskType.RigidbodyKinematics);
	}

	public override void AddReferences(CES2Object theObject, ref List<CESReferenceObject> referenceList)
	{
		m_rigidBody = theObject.ValidateCESMapping<Rigidbody>("m_rigidBody", m_rigidBody);
		if (m_rigidBody)
		{
			referenceList.Add(new CESReferenceObject(m_rigidBody.gameObject, CESObjectType.Condition));
		}
	}

	public override void Init(CES2Condition parent)
	{
		base.Init(parent);
		if (m_parent.m_subjectType == CESSubjectType.Level)
		{
			m_theSubject = m_rigidBody;
		}
		else
		{
			GameObject player = PlayerManager.GetPlayer(m_parent.m_subjectType);
			// A player without a Rigidbody leaves the subject null, so the check fails.
			if (player)
				m_theSubject = player.rigidbody;
		}
	}

	public override void CheckConditions()
	{
		if (m_theSubject == null)
		{
			m_parent.ConditionSatisfied = false;
		}
		else
		{
            switch (m_rbType)
            {
                case CESRIgidbodyType.Kinematic:
                    // Kinematic and Dynamic are exact opposites, so one of them holds for any
                    // resolved body.
                    m_parent.ConditionSatisfied = m_theSubject.isKinematic;
                    break;
                case CESRIgidbodyType.Dynamic:
                    m_parent.ConditionSatisfied = !m_theSubject.isKinematic;
                    break;
                // The awake and sleeping cases both require a non-kinematic body first, so a
                // kinematic body fails both whatever IsSleeping reports.
                case CESRIgidbodyType.DynamicAwake:
                    m_parent.ConditionSatisfied = !m_theSubject.isKinematic && !m_theSubject.IsSleeping();
                    break;
                case CESRIgidbodyType.DynamicSleeping:
                    m_parent.ConditionSatisfied = !m_theSubject.isKinematic && m_theSubject.IsSleeping();
                    break;
            }
		}
		
	}
}
