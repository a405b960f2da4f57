using System;
using System.Collections.Generic;
using UnityEngine;
#if UNITY_EDITOR
using UnityEditor;
#endif

public class CES2EventTaskAmmoImpact : CESEventTask
{
	/// <summary>
	/// Optionally specify the other object that would shoot the ammo.
	/// </summary>
	public Transform		m_otherShooter;

	/// <summary>
	/// Optionally specify the other object that would be hit.
	/// </summary>
	public Transform		m_otherHitObject;

	/// <summary>
	/// Generic subject type of the hit object.
	/// </summary>
	public CESSubjectType	m_hitObjectType;

	/// <summary>
	/// Optionally specify the identity of the ammo
	/// </summary>
	public GameObject		m_projectile;

	/// <summary>
	/// Fill out the type of collision to listen for.
	/// </summary>
	public AmmoImpactArgs.EventType	m_type;

	/// <summary>
	/// Should the ammo instance be destroyed after this collision is resolved.
	/// </summary>
	public bool				m_destroyAmmo;

	/// <summary>
	/// Optional time delay after the event before the ammo is destroyed.
	/// </summary>
	public float			m_destroyDelay;

	/// <summary>
	/// Specific subject identified as the shooter, used when m_subjectType was "Other"
	/// </summary>
	private Transform		m_theShooterSubject;

	/// <summary>
	/// Specific subject identified as the hit object, used when m_hitObjectType was "Other"
	/// </summary>
	private Transform		m_theHitSubject;

	/// <summary>
	/// Gets this task class' event type identified in the editor.
	/// </summary>
	/// <returns>The task type.</returns>
	public override EventTaskType GetTaskType()
	{
		return EventTaskType.AmmoImpact;
	}

	/// <summary>
	/// Returns path to icon asset associated to this task.
	/// </summary>
	/// <returns>path</returns>
	public override string GetTaskIconPath()
	{
		return "Assets/Gizmos/CES/ces_event_ammo.png";
	}

	/// <summary>
	/// Gets task class type name.
	/// </summary>
	/// <returns>The class name.</returns>
	public new static string GetCategorizedType()
	{
		return CES2Object.GetTaskCategoryName(CESTaskCategory.Gameplay) + "/" + CES2Event.GetTaskTypeName(EventTaskType.AmmoImpact);
	}

	/// <summary>
	/// Adds references to the specified task. Currently object referencing employed to remap object links on serialization by CESListForEventTask
	/// </summary>
	/// <param name="theObject">Object holding the reference mappings.</param>
	/// <param name="referenceList">List the references are added to.</param>
	public override void AddReferences(CES2Object theObject, ref List<CESReferenceObject> referenceList)
	{
		m_otherShooter = theObject.ValidateCESMapping<Transform>("m_otherShooter", m_otherShooter);
		if(m_otherShooter)
		{
			referenceList.Add(new CESReferenceObject(m_otherShooter.gameObject, CESObjectType.Event));
		}
			
		m_otherHitObject = theObject.ValidateCESMapping<Transform>("m_otherHitObject", m_otherHitObject);
		if(m_otherHitObject)
		{
			referenceList.Add(new CESReferenceObject(m_otherHitObject.gameObject, CESObjectType.Event));
		}

		m_projectile = theObject.ValidateCESMapping("m_projectile", m_projectile);
		if(m_projectile)
		{
			referenceList.Add(new CESReferenceObject(m_projectile, CESObjectType.Event));
		}

	}

	/// <summary>
	/// Initialize the task, setting the reference to the event and listening for ammo impact events.
	/// </summary>
	/// <param name="parent">Event Parent.</param>
	public override void Init(CES2Event parent)
	{
		base.Init(parent);

		// Point to the other shooter unless it's a player
		if (m_parent.m_subjectType == CESSubjectType.Other)
		{
			m_theShooterSubject = m_otherShooter;
		}
		else
		{
			GameObject thePlayer = PlayerManager.GetPlayer(m_parent.m_subjectType);
			if (thePlayer != null)
			{
				m_theShooterSubject = thePlayer.transform;
			}
		}

		// Point to the other hit subject unless it's a player
		if (m_hitObjectType == CESSubjectType.Other)
		{
			m_theHitSubject = m_otherHitObject;
		}
		else
		{
			GameObject thePlayer = PlayerManager.GetPlayer(m_hitObjectType);
			if (thePlayer != null)
			{
				m_theHitSubject = thePlayer.transform;
			}
		}


		GameEventManager.Instance.Subscribe(OnGameEvent, GameEvent.AmmoImpact);
	}

	/// <summary>
	/// Terminate this instance of the Task.
	/// </summary>
	public override void Term()
	{
		GameEventManager.Instance.Unsubscribe(OnGameEvent, GameEvent.AmmoImpact);
	}

	/// <summary>
	/// Gets called by the game events system when GameEvent.AmmoImpact is triggered.
	/// </summary>
	/// <param name="evt">Event type.</param>
	/// <param name="obj">GameObject associated to the event, if non-null.</param>
	/// <param name="args">Supplementary args, if non-null.</param>
	private void OnGameEvent(GameEvent evt, GameObject obj, GameEventArgs args)
	{
		if (evt != GameEvent.AmmoImpact)
		{
			return;
		}

		if (m_parent.IsSystemActive && m_parent.IsActivated)
		{
			AmmoImpactArgs ammoImpact = args as AmmoImpactArgs;

			// If these involved the right AmmoImpact type.
			if (m_type == ammoImpact.m_type)
			{
				// If this was the right shooter and hit object.
				if ((m_theShooterSubject == null || ammoImpact.m_shooter == m_theShooterSubject) &&
					(m_theHitSubject == null || ammoImpact.m_hitObj == m_theHitSubject))
				{
					// If this was the right type of projectile.
					if ((m_projectile == null || ammoImpact.m_projectile == m_projectile))
					{
						m_parent.EventTriggered = true;
						if (m_destroyAmmo && ammoImpact.m_projectile != null)
						{
							if (m_destroyDelay > 0.0f)
							{
								DestroyObjectWithDelay destPause = ammoImpact.m_projectile.AddComponent<DestroyObjectWithDelay>();
								if (destPause != null)
								{
									destPause.m_delay = m_destroyDelay;
								}
							}
							else
							{
								GameObject.Destroy(ammoImpact.m_projectile);
							}
						}
					}
				}
			}
		}
	}
}
