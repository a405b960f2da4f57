/*
 * Registers itself once with EnemySpawnerManager and spreads path-update requests across its
 * living children. One child is flagged per m_pathUpdateFrequency divided by the child count, so
 * each child is asked roughly once per full frequency. Example: 0.5 with 4 children flags one
 * child every 0.125.
 */
using UnityEngine;

public class EnemySpawner : ObjectSpawner
{
	public WaypointSystem m_waypoints = null;

	public float m_pathUpdateFrequency = 0.5f;
	public float m_maxDistanceFromTarget = 300f;
	
	private Timer m_pathUpdateTimer = null;
	private int m_currentPathUpdate = 0;

	/// <summary>
	/// Guards against registering twice from both Start and OnEnable.
	/// </summary>
	private bool m_registered = false;
	
	protected override void Start()
	{
		base.Start();
		
		m_pathUpdateTimer = new Timer();
		m_pathUpdateTimer.StartTiming();

		if (!m_registered && EnemySpawnerManager.Instance != null)
		{
			EnemySpawnerManager enemyMgr = Game.Acquire<EnemySpawnerManager>();
			if (enemyMgr != null)
			{
				enemyMgr.RegisterSpawner(this);
			}

			m_registered = true;
		}
	}

	protected override void OnEnable()
	{
		base.OnEnable();

		if (!m_registered && EnemySpawnerManager.Instance != null)
		{
			EnemySpawnerManager enemyMgr = Game.Acquire<EnemySpawnerManager>();
			if (enemyMgr != null)
			{
				enemyMgr.RegisterSpawner(this);
			}
			
			m_registered = true;
		}
	}

	protected override void Update()
	{
		base.Update();
		
		if (m_livingChildren.Count > 0)
		{
			// Wraps the index when children died since the last pass.
			if (m_currentPathUpdate >= m_livingChildren.Count)
			{
				m_currentPathUpdate = 0;
			}

			float newUpdateFrequency = m_pathUpdateFrequency / m_livingChildren.Count;
			if (m_pathUpdateTimer.IsRunElapsed(newUpdateFrequency))
			{
				GameObject currentChild = m_livingChildren[m_currentPathUpdate];
				if (currentChild)
				{
					BaseAI baseAI = currentChild.GetComponent<BaseAI>();
					if (baseAI)
					{
						baseAI.ShouldUpdatePath = true;
					}
				}

				// Round-robin advance; the count is known to be above zero here.
				m_currentPathUpdate = (m_currentPathUpdate+1) % m_livingChildren.Count;

				//Restart timer
				m_pathUpdateTimer.StartTiming();
			}
		}
	}

	override protected void FireSpawnEvent()
	{
		// Spawn event carries the waypoints and max target distance for the spawned object.
		GameEventManager.Instance.FireEvent(GameEvent.ObjectSpawned,this.gameObject,new SpawnArgs(m_lastSpawnedObject,this,m_waypoints,m_maxDistanceFromTarget));
	}
}
