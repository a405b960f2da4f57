/*
 * A toggle-deactivated ability that reports CanUse as true only while its timer is not running.
 * Activating and deactivating both restart that timer, so each toggle blocks reuse until the timer
 * stops.
 */
using UnityEngine;

public class SpiritRevealAbility : Ability
{
	public SpiritRevealAbility()
	{
		m_deactivationType = DeactivationType.Toggle;
	}
	
	public override void Update(GameObject obj)
	{
		base.Update (obj);
	}
	
	public override bool CheckActivateConditions(GameObject obj)
	{
		if( !CanUse() )
			return false;

        return false;
	}
	
	protected override void OnActivate()
	{
		m_timer.StartTiming();
	}
	
	protected override void OnDeactivate()
	{
		m_timer.StartTiming();
	}
	
	protected override void OnReady()
	{
		base.OnReady();
	}
	
	public override AbilityType GetAbilityType()
	{
		return Ability.AbilityType.SpiritReveal;
	}
	
	public override bool CanUse()
	{
		if(!m_timer.IsTiming())
			return true;
		
		return false;
	}
}
