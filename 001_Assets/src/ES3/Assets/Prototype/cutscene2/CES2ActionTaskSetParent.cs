/*
 * Reparents a subject Transform under a chosen parent in one step. Init picks the subject:
 * m_childObject for a Static subject type, and otherwise the player of that type. FindParent
 * resolves the parent from m_parentType as a GamestateManager dynamic container, the girl or
 * companion player, or m_parentObject. DoWork retries FindParent if Init found no parent, assigns
 * the parent and completes.
 */
using UnityEngine;

[ExecuteInEditMode]
public class CES2ActionTaskSetParent : CESActionTask
{
	public Transform m_childObject = null;
    /// <summary>
    /// Any value without its own case, None included, falls back to m_parentObject.
    /// </summary>
    public GamestateManager.DynamicContainerType m_parentType = GamestateManager.DynamicContainerType.None;
    public Transform m_parentObject = null;
    
    private Transform m_theSubject = null;
	private Transform m_theParent = null;

    public override ActionTaskType GetTaskType()
    {
        return ActionTaskType.SetParent;
    }

    public override string GetTaskIconPath()
    {
        return "Assets/Gizmos/CES/ces_action_parent.png";
    }

    public static string GetCategorizedType()
    {
        return CES2Object.GetTaskCategoryName(CESTaskCategory.Transform) + "/" + CES2Action.GetTaskTypeName(ActionTaskType.SetParent);
    }

    public override void AddReferences(CES2Object theObject, ref System.Collections.Generic.List<CESReferenceObject> referenceList)
    {
        m_childObject = theObject.ValidateCESMapping<Transform>("m_childObject", m_childObject);
		if (m_childObject)
		{
			referenceList.Add(new CESReferenceObject(m_childObject.gameObject, CESObjectType.Action ) );
		}
		
        m_parentObject = theObject.ValidateCESMapping<Transform>("m_parentObject", m_parentObject);
		if (m_parentObject)
		{
			referenceList.Add(new CESReferenceObject(m_parentObject.gameObject, CESObjectType.Action ) );
		}
    }

    public override void Init(CES2Action parent)
	{
		base.Init( parent );
		
		if (m_parent.m_subjectType == CESSubjectType.Static)
		{
			m_theSubject = m_childObject;
		}
		else
		{
			GameObject pGO = PlayerManager.GetPlayer( m_parent.m_subjectType );
			
			if (pGO)
			{
				m_theSubject = pGO.transform;
			}
		}
		
		FindParent();
	}
	
	/// <summary>
	/// For Girl and Companion, a missing player leaves m_theParent unchanged rather than clearing
	/// it.
	/// </summary>
	private void FindParent()
	{
		switch( m_parentType )
		{
			case GamestateManager.DynamicContainerType.Characters:
			{
				m_theParent = GameObjectSingleton<GamestateManager>.Instance.DynamicCharactersContainer.transform;
				break;
			}
			case GamestateManager.DynamicContainerType.Objects:
			{
				m_theParent = GameObjectSingleton<GamestateManager>.Instance.DynamicObjectsContainer.transform;
				break;
			}
			case GamestateManager.DynamicContainerType.Girl:
			{
				GameObject pGO = PlayerManager.GetPlayer( ActorType.Girl );
			
				if (pGO)
				{
					m_theParent = pGO.transform;
				}
				break;
			}
			case GamestateManager.DynamicContainerType.Companion:
			{
				GameObject pGO = PlayerManager.GetPlayer( ActorType.Companion );
			
				if (pGO)
				{
					m_theParent = pGO.transform;
				}
				break;
			}
			default:
			{
				m_theParent = m_parentObject;
				break;
			}
		}
	}
	
	public override void DoWork()
	{
        // With no subject the method returns before completing, so the action is not marked
        // complete here.
        if (m_theSubject == null)
        {
            return;
        }
        DebugTools.BeginProfile("CES2ActionTaskSetParent.DoWork");
        
        // Retried here because the girl or companion may not have existed at Init.
        if (m_theParent == null)
        {
            FindParent();
        }
        
        // If the parent is still null, setting Transform.parent to null moves the subject to the
        // scene root.
        m_theSubject.parent = m_theParent;

		m_parent.ActionCompleted = true;
		
		DebugTools.EndProfile();
    }
}
