using UnityEngine;

/// <summary>
/// Safety Ramp trigger allows us to control a health regeneration curve for the player.
/// </summary>
public class SafetyRampTrigger : RampTrigger, IDebugInfoPublisher
{
	/// <summary>
	/// Sampled with the actor's traversal percentage, so keys are expected between 0 and 1.
	/// </summary>
	public AnimationCurve m_recoveryCurve = null;			// Curve to represent recovery rate during testing period (Over seconds)
	public bool m_applyRecovery = false;					// Toggles Recovery rate
	public bool m_ignoreWind = false;						// Player should be ignored by the WindZone while in this trigger.
	
	protected override void Start ()
	{
		base.Start();
	}
	
	protected override void Update()
	{
		base.Update();
		
		UpdateRecovery();
	}
	
	/// <summary>
	/// Call this every frame to update recovery rate.
	/// </summary>
	public void UpdateRecovery()
	{
		// Ramp not currently used, skip further steps
		if (LocalActorsInsideCount < 1) return;
		
		// Get traversal percentage
		float traversalPercentage = GetTraversalPercentage();
		
		// Process ramping
		SetRamp(traversalPercentage);

	}

	public void ReportDebugInfo(DebugInfo dbg)
	{
		float traversalPercentage = GetTraversalPercentage();
		float recoveryRate = m_recoveryCurve.Evaluate(traversalPercentage);
		dbg.AddField("Regen", recoveryRate, 2);
		dbg.AddField("Actors", LocalActorsInsideCount, Color.cyan, false);
		foreach (GameObject go in m_actorsInside)
		{
			if (go != null && go.GetComponent<Health>() != null)
			{
				dbg.AddField("   ", go.name);
			}
		}
	}

	void Reset () 
	{		
		// Actor tracking keeps m_actorsInside filled, so SetRamp heals everyone inside instead of
		// only the last triggering object.
		m_trackActors = true;
	}
	
	/// <summary>
	/// Calls OnTriggerEnter to trigger the Safety Ramp Trigger
	/// whenever its parent is activated.
	/// </summary>
	protected override void OnEnable()
	{
		Transform parent = transform.parent;
		if (parent != null && parent.gameObject.collider != null)
		{
			OnTriggerEnter(parent.gameObject.collider);
		}
	}
	
	public override void SetRamp(float lerp)
	{
		// Without a curve, no regeneration is applied.
		if (m_recoveryCurve != null)
		{
			// Get recovery rate from curve
			float recoveryRate = m_recoveryCurve.Evaluate(lerp);
			
			// Determine wether to apply to all registered characters or a singular character
			if (m_trackActors)
			{
				foreach (GameObject triggeredActor in m_actorsInside)
				{
					if (triggeredActor == null)
						continue;
					
					Health actorHealth = triggeredActor.GetComponent<Health>();
					if (actorHealth)
					{
						DamageDef regen = new DamageDef("Regen");
						regen.Damagetype = DamageType.Regen;
						regen.DamagePerSecond = recoveryRate;
						// The rate is per second, scaled to this frame. A rate of 6 at 60 frames
						// per second gives 0.1 per frame.
						actorHealth.GiveDamage(this.gameObject, regen, recoveryRate * Time.deltaTime);
					}
				}
			}
			else if (m_currentTriggeringObj != null)
			{
				Health actorHealth = m_currentTriggeringObj.GetComponent<Health>();
				if (actorHealth)
				{
					DamageDef regen = new DamageDef("Regen");
					regen.Damagetype = DamageType.Regen;
					regen.DamagePerSecond = recoveryRate;
					actorHealth.GiveDamage(this.gameObject, regen, recoveryRate * Time.deltaTime);
				}
			}	
		}
	}
	
	protected override void OnTriggerEnter(Collider other)
	{
		base.OnTriggerEnter(other);
		
		if (m_skippedActor) return;
		
		// Inform current actor that he is in wind safety
		if (m_ignoreWind && m_currentTriggeringObj != null)
		{
			CharacterAnimBase ac = m_currentTriggeringObj.GetComponent<CharacterAnimBase>();
			if (ac != null)
			{
				ac.InWindSafety = true;
			}
		}
	}
	
	protected override void OnTriggerExit(Collider other)
	{
		base.OnTriggerExit(other);
		
		if (m_skippedActor) return;

		// Inform current actor that he is no longer in wind safety
		if (m_ignoreWind)
		{
			CharacterAnimBase ac = m_currentTriggeringObj.GetComponent<CharacterAnimBase>();
			if (ac != null)
			{
				ac.InWindSafety = false;
			}
		}
	}
}
