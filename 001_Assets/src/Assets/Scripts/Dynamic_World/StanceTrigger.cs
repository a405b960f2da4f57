using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Allows Controlling which stance to force a character into, 
/// enter, stay, or after exiting the trigger.
/// </summary>
public class StanceTrigger : DirectionalTrigger {
	
	public CharacterStance m_requiredStance;				// Required stance to activate.
	public CharacterStance m_stanceOnExit;					// Stance expected once the actor has left the trigger.

	public float m_delayTime = 0.1f;						// Use this delay to set the delay time before  the stance should be changed.
	
	public bool m_governSpeedOnExit = false;		
	public float m_speedGovernorTime = 1.0f;					// Used to modify Speed Governer time
	public AnimationCurve m_speedGovernorCurve = AnimationCurve.Linear(0.0f, 0.25f, 1.0f, 1.0f);	// Used to modify Speed Governer curve
	
	/// <summary>
	/// Actors that entered and still need the exit stance handed back once they are outside the
	/// trigger.
	/// </summary>
	protected List<CharacterAnimBase> m_stanceActors = null; // Used in case if character is still updating catching and falling;
	
	protected Timer m_delayTimer = null;
	public CharacterAnimBase m_timedActor = null;
	
	protected override void Start ()
	{
		base.Start();
		
		m_stanceActors = new List<CharacterAnimBase>();
		m_delayTimer = new Timer();
	}
	
	void Reset()
	{
		m_shape = TriggerShape.Box;
		m_triggerColor = new Color(0.15f, 0.6f, 0.65f, 0.4f);
	}

	protected override void Update()
	{
		base.Update();
		
		// One shared timer serves every actor. Only m_timedActor, the last actor the timer was
		// started for, gets the delayed stance hand-over.
		if (m_delayTimer.IsRunElapsed(m_delayTime))
		{
			// Hand over control to controller on the next update.
			if (m_timedActor != null && m_timedActor.CurrentStance != m_requiredStance)
			{
				m_timedActor.SetAnimFlag("Stance", true);
			}
			
			// Stop this timer
			m_delayTimer.StopTiming();
		}
		
		// Actors in the list that are no longer inside the trigger
		for (int i = 0; i < m_stanceActors.Count; i++)
		{			
			CharacterAnimBase animController = m_stanceActors[i];

			if (animController != null && m_actorsInside.IndexOf(animController.gameObject) < 0)
			{
				if (animController.CurrentStance != m_stanceOnExit)
				{
					// Hand over control to controller on the next update.
					animController.SetAnimFlag("Stance", true);
				
					// Remove from list
					m_stanceActors.Remove(animController);
					--i;
				}
			}
		}

	}
	
	protected override void OnTriggerEnter(Collider other)
	{
		base.OnTriggerStay(other);
		
		if (m_skippedActor) return;
		
		ProcessStance();

		CharacterAnimBase animController = m_currentTriggeringObj.GetComponent<CharacterAnimBase>();
		// The list is null until Start runs. The IndexOf check keeps an actor from being added
		// twice.
		if (animController != null && m_stanceActors != null && m_stanceActors.IndexOf(animController) < 0)
		{
			m_stanceActors.Add(animController);
		}
	}
	
	protected override void OnTriggerStay(Collider other)
	{
		base.OnTriggerStay(other);
		
		if (m_skippedActor) return;
		
		ProcessStance();
	}
	
	protected void ProcessStance()
	{	
		CharacterAnimBase animController = m_currentTriggeringObj.GetComponent<CharacterAnimBase>();
		if (animController != null && CheckDirection())
		{
			animController.ProhibitStanceChange = true;			
			animController.ActiveStanceTrigger = this;
			
			// Toggle timer to delay transition, if timer is not in progress already
			if (!m_delayTimer.IsTiming() && animController.CurrentStance != m_requiredStance)
			{
				m_timedActor = animController;
				m_delayTimer.StartTiming();
			}
			
		}
	}
	
	protected override void OnTriggerExit(Collider other)
	{
		base.OnTriggerExit(other);
		
		if (m_skippedActor) return;

		CharacterAnimBase animController = m_currentTriggeringObj.GetComponent<CharacterAnimBase>();
		if (animController)
		{
			animController.ProhibitStanceChange = false;
			animController.ActiveStanceTrigger = null;
			if (animController.CurrentStance != m_stanceOnExit)
			{		
				// Hand over control to controller on the next update.
				animController.SetAnimFlag("Stance", true);
			}

			if (m_governSpeedOnExit)
			{
				// A negative time disables speed governing even when m_governSpeedOnExit is set.
				if (m_speedGovernorTime >= 0.0f)
				{
					animController.StartGoverningSpeed(m_speedGovernorTime, m_speedGovernorCurve);
				}
			}
		}
	}

	/// <summary>
	/// Releases the stance lock on actors still inside so they are not left locked when the trigger
	/// is disabled.
	/// </summary>
	protected override void OnDisable ()
	{
		if (LocalActorsInsideCount == 0)
		{
			base.OnDisable ();
			return;
		}
		foreach (GameObject go in m_actorsInside)
		{
			if (go == null) continue;
			
			CharacterAnimBase animController = go.GetComponent<CharacterAnimBase>();
			if (animController)
			{
				animController.ProhibitStanceChange = false;
				animController.ActiveStanceTrigger = null;
			}
		}
		base.OnDisable ();
	}
}
