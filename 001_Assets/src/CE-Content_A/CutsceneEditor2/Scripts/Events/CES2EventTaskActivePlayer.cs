using UnityEngine;
using System;

/// <summary>
/// Signals the associated event when a player becomes the active player, or when two players are active.
/// </summary>
public class CES2EventTaskActivePlayer: CESEventTask
{
	/// <summary>
	/// Only handle the event firing if this task's subject is the same as the active player.
	/// </summary>
	public bool		m_activePlayerSpecific = false;

	/// <summary>
	/// Gets the type for this task.
	/// </summary>
	/// <returns>The type.</returns>
	public override EventTaskType GetTaskType()
	{
		return EventTaskType.ActivePlayer;
	}

	/// <summary>
	/// Gets the icon for this task type.
	/// </summary>
	/// <returns>The task icon path.</returns>
	public override string GetTaskIconPath()
	{
		return "Assets/Gizmos/CES/ces_event_active_player.png";
	}

	/// <summary>
	/// Gets the categorized type for this task.
	/// </summary>
	/// <returns>The categorized type.</returns>
	public static string GetCategorizedType()
	{
		return CES2Object.GetTaskCategoryName(CESTaskCategory.Gameplay) + "/" + CES2Event.GetTaskTypeName(EventTaskType.ActivePlayer);
	}

	/// <summary>
	/// Initialize the task, setting the reference to the Event and listening for game events.
	/// </summary>
	/// <param name="parent">Event Parent.</param>
	public override void Init(CES2Event parent)
	{
		base.Init(parent);
		GameEventManager.Instance.Subscribe(OnGameEvent, EventSourceType.Any);
	}

	/// <summary>
	/// While the event is active in two-player mode this sets the trigger every frame, whether or
	/// not m_activePlayerSpecific is set.
	/// </summary>
	public override void DoUpdate()
	{
		if (m_parent.IsSystemActive && m_parent.IsActivated)
		{
			if (PlayerManager.IsTwoPlayer)
			{
				m_parent.EventTriggered = true;
			}
		}
	}
	/// <summary>
	/// Only the two active-player game events are handled; everything else from the Any-source
	/// subscription is ignored.
	/// </summary>
	private void OnGameEvent(GameEvent evt, GameObject obj, GameEventArgs args)
	{
		if (m_parent.IsSystemActive && m_parent.IsActivated)
		{
			switch (evt)
			{
				case GameEvent.GirlIsActivePlayer:
					// This is an assignment, so with m_activePlayerSpecific set, a switch to the
					// other player clears a trigger set earlier.
					m_parent.EventTriggered = (!m_activePlayerSpecific || m_parent.m_subjectType == CESSubjectType.Girl);
					break;
				case GameEvent.CompanionIsActivePlayer:
					m_parent.EventTriggered = (!m_activePlayerSpecific || m_parent.m_subjectType == CESSubjectType.Companion);
					break;
				default:
					break;
			}
		}
	}
	/// <summary>
	/// Terminate this instance of the Task.
	/// </summary>
	public override void Term()
	{
		GameEventManager.Instance.Unsubscribe(OnGameEvent);
	}
}
