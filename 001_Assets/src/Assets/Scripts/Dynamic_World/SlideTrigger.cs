using UnityEngine;

/// <summary>
/// Slide Trigger
/// </summary>
public class SlideTrigger : DirectionalTrigger 
{	
	public AnimationCurve m_accelerationCurve = null;		// Custom acceleration curve
	
	public SlideType m_slideType = SlideType.Both;			// What can slide on this trigger?
	
	public float m_accelerationFactor = 10.0f;				// Acceleration Factor (How much does the curve affect the sliding)
	
	/// <summary>
	/// Stays in effect on the actor until it leaves the trigger, where it is reset to 1.
	/// </summary>
	public float m_groundCheckModifier = 1.0f;				// Ground Check Modifier, default is 1.0f, override if you want the sliding to
															// jump upon reaching the end of a slide or slide further into a pit.

	public float m_overrideBackslideDelay = -1.0f;			// Used to override the backslide delay for specific instances.

	public bool m_doSlipperyOnExit = true;					// Leaving the trigger will slip player off the slide
	
	void Reset()
	{
		m_shape = TriggerShape.Box;
		m_triggerColor = new Color(0.45f, 0.45f, 0.9f, 0.4f);
		m_trackActors = true;
		
		// The default curve is a constant 1 from 0 to 1.
		m_accelerationCurve = new AnimationCurve();
		m_accelerationCurve.AddKey(0.0f, 1.0f);
		m_accelerationCurve.AddKey(1.0f, 1.0f);
	}
	
	/// <summary>
	/// Forward slide. It applies only to Crouch or Both triggers and is skipped while the Turn flag
	/// is set.
	/// </summary>
	void Process()
	{
		// Crouch sliding trigger
		if (m_slideType != SlideType.Crouch && m_slideType != SlideType.Both) 
			return;

		CharacterAnimBase animController = m_currentTriggeringObj.GetComponent<CharacterAnimBase>();
		if (!animController) 
			return;
		
		if (animController.GetAnimFlag("Turn"))
			return;
		
		animController.ActiveSlideTrigger = this;

		animController.SetAnimFlag("Sliding", true);
		
		if (animController.m_canBackslide)
		{
			animController.SetAnimFlag("Backsliding", false);
		}
		animController.SlideWasBackwards = false;

		// Set ground check modifier, used for pit sliding
		ActorController actor = m_currentTriggeringObj.GetComponent<ActorController>();
		if (actor)
		{
			actor.GroundCheckModifier = m_groundCheckModifier;
		}
	}
	
	void ProcessInverse()
	{
		// Back sliding trigger
		if (m_slideType != SlideType.BackSliding && m_slideType != SlideType.Both) 
			return;

		CharacterAnimBase animController = m_currentTriggeringObj.GetComponent<CharacterAnimBase>();
		if (!animController || !animController.m_canBackslide) 
			return;
		
		animController.ActiveSlideTrigger = this;
		
		if (animController.ShouldBackslide)
		{
			// Set delay override if needed
			animController.BackslideDelay = (m_overrideBackslideDelay < 0f) ? animController.m_backslideDelay : m_overrideBackslideDelay;
			
			// Only start back slide timer if we're not already in sliding state,
			// predicted falling or dangling.
			if (!animController.IsInSlideState())
			{
				// A falling actor backslides immediately. A grounded actor waits for the delay
				// timer, and a dangling actor does neither.
				if (animController.IsFalling)
				{
					animController.SetAnimFlag("Backsliding", true);
					animController.SlideWasBackwards = true;
				}
				else if (!animController.IsDangling)
				{
					animController.StartBackslideDelayTimer();
				}
			}
		
			animController.SetAnimFlag("Sliding", false);
		}
		else
		{
			animController.SetAnimFlag("Sliding", false);
			animController.SetAnimFlag("Backsliding", false);
		}
	}
	
	protected override void OnTriggerEnter(Collider other)
	{
		base.OnTriggerEnter(other);
		
		if (m_skippedActor) return;
		
		// Entry only starts a forward slide. Backsliding is evaluated once the actor stays inside.
		if (CheckDirection())
		{
			Process();
		}
	}
	
	protected override void OnTriggerStay(Collider other)
	{
		base.OnTriggerStay(other);
		
		if (m_skippedActor) return;
		
		if (CheckDirection())
		{
			Process();
		}
		else
		{
			ProcessInverse();
		}
	}
	
	protected override void OnTriggerExit(Collider other)
	{
		base.OnTriggerExit(other);
		
		if (m_skippedActor) return;

		CharacterAnimBase animController = m_currentTriggeringObj.GetComponent<CharacterAnimBase>();
		if (!animController) 
			return;
		
		// Turn off backslide delay timer
		animController.StopBackslideDelayTimer();
		
		// Reset ground check modifier
		ActorController actor = m_currentTriggeringObj.GetComponent<ActorController>();
		if (actor)
		{
			actor.GroundCheckModifier = 1.0f;
		}
		
		// This clears whichever slide trigger is active on the controller, not only this one.
		if (animController.ActiveSlideTrigger != null)
		{
			animController.ActiveSlideTrigger = null;
			animController.SetAnimFlag("Sliding", false);
			if (animController.m_canBackslide)
			{
				animController.SetAnimFlag("Backsliding", false);
			}
		}
	}
}
