/*
 * Drives a cooldown-gated ability from a per-frame Update. In Timer mode a passing
 * CheckActivateConditions turns it on, m_maxTimeActive turns it off, and OnReady stops the timer
 * so CanUse is true again. In Toggle mode each passing check flips it on or off, but Activate
 * refuses while the timer is still running.
 */
using UnityEngine;

public abstract class Ability
{
	
	private bool m_active;
	protected DeactivationType m_deactivationType;
	
	public abstract AbilityType GetAbilityType();
	
	protected enum DeactivationType
	{
		Timer = 0,
		Toggle
	};
	
	public enum AbilityType
	{
		SpiritReveal
	};
	
	private float m_maxTimeActive = 5.0f;
	private float m_useDelay = 2.0f;
	
	protected Timer m_timer = new Timer();

	// Use this for initialization
	protected Ability () {
	
	}
	
	public virtual void Update (GameObject obj)
	{
		if (m_deactivationType == DeactivationType.Timer)
		{
			if (CheckActivateConditions(obj))
			{
				Activate();
			}
			
			if (m_active && m_timer.IsRunElapsed(m_maxTimeActive))
			{
				Deactivate();
			}
			else if(m_timer.IsRunElapsed(m_maxTimeActive + m_useDelay))
			{
				OnReady();
			}
		}
		else if (m_deactivationType == DeactivationType.Toggle)
		{
			if (m_timer.IsRunElapsed(m_useDelay))
			{
				m_timer.StopTiming();
			}
			
			if (CheckActivateConditions(obj))
			{
				if (m_active)
				{
					Deactivate();
				}
				else
				{
					Activate();
				}
			}
		}
	}
	
	public bool IsActive ()
	{
		return m_active;
	}
	
	public virtual bool CanUse()
	{
		return (!IsActive() && !m_timer.IsTiming());
	}
	
	public virtual bool CheckActivateConditions (GameObject obj)
	{
		return false;
	}
	
	protected void Deactivate ()
	{
		m_active = false;
		OnDeactivate();
	}
	
	protected void Activate ()
	{
		if (m_timer.IsTiming())
		{
			return;
		}
		
		m_timer.StartTiming();
		m_active = true;
		
		OnActivate();
	}
	
	protected virtual void OnActivate ()
	{
		
	}
	
	protected virtual void OnDeactivate ()
	{
		
	}
	
	protected virtual void OnReady ()
	{
		m_timer.StopTiming();
	}
}
