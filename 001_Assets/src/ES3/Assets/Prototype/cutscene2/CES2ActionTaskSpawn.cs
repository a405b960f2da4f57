/*
 * Triggers an ObjectSpawner once and completes in the same call. It uses DoSpawn when
 * m_spawnRandom is set, and otherwise SpawnObject with m_spawnIdx.
 */
using UnityEngine;

[ExecuteInEditMode]
public class CES2ActionTaskSpawn : CESActionTask
{
    public ObjectSpawner m_spawner = null;
	
    /// <summary>
    /// Index passed to SpawnObject; it is not read when m_spawnRandom is set.
    /// </summary>
    public int m_spawnIdx = 0;

    public bool m_spawnRandom = false;

    public override ActionTaskType GetTaskType()
    {
        return ActionTaskType.Spawn;
    }

    public override string GetTaskIconPath()
    {
        return "Assets/Gizmos/CES/ces_action_spawn.png";
    }

    public static string GetCategorizedType()
    {
        return CES2Object.GetTaskCategoryName(CESTaskCategory.AI) + "/" + CES2Action.GetTaskTypeName(ActionTaskType.Spawn);
    }

    public override void AddReferences(CES2Object theObject, ref System.Collections.Generic.List<CESReferenceObject> referenceList)
    {
        m_spawner = theObject.ValidateCESMapping<ObjectSpawner>("m_spawner", m_spawner);
		if (m_spawner)
		{
			referenceList.Add(new CESReferenceObject(m_spawner.gameObject, CESObjectType.Action ) );
		}
    }

    public override void DoWork()
    {
        // A missing spawner completes the action without spawning. The check comes before
        // BeginProfile, so this early return does not leave a profile section open.
        if (m_spawner == null)
        {
            m_parent.ActionCompleted = true;
            return;
        }
        DebugTools.BeginProfile("CES2ActionTaskSpawn.DoWork");
        
		if (m_spawnRandom)
		{
			m_spawner.DoSpawn();	
		}
		else
		{
			m_spawner.SpawnObject( m_spawnIdx );
		}
		
		m_parent.ActionCompleted = true;
		
		DebugTools.EndProfile();
    }
}
