using UnityEngine;

/// <summary>
/// Triggers when the chosen thrower reports a bola event of m_bolaType, optionally requiring a
/// specific hit target.
/// </summary>
public class CES2EventTaskBolaEvent : CESEventTask
{
	/// <summary>
	/// Optionally specify the other object that would fire this event.
	/// </summary>
	public BolaAttack		m_otherBolaThrower;

	public BolaEventType	m_bolaType = BolaEventType.Hit;

	public Targetable		m_bolaHitObject;

	/// <summary>
	/// Ignored for Launch events. For Hit events with this set, a null m_bolaHitObject means the
	/// event never triggers.
	/// </summary>
	public bool				m_bolaRequireHit = false;

	/// <summary>
	/// Specific subject identified as the thrower, used when m_subjectType was "Other"
	/// </summary>
	private BolaAttack		m_theSubject;

	/// <summary>
	/// Gets this task class' event type identified in the editor.
	/// </summary>
	/// <returns>The task type.</returns>
	public override EventTaskType GetTaskType()
	{
		return EventTaskType.BolaEvent;
	}

	/// <summary>
	/// Returns path to icon asset associated to this task.
	/// </summary>
	/// <returns>path</returns>
	public override string GetTaskIconPath()
	{
		return "Assets/Gizmos/CES/ces_event_bola.png";
	}

	/// <summary>
	/// Gets task class type name.
	/// </summary>
	/// <returns>The class name.</returns>
	public new static string GetCategorizedType()
	{
		return CES2Object.GetTaskCategoryName(CESTaskCategory.Gameplay) + "/" + CES2Event.GetTaskTypeName(EventTaskType.BolaEvent);
	}

	/// <summary>
	/// Adds references to the specified task. Currently object referencing employed to remap object links on serialization by CESListForEventTask
	/// </summary>
	/// <param name="theObject">Object holding the reference mappings.</param>
	/// <param name="referenceList">List the references are added to.</param>
	public override void AddReferences(CES2Object theObject, ref System.Collections.Generic.List<CESReferenceObject> referenceList)
	{
		m_otherBolaThrower = theObject.ValidateCESMapping<BolaAttack>("m_otherBolaThrower", m_otherBolaThrower);
		if(m_otherBolaThrower)
		{
			referenceList.Add(new CESReferenceObject(m_otherBolaThrower.gameObject, CESObjectType.Event));
		}

		m_bolaHitObject = theObject.ValidateCESMapping<Targetable>("m_bolaHitObject", m_bolaHitObject);
		if(m_bolaHitObject)
		{
			referenceList.Add(new CESReferenceObject(m_bolaHitObject.gameObject, CESObjectType.Event));
		}
	}

	/// <summary>
	/// Reads m_parent, so it must run after base.Init. A player subject without a BolaAttack
	/// component leaves m_theSubject null.
	/// </summary>
	private void RefreshSubject(CES2Event theEvent)
	{
		// Point to the thrower unless it's the other subject that is specified.
		if (m_parent.m_subjectType == CESSubjectType.Other)
		{
			m_theSubject = m_otherBolaThrower;
		}
		else
		{
			GameObject thePlayer = PlayerManager.GetPlayer(m_parent.m_subjectType);
			if (thePlayer)
			{
				m_theSubject = thePlayer.GetComponent<BolaAttack>();
			}
		}
	}

	/// <summary>
	/// Initialize the task, setting the reference to the Event and listening for bola events.
	/// </summary>
	/// <param name="parent">Event Parent.</param>
	public override void Init(CES2Event parent)
	{
		base.Init(parent);

		RefreshSubject(parent);

		// The subscription is made only if a thrower is found here. The refresh in OnBolaEvent
		// therefore only recovers a subject that becomes null after Init.
		if (m_theSubject)
		{
			GameEventManager.Instance.Subscribe(OnGameEvent, EventSourceType.Any);
		}
	}

	public override void Term()
	{
		GameEventManager.Instance.Unsubscribe(OnGameEvent);
	}

	/// <summary>
	/// Event handler for all game events passed to Inspector when playing out a CES2Instance
	/// and catching GameObject states specific to our choice events
	/// </summary>
	/// <param name="evt">Explicit type of game event.</param>
	/// <param name="obj">GameObject, if non-null, associated to the event.</param>
	/// <param name="args">Optional args supplementary to the event, if non-null.</param>
	private void OnGameEvent(GameEvent evt, GameObject obj, GameEventArgs args)
	{
		switch (evt)
		{
			case GameEvent.BolaAttack:
				if (args as BolaEventArgs != null)
				{
					// Assumes BolaAttack events always carry a source object. A null obj would
					// throw here.
					BolaProjectile bolaProj = obj.GetComponent<BolaProjectile>();
					OnBolaEvent(bolaProj, args as BolaEventArgs);
				}
				break;
			default:
				break;

		}
	}
	private void OnBolaEvent(BolaProjectile projectile, BolaEventArgs args)
	{
		if (m_parent.IsSystemActive && m_parent.IsActivated)
		{
			if(m_theSubject == null)
			{
				RefreshSubject(m_parent);
			}

			if (args.m_hunter == m_theSubject && m_bolaType == args.m_type)
			{
				// Example: with m_bolaType Hit and m_bolaRequireHit true, only a hit on
				// m_bolaHitObject's own GameObject counts.
				if ((m_bolaType == BolaEventType.Launch) || !m_bolaRequireHit || (m_bolaHitObject != null && args.m_hitObj == m_bolaHitObject.gameObject))
				{
					m_parent.EventTriggered = true;

					// Re-broadcasts with the hit object as source so other listeners can react to
					// the cutscene consuming this bola event.
					GameEventManager.Instance.FireEvent(GameEvent.BolaCESEventFired, args.m_hitObj, args );
				}
			}
		}
	}
}
