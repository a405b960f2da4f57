using UnityEngine;

/// <summary>
/// A simple class for recording health, and taking damage.
/// </summary>
public class Health : MonoBehaviour
{
	/// <summary>
	/// How much health does this guy have to start with.
	/// </summary>
	public int 			m_fullHealth		= 100;
	
	/// <summary>
	/// Stored as float although m_fullHealth is int, so fractional damage accumulates.
	/// </summary>
	private float 		m_currentHealth 	= 0;					// Private, so we can get it via property calls.
	
	/// <summary>
	/// Last attacker to damage this character.
	/// </summary>
	protected GameObject m_lastAttacker		= null;
	/// <summary>
	/// Last DamageDef used to damage us.
	/// </summary>
	protected DamageDef	 m_lastDamageDef	= null;
	/// <summary>
	/// How much damage the last damage did.
	/// </summary>
	protected float		 m_lastDamageAmount	= 0;
	/// <summary>
	/// Frame we were last damaged on
	/// </summary>
	protected int		 m_lastDamageFrame	= 0;
	/// <summary>
	/// Flags of the various damage types we are immune to
	/// </summary>
	protected int 		 m_immunityFlags	= 0;
	
	/// <summary>
	/// DEBUG Variable used to get additional health debug info.
	/// </summary>
	protected ConsoleVariable m_debugHealth = null;

	#region Monobehavior Methods
	// Use this for initialization
	protected virtual void Start ()
	{
		// Start fills health to full, overwriting any value set earlier.
		ResetHealth();
		// Created only here, so GiveDamage must not run before Start.
		m_debugHealth = new ConsoleVariable("debughealth");
	}
	
	// Update is called once per frame
	protected virtual void Update ()
	{
	}
	#endregion
	
	#region Functional where needed
	/// <summary>
	/// Gets or sets the current health (flat representation).  Note, this gives you the actual health you have, not the percentage of it.
	/// </summary>
	/// <value>
	/// The current health.
	/// </value>
	public virtual float CurrentHealth
	{
		get
		{
			return m_currentHealth;
		}
		set
		{
			// Unclamped, and it never sends OnDeath.
			m_currentHealth = value;
		}	
	}
	
	
	/// <summary>
	/// Gets the current health as a percentage of max.
	/// </summary>
	/// <value>
	/// The percentage.
	/// </value>
	public virtual float CurrentPct
	{
		get
		{
			// E.g. 25 of 100 gives 0.25. A full health of zero or less reports 1.
			return m_fullHealth > 0.0f ? m_currentHealth / m_fullHealth : 1.0f;
		}
		set
		{
			// Clamped to 0..1 first, e.g. 1.5 sets full health and -0.2 sets zero.
			m_currentHealth = Mathf.Clamp01( value ) * (float)m_fullHealth;
		}
	}
	
	/// <summary>
	/// Resets the health.
	/// </summary>
	public virtual void ResetHealth()
	{
		m_currentHealth 	= m_fullHealth;
	}
	
	/// <summary>
	/// Gets a value indicating whether this <see cref="Health"/> is dead.
	/// </summary>
	/// <value>
	/// <c>true</c> if dead; otherwise, <c>false</c>.
	/// </value>
	public virtual bool IsDead
	{
		get
		{
			// Zero counts as dead, as does any negative value.
			return m_currentHealth <= 0;
		}
	}
	
	/// <summary>
	/// This function responds to someone or something killing me.  Default behaviour is to do nothing.
	/// </summary>
	/// <param name='attacker'>
	/// Attacker.
	/// </param>
	/// <param name='def'>
	/// Definition.
	/// </param>
	public virtual void Killed( GameObject attacker, DamageDef def )
	{
		// Do nothing.
	}
	
	/// <summary>
	/// Applies the damage doing no bonus checks or logic.
	/// </summary>
	/// <param name='dmg'>
	/// Dmg.
	/// </param>
	public virtual void ApplyDamage( float dmg )
	{	
		// Skips immunity and same-frame checks. Sends OnDeath on every call that leaves health at
		// or below zero, even if already dead, and a negative dmg heals.
		m_currentHealth -= dmg;
		if (m_currentHealth <= 0)
		{
			this.SendMessage( "OnDeath" );
		}
	}
	
