/*
 * Reports whether a humanoid subject is currently on a ladder or a rope, optionally tied to one
 * specific ladder mount or rope. AddReferences registers the editor-assigned subject, ladder mount
 * and rope. Init resolves the subject from that field or from the player named by the parent's
 * subject type. On each call, CheckConditions compares the subject's traversal state with
 * m_traversalSystemType.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Checks whether the player is traversing an ultimate rope or ladder
/// </summary>
public class CES2ConditionTaskTraversal : CESConditionTask
{
    //Task specific logic data
    public HumanoidAnimController m_otherTraversalSubject;
    public TraversalType m_traversalSystemType;
    /// <summary>
    /// These are optional filters. Left null, any ladder or rope satisfies the check. Set, the
    /// subject's current LadderMountObject or ActiveRope must be that exact object.
    /// </summary>
    public Transform m_ladderMountObject;
    public UltimateRope m_ropeObject;
    private HumanoidAnimController m_theSubject = null;

    public override ConditionTaskType GetTaskType()
    {
        return ConditionTaskType.Traversal;
    }

    /// <summary>
    /// Returns the asset path of the icon used to fill the object selector button
    /// </summary>
    /// <returns>The icon path.</returns>
    public override string GetTaskIconPath()
    {
        return "Assets/Gizmos/CES/ces_condition_ladder.png";
    }

	public new static string GetCategorizedType()
	{
		return CES2Object.GetTaskCategoryName(CESTaskCategory.Gameplay) + "/" + CES2Condition.GetTaskTypeName(ConditionTaskType.Traversal);
	}
    
    public override void AddReferences(CES2Object theObject, ref List<CESReferenceObject> referenceList)
    {
        // Each of the three fields is overwritten by its validated mapping and is added to the
        // list only when non-null, so unset filters are not registered.
        m_otherTraversalSubject = theObject.ValidateCESMapping<HumanoidAnimController>("m_otherTraversalSubject", m_otherTraversalSubject);
        if (m_otherTraversalSubject)
        {
            referenceList.Add(new CESReferenceObject(m_otherTraversalSubject.gameObject, CESObjectType.Condition));
        }
        m_ladderMountObject = theObject.ValidateCESMapping<Transform>("m_ladderMountObject", m_ladderMountObject);
        if (m_ladderMountObject)
        {
            referenceList.Add(new CESReferenceObject(m_ladderMountObject.gameObject, CESObjectType.Condition));
        }
        m_ropeObject = theObject.ValidateCESMapping<UltimateRope>("m_ropeObject", m_ropeObject);
        if (m_ropeObject)
        {
            referenceList.Add(new CESReferenceObject(m_ropeObject.gameObject, CESObjectType.Condition));
        }
    }

    public override void Init(CES2Condition parent)
    {
        base.Init(parent);

        // The subject is fixed here. An absent player or a missing HumanoidAnimController leaves
        // it null, and every later check then reports false.
        if (m_parent.m_subjectType == CESSubjectType.Other)
            m_theSubject = m_otherTraversalSubject;
        else
        {
            GameObject player = PlayerManager.GetPlayer(m_parent.m_subjectType);
            if (player)
                m_theSubject = player.GetComponent<HumanoidAnimController>();
        }
    }

    public override void CheckConditions()
    {
        if (m_theSubject == null)
        {
            m_parent.ConditionSatisfied = false;
            return;
        }
        //check traversal system
        if (m_traversalSystemType == TraversalType.Ladder && m_theSubject.IsOnLadder)
        {
            //check the ladder mount if one has been declared
            if(m_ladderMountObject==null || m_ladderMountObject == m_theSubject.LadderMountObject)
            {
                m_parent.ConditionSatisfied = true;
            }
            else{ m_parent.ConditionSatisfied = false; }
        }
        else if (m_traversalSystemType == TraversalType.Rope && m_theSubject.IsOnRope)
        {
            if(m_ropeObject==null || m_ropeObject == m_theSubject.ActiveRope)
            {
                m_parent.ConditionSatisfied = true;
            }
            else{ m_parent.ConditionSatisfied = false; }
        }
        else
        {
            // This branch is reached when the subject is not in the mode m_traversalSystemType
            // asks for, for example Ladder while the subject is on a rope.
            m_parent.ConditionSatisfied = false;
        }

    }
}
