/*
 * Hands a configured Transform to the girl actor's GirlAnimController as its command point and
 * completes in the same call. Init looks up the girl player and caches the controller, and DoWork
 * then makes the single assignment.
 */
using UnityEngine;
using System.Collections.Generic;

[ExecuteInEditMode]
public class CES2ActionTaskSetCommandPoint : CESActionTask
{
    public Transform m_commandPointAt = null;
	
	/// <summary>
	/// Cached in Init; stays null when PlayerManager returns no girl player.
	/// </summary>
	private GirlAnimController m_theGirl;
	
	public override ActionTaskType GetTaskType()
    {
        return ActionTaskType.SetCommandPoint;
    }

    public override string GetTaskIconPath()
    {
        return "Assets/Gizmos/CES/ces_action_command.png";
    }

    public static string GetCategorizedType()
    {
        return CES2Object.GetTaskCategoryName(CESTaskCategory.AI) + "/" + CES2Action.GetTaskTypeName(ActionTaskType.SetCommandPoint);
    }

    public override void AddReferences(CES2Object theObject, ref List<CESReferenceObject> referenceList)
    {
        // Replaces the field with the validated mapping and registers its GameObject as a
        // reference of this action.
        m_commandPointAt = theObject.ValidateCESMapping<Transform>("m_commandPointAt", m_commandPointAt);
		if (m_commandPointAt)
		{
			referenceList.Add(new CESReferenceObject(m_commandPointAt.gameObject, CESObjectType.Action ) );
		}
    }
	
	public override void Init( CES2Action parent )
	{
		base.Init( parent );
		
		GameObject pGO = PlayerManager.GetPlayer(ActorType.Girl);
		if (pGO)
		{
			m_theGirl = pGO.GetComponent<GirlAnimController>();
		}
	}
	
	public override void DoWork()
	{
		DebugTools.BeginProfile("CES2ActionTaskSetCommandPoint.DoWork");
		
		// Depends on Init having found the controller.
		m_theGirl.IssueCommandPoint = m_commandPointAt;
		
		m_parent.ActionCompleted = true;
		
		DebugTools.EndProfile();
	}
}
