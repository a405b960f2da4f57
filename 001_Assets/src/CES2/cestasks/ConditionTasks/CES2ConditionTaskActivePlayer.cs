/*
 * Decides whether the chosen character, Girl or Companion, is the one under player control rather
 * than AI control. Init looks up both characters' CharacterAnimBase components from PlayerManager;
 * both are needed because exclusive mode also checks the other character. CheckConditions reads
 * each character's InputProxy.IsAI() and writes the outcome into the parent condition.
 */
using UnityEngine;

public class CES2ConditionTaskActivePlayer : CESConditionTask
{
	/// <summary>
	/// When set, the subject must be player-controlled and the other character must also be
	/// AI-driven, so the condition fails when both characters are under player control.
	/// </summary>
	public bool m_activePlayerExclusive;

	private CharacterAnimBase m_theGirl;
	private CharacterAnimBase m_theCompanion;

	//------------------------------------------------------------
    public CES2ConditionTaskActivePlayer()
        : base()
    {
    }
	
	//------------------------------------------------------------
	public override ConditionTaskType GetTaskType()
	{
		return ConditionTaskType.ActivePlayer;
	}
	
	//------------------------------------------------------------
	public override string GetTaskIconPath()
	{
		return "Assets/Gizmos/CES/ces_condition_active_player.png";
	}
	//------------------------------------------------------------
	public static string GetCategorizedType()
	{
		return CES2Object.GetTaskCategoryName(CESTaskCategory.Gameplay) + "/" + CES2Condition.GetTaskTypeName(ConditionTaskType.ActivePlayer);
	}
	//------------------------------------------------------------
	public override void Init( CES2Condition parent )
	{
		base.Init(parent);
		
		GameObject go = PlayerManager.GetPlayer( ActorType.Girl );
		if(go)
		{
			m_theGirl = go.GetComponent<CharacterAnimBase>();
		}
		
		GameObject go2 = PlayerManager.GetPlayer( ActorType.Companion );
		if(go2)
		{
			m_theCompanion = go2.GetComponent<CharacterAnimBase>();
		}
	}
	
	//------------------------------------------------------------
	public override void CheckConditions()
	{
		// A missing subject character would look non-AI in the flags below and wrongly pass, so
		// this case returns false first.
		if ((m_parent.m_subjectType == CESSubjectType.Girl && m_theGirl == null) ||
			(m_parent.m_subjectType == CESSubjectType.Companion && m_theCompanion == null ))
		{
			m_parent.ConditionSatisfied = false;
			return;
		}

		// A character that is missing or has no input proxy counts as not AI here. For the
		// non-subject character, that means exclusive mode fails when that character is absent.
		bool bGirlAIFactor = ( m_theGirl != null && m_theGirl.InputProxy != null && m_theGirl.InputProxy.IsAI() );
		bool bCompAIFactor = ( m_theCompanion != null && m_theCompanion.InputProxy != null && m_theCompanion.InputProxy.IsAI() );
		
		// Check if the designer only requires this to be true when the player is active
		if ( m_parent.m_subjectType == CESSubjectType.Girl && !bGirlAIFactor )
		{
			// Example: the subject is Girl, the girl is player-controlled and the companion is
			// also player-controlled. Exclusive mode gives false; non-exclusive mode gives true.
			if( m_activePlayerExclusive )
				m_parent.ConditionSatisfied = bCompAIFactor;
			else
				m_parent.ConditionSatisfied = true;
			return;
		}
		else if ( m_parent.m_subjectType == CESSubjectType.Companion && !bCompAIFactor )
		{
			if( m_activePlayerExclusive )
				m_parent.ConditionSatisfied = bGirlAIFactor;
			else
				m_parent.ConditionSatisfied = true;
			return;			
		}
		
		// Reached when the subject character is AI-controlled, or when the subject type is neither
		// Girl nor Companion.
		m_parent.ConditionSatisfied = false;
	}
}
