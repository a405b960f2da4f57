/*
 * Points a NonPlayerAI at a new target. Init resolves that target once: m_otherTargetAITarget when
 * the type is Static, and otherwise the player object of the chosen type, which may be null.
 * DoWork passes the target to OverrideTarget and completes, but only when an AI subject is
 * assigned.
 */
using UnityEngine;

[ExecuteInEditMode]
public class CES2ActionTaskSetTarget : CESActionTask
{
    public NonPlayerAI m_targetAISubject = null;
    public CESSubjectType m_setTargetObjectType = CESSubjectType.Static;
    public GameObject m_otherTargetAITarget = null;

    /// <summary>
    /// Fixed at Init, so a player spawned afterwards is not picked up.
    /// </summary>
    private GameObject m_theTarget = null;

    public override ActionTaskType GetTaskType()
    {
        return ActionTaskType.SetTarget;
    }

    public override string GetTaskIconPath()
    {
        return "Assets/Gizmos/CES/ces_action_ai_target.png";
    }

    public static string GetCategorizedType()
    {
        return CES2Object.GetTaskCategoryName(CESTaskCategory.AI) + "/" + CES2Action.GetTaskTypeName(ActionTaskType.SetTarget);
    }

    public override void AddReferences(CES2Object theObject, ref System.Collections.Generic.List<CESReferenceObject> referenceList)
    {
       m_targetAISubject = theObject.ValidateCESMapping<NonPlayerAI>("m_targetAISubject", m_targetAISubject);
		if (m_targetAISubject)
		{
			referenceList.Add(new CESReferenceObject(m_targetAISubject.gameObject, CESObjectType.Action ) );
		}
		
        // This GameObject field uses the non-generic mapping overload, and the GameObject itself
        // is registered as the reference.
        m_otherTargetAITarget = theObject.ValidateCESMapping("m_otherTargetAITarget", m_otherTargetAITarget);
		if ( m_otherTargetAITarget )
		{
			referenceList.Add(new CESReferenceObject(m_otherTargetAITarget, CESObjectType.Action ) );
		}
    }

    public override void Init(CES2Action parent)
	{
		base.Init( parent );
		
		if (m_setTargetObjectType == CESSubjectType.Static)
		{
			m_theTarget = m_otherTargetAITarget; 
		}
		else
		{
			m_theTarget = PlayerManager.GetPlayer( m_setTargetObjectType );
		}
	}
	
	public override void DoWork()
	{
		DebugTools.BeginProfile("CES2ActionTaskSetTarget.DoWork");
        
		// Without an AI subject nothing is overridden and the action is not marked complete.
		if ( m_targetAISubject != null )
		{
			m_targetAISubject.OverrideTarget( m_theTarget );
			m_parent.ActionCompleted = true;
		}
		
		DebugTools.EndProfile();
    }
}
