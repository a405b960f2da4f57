/*
 * Turns collision notifications from a CollisionDetector into a trigger for the parent CES2Event.
 * AddReferences validates the two editor-assigned references through the owning CES2Object and
 * records their GameObjects as event references. Init decides which Transform must be hit and
 * subscribes to the detector, and Term removes that subscription. A collision sets the parent's
 * EventTriggered flag only while the parent is both system-active and activated.
 */
using System.Collections.Generic;
using UnityEngine;

public class CES2EventTaskDynamicCollision : CESEventTask
{
    public CollisionDetector m_collidingObject;

    public Transform m_collisionHitObject;

    /// <summary>
    /// The Transform a collision must hit, resolved in Init: m_collisionHitObject when the parent
    /// has no subject type, otherwise the player's transform.
    /// </summary>
    private Transform m_theHitObject;

    public override EventTaskType GetTaskType()
    {
        return EventTaskType.DynamicCollision;
    }

    public override string GetTaskIconPath()
    {
        return "Assets/Gizmos/CES/ces_event_collision.png";
    }

    public static string GetCategorizedType()
    {
        // Builds a slash-separated path from the category name and the task type name.
        return CES2Object.GetTaskCategoryName(CESTaskCategory.Physics) + "/" + CES2Event.GetTaskTypeName(EventTaskType.DynamicCollision);
    }

    public override void AddReferences(CES2Object theObject, ref List<CESReferenceObject> referenceList)
    {
        m_collidingObject = theObject.ValidateCESMapping<CollisionDetector>("m_collidingObject", m_collidingObject);
        if ((bool)m_collidingObject)
        {
            referenceList.Add(new CESReferenceObject(m_collidingObject.gameObject, CESObjectType.Event));
        }
        m_collisionHitObject = theObject.ValidateCESMapping<Transform>("m_collisionHitObject", m_collisionHitObject);
        if ((bool)m_collisionHitObject)
        {
            referenceList.Add(new CESReferenceObject(m_collisionHitObject.gameObject, CESObjectType.Event));
        }
    }

    public override void Init(CES2Event parent)
    {
        base.Init(parent);
        if (m_parent.m_subjectType == CESSubjectType.None)
        {
            m_theHitObject = m_collisionHitObject;
        }
        else
        {
            GameObject player = PlayerManager.GetPlayer(m_parent.m_subjectType);
            // When a subject type is set but no player exists, Init returns before subscribing, so
            // this task can never fire.
            if (player == null)
            {
                return;
            }
            m_theHitObject = player.transform;
        }
        if (m_collidingObject != null)
        {
            m_collidingObject.CollisionOccurred += OnCollisionOccurred;
        }
    }

    public override void Term()
    {
        if ((bool)m_collidingObject)
        {
            m_collidingObject.CollisionOccurred -= OnCollisionOccurred;
        }
    }

    private void OnCollisionOccurred(CollisionDetector detector, CollisionDetectionArgs args)
    {
        // A null m_theHitObject accepts any collision from the detector, for example when the
        // subject is None and no hit object was assigned.
        if (m_parent.IsSystemActive && m_parent.IsActivated && detector == m_collidingObject && (m_theHitObject == null || args.m_hitObject == m_theHitObject))
        {
            m_parent.EventTriggered = true;
        }
    }
}
