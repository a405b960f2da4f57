using System;
using UnityEngine;

/// <summary>
/// A volume on a moving object (platform, boat, spirit): the characters that enter it are parented to the object
/// and carried along, and released when they leave. The motion of the object is tracked so that characters can
/// take it along into their jumps.
/// </summary>
public class AutoparentCharacter : TriggerBase
{
	[SerializeField]
	private Transform m_parentObject = null;		// what the characters are parented to; the trigger's own parent when empty

	[SerializeField]
	private bool m_unparentOnUngrounded = true;	// spawned AI leave the object as soon as they leave the ground

	public bool m_dontAutoLandOnEntry = false;		// a character falling into the volume does not land at once
	public bool m_dontImpartVelocityToJumps = false;	// the vertical motion of the object is not added to jumps
	public bool m_useGlobalPositionForIntent = false;	// the partner AI measures its moves in the world, not on the object

	public Action<AutoparentCharacter, AutoparentEventArgs> AutoparentingOccurred;

	private Vector3 m_lastParentPosition;
	private Vector3 m_velocity = Vector3.zero;

	private void Reset()
	{
		m_shape = TriggerShape.Box;
		m_triggerColor = new Color(0.2f, 0.6f, 0.9f, 0.4f);
	}

	protected override void Start()
	{
		base.Start();

		if (HasParent)
		{
			m_lastParentPosition = TheParent.position;
		}
	}

	protected virtual void LateUpdate()
	{
		if (!HasParent || Time.deltaTime <= 0.0f)
		{
			return;
		}

		m_velocity = (TheParent.position - m_lastParentPosition) / Time.deltaTime;
		m_lastParentPosition = TheParent.position;
	}

	protected override void OnTriggerEnter(Collider other)
	{
		base.OnTriggerEnter(other);

		if (m_skippedActor)
		{
			return;
		}

		ParentCharacter(m_currentTriggeringObj);
	}

	protected override void OnTriggerStay(Collider other)
	{
		base.OnTriggerStay(other);

		if (m_skippedActor)
		{
			return;
		}

		// a character released while inside (dangling, swimming) is taken again once it stands on the object
		CharacterAnimBase animCtrl = m_currentTriggeringObj.GetComponent<CharacterAnimBase>();
		if (animCtrl != null && animCtrl.ActiveParentingTrigger == null && animCtrl.CharController != null && animCtrl.CharController.IsGrounded)
		{
			ParentCharacter(m_currentTriggeringObj);
		}
	}

	protected override void OnTriggerExit(Collider other)
	{
		base.OnTriggerExit(other);

		if (m_skippedActor)
		{
			return;
		}

		CharacterAnimBase animCtrl = m_currentTriggeringObj.GetComponent<CharacterAnimBase>();
		if (animCtrl == null)
		{
			return;
		}

		bool wasParented = animCtrl.ActiveParentingTrigger == this;
		animCtrl.OnAutoUnparent(this);

		if (wasParented && AutoparentingOccurred != null)
		{
			AutoparentingOccurred(this, new AutoparentEventArgs(m_currentTriggeringObj, false));
		}
	}

	private void ParentCharacter(Transform character)
	{
		CharacterAnimBase animCtrl = character.GetComponent<CharacterAnimBase>();
		if (animCtrl == null || animCtrl.ActiveParentingTrigger == this)
		{
			return;
		}

		animCtrl.OnAutoParent(this);

		if (animCtrl.ActiveParentingTrigger == this && AutoparentingOccurred != null)
		{
			AutoparentingOccurred(this, new AutoparentEventArgs(character, true));
		}
	}

	public Transform TheParent
	{
		get { return (m_parentObject != null) ? m_parentObject : transform.parent; }
	}

	public bool HasParent
	{
		get { return TheParent != null; }
	}

	public bool UnparentOnUngrounded
	{
		get { return m_unparentOnUngrounded; }
	}

	// Motion of the object, per second
	public Vector3 Velocity
	{
		get { return m_velocity; }
	}

	public Vector3 LateralVelocity
	{
		get { return new Vector3(m_velocity.x, 0.0f, m_velocity.z); }
	}
}
