/*
 * Kills a character as a cutscene action. Init resolves the Health to hit once:
 * m_otherDeathSubject when the parent's subject type is Other, otherwise the Health on the player
 * object for that type. DoWork deals one insta-kill hit of the chosen damage type and completes
 * the parent action in the same call, even when no subject was found.
 */
using UnityEngine;
using System.Collections.Generic;

public class CES2ActionTaskPlayerDeath : CESActionTask {
	
	public override ActionTaskType GetTaskType() {
		return ActionTaskType.PlayerDeath;
	}
	
	public override string GetTaskIconPath() {
		return "Assets/Gizmos/CES/ces_action_death.png";
	}
	
	public static string GetCategorizedType() {
		return CES2Object.GetTaskCategoryName( CESTaskCategory.Gameplay ) + "/" + CES2Action.GetTaskTypeName( ActionTaskType.PlayerDeath );
	}
	
	public Health		m_otherDeathSubject = null;
	public DamageType	m_damageType = DamageType.Spirit;		// Kind of death
	private Health		m_theSubject = null;
	
	/// <summary>
	/// Re-validates the Other subject through the CES mapping and lists its GameObject as an Action
	/// reference, only when it is set.
	/// </summary>
	public override void AddReferences( CES2Object theObject, ref List< CESReferenceObject > referenceList ) {
		m_otherDeathSubject = theObject.ValidateCESMapping< Health >( "m_otherDeathSubject", m_otherDeathSubject );
		if ( m_otherDeathSubject ) {
			referenceList.Add( new CESReferenceObject( m_otherDeathSubject.gameObject, CESObjectType.Action ) );
		}
	}
	
	public override void Init( CES2Action parent ) {
		base.Init( parent );
		
		if ( m_parent.m_subjectType == CESSubjectType.Other ) {
			m_theSubject = m_otherDeathSubject;
		} else {
			GameObject theObject = PlayerManager.GetPlayer( m_parent.m_subjectType );
			if ( theObject ) {
				m_theSubject = theObject.GetComponent< Health >();
			}
		}
	}
	
	public override void DoWork() {
		DebugTools.BeginProfile("CES2ActionTaskPlayerDeath.DoWork");
		
		if ( m_theSubject != null ) {
			// kill it
			DamageDef def = new DamageDef( "Death" );
			def.InstaKill = true;
			def.Damagetype = m_damageType;
			def.InitialDamage = DamageDef.MAX_DAMAGE;
			m_theSubject.GiveDamage( gameObject, def, DamageDef.MAX_DAMAGE );
		}
		m_parent.ActionCompleted = true;
		
		DebugTools.EndProfile();
	}
}
