/*
 * Triggers the parent CES2Event when the configured ObjectSpawner reports a spawn. Init subscribes
 * to GameEventManager for ObjectSpawned only, Term unsubscribes for the same event, and the
 * handler matches the spawner carried in SpawnArgs.
 */
using System.Collections.Generic;
using UnityEngine;

public class CES2EventTaskSpawn : CESEventTask
{
    public ObjectSpawner m_spawner;

    public override EventTaskType GetTaskType()
    {
        return EventTaskType.Spawn;
    }

    public override string GetTaskIconPath()
    {
        return "Assets/Gizmos/CES/ces_event_spawn.png";
    }

    public static string GetCategorizedType()
    {
        return CES2Object.GetTaskCategoryName(CESTaskCategory.AI) + "/" + CES2Event.GetTaskTypeName(EventTaskType.Spawn);
    }

    public override void AddReferences(CES2Object theObject, ref List<CESReferenceObject> referenceList)
    {
        m_spawner = theObject.ValidateCESMapping<ObjectSpawner>("m_spawner", m_spawner);
        if ((bool)m_spawner)
        {
            referenceList.Add(new CESReferenceObject(m_spawner.gameObject, CESObjectType.Event));
        }
    }

    public override void Init(CES2Event parent)
    {
        base.Init(parent);
        // Restricting the subscription to ObjectSpawned means the handler never sees other game
        // events.
        GameEventManager.Instance.Subscribe(OnSpawned, GameEvent.ObjectSpawned);
    }

    public override void Term()
    {
        GameEventManager.Instance.Unsubscribe(OnSpawned, GameEvent.ObjectSpawned);
    }

    private void OnSpawned(GameEvent evt, GameObject instigator, GameEventArgs args)
    {
        if (m_parent.IsSystemActive && m_parent.IsActivated)
        {
            SpawnArgs spawnArgs = args as SpawnArgs;
            // Arguments of any type other than SpawnArgs are ignored. An unassigned m_spawner
            // matches only SpawnArgs whose spawner is also null.
            if (spawnArgs != null && spawnArgs.m_spawner == m_spawner)
            {
                m_parent.EventTriggered = true;
            }
        }
    }
}
