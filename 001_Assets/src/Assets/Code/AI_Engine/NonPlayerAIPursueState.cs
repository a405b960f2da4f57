using UnityEngine;

/// <summary>
/// AI state of a non-player AI running after its current target.
/// </summary>
public class NonPlayerAIPursueState : AIState
{
	#region member data

	protected NonPlayerAI m_nonPlayerAI;
	protected CharacterAnimBase m_animCtrl;

	#endregion


	#region Constructor

	public NonPlayerAIPursueState(int stateId, GameObject obj) :
		base(stateId, obj)
	{
		m_nonPlayerAI = m_actor.GetComponent<NonPlayerAI>();
		m_animCtrl = m_actor.GetComponent<CharacterAnimBase>();
	}

	#endregion


	#region State-related functions

	public override void OnEnter(int previousStateID = -1)
	{
		base.OnEnter(previousStateID);

		// Pursue at full speed on a fresh path
		m_nonPlayerAI.ClampSpeed = 1.0f;
		m_nonPlayerAI.ShouldUpdatePath = true;
	}

	public override void OnUpdate()
	{
		base.OnUpdate();

		GameObject target = m_nonPlayerAI.GetCurrentTarget();
		if (target == null)
		{
			m_nonPlayerAI.StopMoving();
			return;
		}

		Vector3 destination = target.transform.position;
		destination.x += m_nonPlayerAI.PursuitOffset;

		m_nonPlayerAI.MoveToPoint(destination);
		m_nonPlayerAI.UpdateDestination();
	}

	#endregion
}
