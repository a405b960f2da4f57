/*
 * Holds the fox-specific AI states. A shared base caches the CompanionAI and FoxAnimController
 * components, and the follow state extends the partner follow state to let the fox sit. Cuddle,
 * petting and defend each clamp speed to 1 on entry, then re-target MoveToPoint and call
 * UpdateDestination every update. Petting and defend switch back to following by themselves, while
 * cuddle stays until wind cover ends in CompanionAI.
 */
using UnityEngine;

//This is the parent class for all Companion AI States
public class CompanionAIState : AIState 
{
	/// <summary>
	/// Looked up once in the constructor from the actor object and shared by all derived states.
	/// </summary>
	protected CompanionAI m_companionAI = null;
	protected FoxAnimController m_foxAnimCtrl = null;
	
	public CompanionAIState(int stateId, GameObject obj) : base(stateId,obj)
	{
		m_companionAI 	= m_actor.GetComponent<CompanionAI>();
		m_foxAnimCtrl 	= m_actor.GetComponent<FoxAnimController>();
	}
}


public class CompanionAIFollowState : PartnerAIFollowState
{
	protected CompanionAI m_companionAI = null;
	protected FoxAnimController m_foxAnimCtrl = null;
	
	public CompanionAIFollowState(int stateId, GameObject obj) : base(stateId,obj)
	{
		// Taken from the base follow state's fields rather than GetComponent; null if the types
		// differ.
		m_companionAI 	= m_partnerAI as CompanionAI;
		m_foxAnimCtrl 	= m_animCtrl as FoxAnimController;
	}

	public override void OnEnter(int previousStateID = -1) 
	{
		base.OnEnter(previousStateID);
	
		m_foxAnimCtrl.AllowSitting	= true;
		// While following, the fox may sit after the configured follow sit time.
		m_foxAnimCtrl.TimeToSit		= m_companionAI.m_followSitTime;
	}
}


// Moves behind the partner and cuddles up while she shelters from the wind.
public class CompanionAICuddleState : CompanionAIState 
{
	public CompanionAICuddleState(int stateId, GameObject obj) : base(stateId,obj){}
	
	
	public override void OnEnter(int previousStateID = -1) 
	{
		base.OnEnter(previousStateID);
		m_companionAI.ClampSpeed = 1f;

		// Only fills an empty match bone, so a transform already set by simple petting is kept.
		if(m_foxAnimCtrl.CuddleMatchBone == null)
		{	
			GirlAnimController girlController = m_companionAI.PartnerAnimCtrl as GirlAnimController;
			if (girlController)
			{		
				m_foxAnimCtrl.CuddleMatchBone = girlController.m_cuddleMatchBone;
			}
		}
	}
	
	public override void OnUpdate()
	{
		base.OnUpdate();
		// Targets a point m_cuddleApproachDistance behind the partner, recomputed every frame so
		// it tracks her. Example: 0.25 means a quarter unit opposite her forward.
		m_companionAI.MoveToPoint(m_companionAI.Partner.transform.position + m_companionAI.Partner.transform.forward * -m_companionAI.m_cuddleApproachDistance);
		m_companionAI.UpdateDestination();
	}

	/// <summary>
	/// Sets Cuddle on both characters; the state is left only when CompanionAI sees wind cover end.
	/// </summary>
	public override void OnReachedDestination(bool arriving)
	{
		m_foxAnimCtrl.SetAnimFlag("Cuddle",true);
		m_companionAI.PartnerAnimCtrl.SetAnimFlag("Cuddle",true);
		FidgetManager fidgetManager = m_companionAI.GetComponent<FidgetManager>();
		if (fidgetManager != null)
		{
			fidgetManager.RestoreFromAI();
		}
	}
}

// Moves in front of the partner to be petted, then returns to following.
public class CompanionAIPettingState : CompanionAIState 
{
	public CompanionAIPettingState(int stateId, GameObject obj) : base(stateId,obj){}
	
	
	public override void OnEnter(int previousStateID = -1) 
	{
		base.OnEnter(previousStateID);
		m_companionAI.ClampSpeed = 1f;
		m_foxAnimCtrl.SetAnimFlag("PetBeckon",true);

		if(m_foxAnimCtrl.CuddleMatchBone == null)
		{	
			GirlAnimController girlController = m_companionAI.PartnerAnimCtrl as GirlAnimController;
			if (girlController)
			{		
				m_foxAnimCtrl.CuddleMatchBone = girlController.transform;
			}
		}
	}
	
	public override void OnUpdate()
	{
		base.OnUpdate();
		// Approaches a point in front of the partner until within horizontal range, then finishes
		// directly without waiting for path arrival.
		if (m_companionAI.HorizontalDistanceToPartner > m_companionAI.m_pettingApproachDistance)
		{
			m_companionAI.MoveToPoint(m_companionAI.Partner.transform.position + m_companionAI.Partner.transform.forward * m_companionAI.m_pettingApproachDistance);
			m_companionAI.UpdateDestination();
		}
		else
		{
			OnReachedDestination(true);
		}
	}

	public override void OnReachedDestination(bool arriving)
	{
		m_foxAnimCtrl.SetAnimFlag("Pet",true);
		m_companionAI.PartnerAnimCtrl.SetAnimFlag("Pet",true);
		// Switches back to follow in the same call, so the Pet flags are raised once per petting.
		m_companionAI.GotoFollowState();
		FidgetManager fidgetManager = m_companionAI.GetComponent<FidgetManager>();
		if (fidgetManager != null)
		{
			fidgetManager.RestoreFromAI();
		}
	}
}

// Seeks out the closest nearby threat and bites it, returning to follow when no threats remain.
public class CompanionAIDefendState : CompanionAIState 
{
	public CompanionAIDefendState(int stateId, GameObject obj) : base(stateId,obj){}
	
	
	public override void OnEnter(int previousStateID = -1) 
	{
		base.OnEnter(previousStateID);

		m_companionAI.ClampSpeed = 1f;
		// Growl fires once, on entering DEFEND.
		GameEventManager.Instance.FireEvent(GameEvent.WolfGrowl,null,GameEventManager.DefaultGameEventArgs);
	}
	
	
	public override void OnUpdate()
	{
		base.OnUpdate();
		
		// Do checking for threats
		if (!m_companionAI.SearchForThreats())
		{
			m_companionAI.GotoState((int)PartnerAIStateID.FOLLOW);
			return;
		}

		if (m_companionAI.ClosestThreat)
		{
			m_companionAI.MoveToPoint(m_companionAI.ClosestThreat.transform.position);
			m_companionAI.EliminateThreat();
		}
		
		m_companionAI.UpdateDestination();	
	}
	
	/// <summary>
	/// The bite lands on the animation's AttackEvent, not in OnUpdate, so damage is timed to the
	/// attack animation.
	/// </summary>
	public override void OnAnimationEventFired(string paramName)
	{
		switch(paramName)
		{
		case "AttackEvent":
			GameEventManager.Instance.FireEvent(GameEvent.WolfAttack,null,GameEventManager.DefaultGameEventArgs);
			m_companionAI.BiteEnemy();
			break;
		default: break;
		}
	}
}