	/// <summary>
	/// Used to check to see if we are immune to the given damage type
	/// </summary>
	/// <returns>
	/// True if we can take damage, else false
	/// </returns>
	/// <param name='dmgDef'>
	/// The damage definition in question
	/// </param>
	public virtual bool CanTakeDamageFrom( DamageDef dmgDef )
	{
		// C# masks an int shift count to 5 bits, matching the & 0x1f used when immunity is set.
		// E.g. type 33 tests bit 1.
		if( ( m_immunityFlags & ( 1 << (int)dmgDef.Damagetype ) ) != 0 )
		{
			return false;
		}
		return true;
	}
	
	/// <summary>
	/// Give damage from a given attacker, using the given DamageDef.
	/// </summary>
	/// <returns>
	/// True if damage was given, false if we could not apply the damage.
	/// </returns>
	/// <param name='attacker'>
	/// The Attacker.
	/// </param>
	/// <param name='dmgDef'>
	/// Our Damage Definition.
	/// </param>
	/// <param name='dmg'>
	/// The Damage Amount.
	/// </param>
	public virtual bool GiveDamage( GameObject attacker, DamageDef dmgDef, float dmg )
	{
		if( !CanTakeDamageFrom(dmgDef) )
		{
			return false;
		}
		
		// Zero, negative and tiny amounts are rejected, so this path can never heal.
		if( dmg < 0.00001f )
		{
			return false;
		}
		
		bool frame = ( m_lastDamageFrame == Time.frameCount );					// True if we are in the same frame tick as our last damage.
		// Only a repeat of the same DamageDef in one frame is dropped; different definitions in
		// the same frame all apply.
		bool def = ( m_lastDamageDef == dmgDef );								// True if our last definition was the same as this damage.
		
		/*
		 * If we are being given damage in the same frame by the same type, then we can stop.  This was done so
		 * that collider based damage calculations in close proximity wouldn't be colored.  This doesn't
		 * prevent damage from two damage sources, however.
		 */
		
		if( frame && def )
		{
			return false;
		}
		
		// Recorded before ApplyDamage because its debug log reads m_lastAttacker; a null attacker
		// throws there when debughealth is on.
		m_lastAttacker 		= attacker;
		m_lastDamageDef		= dmgDef;
		m_lastDamageAmount 	= dmg;
		m_lastDamageFrame	= Time.frameCount;
		ApplyDamage( dmgDef, dmg );
		
		return true;
	}
	
	/// <summary>
	/// Applies the damage.
	/// </summary>
	/// <param name='type'>
	/// Type.
	/// </param>
	/// <param name='dmg'>
	/// Dmg.
	/// </param>
	protected virtual void ApplyDamage( DamageDef type, float dmg )
	{
		if( m_debugHealth.Integer > 0 )
		{
			Logging.LogInEditor( "Damage: " + this.gameObject.name + " took " + dmg + " damage from " + type.ToString() + " by " + m_lastAttacker.name );
		}
		
		// OnDeath is sent only on the alive-to-dead transition, not on further hits.
		bool wasAlive		= m_currentHealth > 0;
		m_currentHealth 	-= dmg;
		if (wasAlive && m_currentHealth <= 0)
		{
			this.SendMessage( "OnDeath" );
		}
	}
	#endregion
	
	#region Getters for Values
	/// <summary>
	/// Retrieves data about the last damage you took from someone.
	/// </summary>
	/// <param name='obj'>
	/// Object that did the last damage
	/// </param>
	/// <param name='def'>
	/// Definition used for that damage.
	/// </param>
	/// <param name='dmg'>
	/// Amount of damage that was done.
	/// </param>
	/// <param name='frame'>
	/// Frame the damage was done on.
	/// </param>
	public void GetLastDamageData( out GameObject obj, out DamageDef def, out float dmg, out int frame )
	{
		obj		= m_lastAttacker;
		def		= m_lastDamageDef;
		dmg 	= m_lastDamageAmount;
		frame 	= m_lastDamageFrame;
	}

	/// <summary>
	/// Adds a DamageType to our immunity list
	/// </summary>
	/// <param name='type'>
	/// The DamageType to add
	/// </param>
	public void AddDamageTypeImmunity( DamageType type )
	{
		// The & 0x1f keeps the shift in 0..31 so the bit fits in the int.
		m_immunityFlags |= (1 << ((int)type & 0x1f));
	}
	
	/// <summary>
	/// Removes a DamageType from our immunity list
	/// </summary>
	/// <param name='type'>
	/// The DamageType to remove from our immunity list
	/// </param>
	public void RemoveDamageTypeImmunity( DamageType type )
	{
		m_immunityFlags &= (~(1 << ((int)type & 0x1f)));
	}
	#endregion
}
