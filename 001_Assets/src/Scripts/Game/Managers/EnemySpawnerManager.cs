/*
 * Keeps the list of enemy spawners that SearchForThreats scans. Instance acquires the system
 * through Game on every access, and registering ignores duplicates.
 */
using UnityEngine;
using System.Collections.Generic;

public class EnemySpawnerManager : GameSystem
{
	List<EnemySpawner> m_spawnerList = null;
	
	public override void OnStart()
	{
		m_spawnerList = new List<EnemySpawner>();
	}
	
	
	
	public static EnemySpawnerManager Instance { get{ return Game.Acquire<EnemySpawnerManager>(); }}
	
	public List<EnemySpawner> SpawnerList { get { return m_spawnerList; }}
	
	/// <summary>
	/// The list is created in OnStart, so registration depends on that having run.
	/// </summary>
	public void 			 RegisterSpawner(EnemySpawner spwn){if (!m_spawnerList.Contains(spwn)) m_spawnerList.Add(spwn);}
}
