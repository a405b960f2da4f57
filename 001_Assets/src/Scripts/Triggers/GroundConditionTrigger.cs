using UnityEngine;

/// <summary>
/// Ground conditions are a general purpose tool for applying 
/// varying states of surfaces to characters running over them.
/// Use them for things like marsh/mud running, running through snow etc.
/// </summary>
public class GroundConditionTrigger : TriggerBase
{
	/// <summary>
	/// Must be assigned: OnTriggerStay and OnDrawGizmos both evaluate it with no null check. Time
	/// is traversal percentage; value is the GroundCondition level.
	/// </summary>
	public AnimationCurve m_conditionCurve = null;

	public float m_slipperyDriftFactor = 1.0f;

	public float m_maxSnowDepth = 0.4f;	

	protected override void Start()
	{
		base.Start();
	}

	void Reset()
	{
		m_shape = TriggerShape.Box;
		m_triggerColor = new Color(0.2f, 0.2f, 0.7f, 0.4f);
		m_trackActors = true;
	}

	protected override void OnDisable()
	{
		// turn off the effect for a good measure
		if (m_actorsInside == null || LocalActorsInsideCount == 0)
		{
			base.OnDisable();
			return;
		}

		for (int i = 0; i < m_actorsInside.Count; ++i)
		{
			GameObject actor = m_actorsInside[i];
			if (actor == null)
			{
				continue;
			}

			CharacterAnimBase charAnim = actor.GetComponent<CharacterAnimBase>();
			if (charAnim != null && charAnim.m_usesGroundConditions)
			{
				charAnim.SetAnimFloat("GroundCondition", 0.0f);
			}
		}

		base.OnDisable();
	}

	protected override void OnTriggerEnter( Collider other )
	{
		base.OnTriggerEnter( other );

		if (m_skippedActor)
		{
			return;
		}

		CharacterAnimBase charAnim = m_currentTriggeringObj.GetComponent<CharacterAnimBase>();
		if (charAnim != null && charAnim.m_usesGroundConditions)
		{
			charAnim.ActiveGroundConditionTrigger = this;
		}
	}

	protected override void OnTriggerStay( Collider other )
	{
		base.OnTriggerStay( other );

		if (m_skippedActor)
		{
			return;
		}

		CharacterAnimBase charAnim = m_currentTriggeringObj.GetComponent<CharacterAnimBase>();
		if (charAnim != null && charAnim.m_usesGroundConditions)
		{
			// Rewritten on every stay step, so the level follows the actor's traversal position.
			charAnim.SetAnimFloat("GroundCondition", m_conditionCurve.Evaluate(GetTraversalPercentage()));
			charAnim.SpecificSlipperyDriftFactor = m_slipperyDriftFactor;
		}
	}

	protected override void OnTriggerExit( Collider other )
	{
		base.OnTriggerExit( other );

		if (m_skippedActor)
		{
			return;
		}
			
		// cleanup so that next frame we have a clean slate
		CharacterAnimBase charAnim = m_currentTriggeringObj.GetComponent<CharacterAnimBase>();
		if (charAnim != null && charAnim.m_usesGroundConditions)
		{
			charAnim.SetAnimFloat("GroundCondition", 0.0f);
			// 1 matches the field default, treated as neutral drift.
			charAnim.SpecificSlipperyDriftFactor = 1.0f;
			charAnim.ActiveGroundConditionTrigger = null;
		}
	}

	/// <summary>
	/// Carries the previous key's position between loop iterations, so the first key draws no line.
	/// </summary>
	private Vector3 m_prevKeyPos = Vector3.zero;
	public override void OnDrawGizmos()
	{
		base.OnDrawGizmos();

		Gizmos.color = Color.white;

		// key visualization
		for (int i = 0; i < m_conditionCurve.keys.Length; ++i)
		{
			Keyframe keyframe = m_conditionCurve.keys[i];

			float kx = GetPercentagePosition(keyframe.time);
			// Example: key value 0.5 with max depth 0.4 draws the sphere 0.2 above the trigger
			// origin.
			float ky = transform.position.y + (keyframe.value * m_maxSnowDepth);
			float kz = transform.position.z;

			Vector3 kp = new Vector3(kx, ky, kz);
			Gizmos.DrawSphere(kp, 0.15f);

			// draw lines to represent a level between key segments
			if (i > 0)
			{
				Gizmos.DrawLine(kp, m_prevKeyPos);
			}

			m_prevKeyPos = kp;
		}
	}
}
