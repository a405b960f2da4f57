/*
 * Hands a character over to AI control or gives it back to the player, as a cutscene action. Init
 * resolves the subject once, either the PartnerAI in m_otherAutomatonSubject when the parent's
 * subject type is Other, or the PartnerAI on the player object PlayerManager returns for that
 * type. DoWork then switches the subject's state and its animation input. It also marks the parent
 * action completed in the same call, even when no subject was found.
 */
using UnityEngine;
using System.Collections.Generic;

public class CES2ActionTaskPlayerAutomaton : CESActionTask {
	
	public override ActionTaskType GetTaskType() {
		return ActionTaskType.PlayerAutomaton;
	}
	
	public override string GetTaskIconPath() {
		return "Assets/Gizmos/CES/ces_action_automaton.png";
	}
	
	public static string GetCategorizedType() {
		return CES2Object.GetTaskCategoryName( CESTaskCategory.AI ) + "/" + CES2Action.GetTaskTypeName( ActionTaskType.PlayerAutomaton );
	}
	
	public PartnerAI	m_otherAutomatonSubject = null;
	public bool			m_enterAutomaton = true;			// True puts the character under AI control, False gives it back
	public bool			m_allowPlayerSwitching = false;		// While an automaton, may the player still switch to it?
	private PartnerAI	m_theSubject = null;
	
	/// <summary>
	/// Re-validates the Other subject through the CES mapping, then lists its GameObject as an
	/// Action reference; nothing is listed when it is unset.
	/// </summary>
	public override void AddReferences( CES2Object theObject, ref List< CESReferenceObject > referenceList ) {
		m_otherAutomatonSubject = theObject.ValidateCESMapping< PartnerAI >( "m_otherAutomatonSubject", m_otherAutomatonSubject );
		if ( m_otherAutomatonSubject ) {
			referenceList.Add( new CESReferenceObject( m_otherAutomatonSubject.gameObject, CESObjectType.Action ) );
		}
	}
	
	public override void Init( CES2Action parent ) {
		base.Init( parent );
		
		if ( m_parent.m_subjectType == CESSubjectType.Other ) {
			m_theSubject = m_otherAutomatonSubject;
		} else {
			// If no player object exists for the subject type, m_theSubject stays null and DoWork
			// only completes the action.
			GameObject theObject = PlayerManager.GetPlayer( m_parent.m_subjectType );
			if ( theObject ) {
				m_theSubject = theObject.GetComponent< PartnerAI >();
			}
		}
	}
	
	public override void DoWork() {
		DebugTools.BeginProfile("CES2ActionTaskPlayerAutomaton.DoWork");
		
		if ( m_theSubject != null ) {
			CharacterAnimBase anim = m_theSubject.GetComponent< CharacterAnimBase >();
			if ( m_enterAutomaton ) {
				m_theSubject.GotoAutomatonState( m_allowPlayerSwitching, true );
				if ( anim != null ) {
					anim.EnableAIInputProxy( true );
					anim.OnSwitchToAI();
				}
			} else {
				m_theSubject.GotoFollowState();
				// Control proxies are rebuilt only when the automaton was not AI-controlled before
				// it was entered. The proxies go to the other actor: a Girl subject sets them up
				// for the Companion, and any other subject sets them up for the Girl.
				if ( anim != null && !m_theSubject.WasAutomatonPreviouslyAIControlled ) {
					bool playerIsGirl = m_theSubject.gameObject == PlayerManager.GetPlayer( ActorType.Girl );
					PlayerManager.SetupPlayerControlProxies( playerIsGirl ? ActorType.Companion : ActorType.Girl );
					anim.OnSwitchFromAI();
				}
			}
		}
		
		m_parent.ActionCompleted = true;
		
		DebugTools.EndProfile();
	}
}
