/*
 * Event data holding a spawned object, its spawner, waypoints and a maximum distance from the
 * target, all set by the constructor.
 */
using UnityEngine;

public class SpawnArgs : GameEventArgs
{
    public GameObject          m_objectSpawned = null;
    public ObjectSpawner       m_spawner = null;

    public WaypointSystem      m_waypoints = null;

    public float               m_maxDistFromTarget = 0.0f;

    public SpawnArgs(GameObject obj, ObjectSpawner s, WaypointSystem w, float d)
    {
        m_objectSpawned = obj;
        m_spawner = s;
        m_waypoints = w;
        m_maxDistFromTarget = d;
    }
}
