/*
 * A cause and effect node that owns a list of publishers and hands each lifecycle call (Init,
 * Update, Reset, Term) to them in list order. It takes no delays before activation or after
 * completion, but it can take subscriptions. Update runs the base activation logic first and only
 * then updates the publishers, so enable and disable links still apply while the formula is
 * disabled.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

/// <summary>
/// Groups the publishers that feed a formula publisher; the formula owns and runs them.
/// </summary>
[Serializable]
public class CES2Formula : CES2Object {
	[SerializeField] private List<CES2Publisher> m_publishers = new List<CES2Publisher>();

	public CES2Formula() {}
	public CES2Formula(string name, CauseAndEffectSystem system) : base(name, system) {}

	public override CESObjectType GetCESType()	{ return CESObjectType.Formula; }
	public override bool CanDoPreTimer()		{ return false; }
	public override bool CanDoPostTimer()		{ return false; }
	public override bool CanSubscribe()			{ return true; }
	public override Color GetDefaultColor()		{ return CES2Publisher.s_subscriptionColor; }

	public List<CES2Publisher> PublisherList {
		get { return m_publishers; }
	}

	/// <summary>
	/// Linear search by m_cesID that returns the first publisher with that id, or null when none
	/// has it.
	/// </summary>
	public CES2Publisher FindPublisherFromID(int id) {
		for (int i = 0; i < m_publishers.Count; ++i) {
			if (m_publishers[i].m_cesID == id) {
				return m_publishers[i];
			}
		}
		return null;
	}

	/// <summary>
	/// Points each publisher's task back at the publisher that holds it. Publishers without a task
	/// are skipped.
	/// </summary>
	public void HookupParents() {
		for (int i = 0; i < m_publishers.Count; ++i) {
			if (m_publishers[i].Task != null) {
				m_publishers[i].Task.SetParent(m_publishers[i]);
			}
		}
	}

	public override void GatherReferences(ref List<CESReferenceObject> referenceList) {
		for (int i = 0; i < m_publishers.Count; ++i) {
			m_publishers[i].GatherReferences(ref referenceList);
		}
	}

	public override void Init() {
		base.Init();
		for (int i = 0; i < m_publishers.Count; ++i) {
			m_publishers[i].Init();
		}
	}

	public override void Update() {
		base.Update();
		// This check comes after base.Update, which has already applied the Enable links, so a
		// disabled formula can still be turned back on.
		if (m_disabled)
			return;
		for (int i = 0; i < m_publishers.Count; ++i) {
			m_publishers[i].Update();
		}
	}

	public override void Reset() {
		base.Reset();
		for (int i = 0; i < m_publishers.Count; ++i) {
			m_publishers[i].Reset();
		}
	}

	public override void Term() {
		for (int i = 0; i < m_publishers.Count; ++i) {
			m_publishers[i].Term();
		}
	}
}
