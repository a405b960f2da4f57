/*
 * Keeps a shared list of Targetable objects: each one is registered at most once, with duplicates
 * ignored, and unregistering removes it. The list is created in OnStart, so registration works
 * only after that.
 */
using UnityEngine;
using System.Collections.Generic;


//---------------------------------
// this manager just keeps all the targetables stored
//---------------------------------
public class TargetManager : GameSystem 
{
	private List<Targetable> m_targetList;
	
	public override void OnStart()
	{
		m_targetList = new List<Targetable>();
	}
	
	public List<Targetable> TargetList
	{
		get
		{
			return m_targetList;
		}
	}
	
	public void RegisterTarget(Targetable tgt)
	{
		if (!m_targetList.Contains(tgt))
			m_targetList.Add(tgt);
	}
	
	public void UnregisterTarget(Targetable tgt)
	{
		int   idx = m_targetList.IndexOf(tgt);
		
		if (idx >= 0)
			m_targetList.RemoveAt(idx);
	}
}
