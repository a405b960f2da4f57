using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Manslayer AI: pursues its target, swipes at it within reach and throws rolling fireballs from farther away.
/// </summary>
public class ManslayerAI : NonPlayerAI
{
	public float m_attackRange = 1.0f;				// swipe reach
	public float m_fireballRange = 6.0f;			// a target closer than this (but out of reach) gets a fireball
	public float m_fireballInterval = 4.0f;			// time between two fireballs
	public GameObject m_rollingFireballPrefab = null;

	private ManslayerAnimController m_manslayerAnimCtrl;
	private Timer m_fireballTimer;

	public override List<string> GetAIStateNames()
	{
		List<string> names = new List<string>();
		for (ManslayerAIStateID state = ManslayerAIStateID.PURSUE; state <= ManslayerAIStateID.AUTOMATON; state++)
		{
			names.Add(state.ToString());
		}
		return names;
	}

	protected override void Start()
	{
		base.Start();

		m_aiEnabled = true;
		m_manslayerAnimCtrl = m_animCtrl as ManslayerAnimController;

		m_fireballTimer = new Timer();
		m_fireballTimer.StartTiming();

		AddState((int)ManslayerAIStateID.PURSUE, new NonPlayerAIPursueState((int)ManslayerAIStateID.PURSUE, gameObject));
		AddState((int)ManslayerAIStateID.AUTOMATON, new BaseAIAutomatonState((int)ManslayerAIStateID.AUTOMATON, gameObject));
		GotoState((int)ManslayerAIStateID.PURSUE);
	}

	public override bool IsInAutomatonState()
	{
		return IsInState((int)ManslayerAIStateID.AUTOMATON);
	}

	protected override void Update()
	{
		base.Update();

		if (!m_aiEnabled || IsDead || ProhibitAttack || !IsInState((int)ManslayerAIStateID.PURSUE))
		{
			return;
		}

		GameObject target = GetCurrentTarget();
		if (target == null || m_manslayerAnimCtrl.SwipeAttacking)
		{
			return;
		}

		float distSq = (target.transform.position - transform.position).sqrMagnitude;
		if (distSq < MathUtils.Square(m_attackRange))
		{
			Attack();
		}
		else if (m_rollingFireballPrefab != null && distSq < MathUtils.Square(m_fireballRange) &&
		         IsFacingTarget(target.transform) && m_fireballTimer.IsRunElapsed(m_fireballInterval))
		{
			m_manslayerAnimCtrl.SetAnimFlag(ManslayerAnimController.PARAM_FIREBALL, true);
			m_fireballTimer.StartTiming();
		}
	}

	public override void OnAnimationEventFired(BasicAnimation animationObj, AnimEventArgs args)
	{
		base.OnAnimationEventFired(animationObj, args);

		// The swipe lands: hurt the target if it is still within reach
		if (args.m_param == ManslayerAnimController.EVENT_SWIPE_KNOCKBACK)
		{
			GameObject target = GetCurrentTarget();
			if (target != null && m_damageDef != null &&
			    (target.transform.position - transform.position).sqrMagnitude < MathUtils.Square(m_attackRange))
			{
				Health health = target.GetComponent<Health>();
				if (health != null)
				{
					health.GiveDamage(gameObject, m_damageDef, m_damageDef.InitialDamage);
				}
			}
		}
	}

	/// <summary>
	/// Spawns a rolling fireball at the given point, heading the way we face.
	/// </summary>
	public void ThrowRollingFireball(Vector3 position)
	{
		if (m_rollingFireballPrefab == null)
		{
			Logging.LogWarning("ManslayerAI: no rolling fireball prefab set on " + gameObject.name);
			return;
		}

		GamestateManager.Instance.InstantiateObject(m_rollingFireballPrefab, position, transform.rotation);
	}
}
