/*
 * Fox crawling state; it adds a cached FoxAnimController and an update that returns true whatever
 * the base returns.
 */
using UnityEngine;


public class FoxCrawlingState : QuadrupedCrawlingState
{

	protected FoxAnimController m_foxCtrl;

	public FoxCrawlingState(GameObject obj)
		: base(obj)
	{
		m_foxCtrl = m_animCtrl as FoxAnimController;
	}

	public override bool OnUpdate()
	{
		base.OnUpdate();

		return true;
	}

}
