using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Sets the walker's speed, either at once or scaled by m_curve over m_duration seconds.
/// </summary>
public class CES2ActionTaskSpiritWalkerSpeed : CESActionTask
{
	public SpiritWalkerAnimController m_spiritWalker; // Object with which to access the spirit walker
	public float m_walkSpeed = 1.0f; // new walking speed

	public AnimationCurve m_curve = new AnimationCurve();	// curve to drive walker speed
	public float m_duration = 0.0f; // duration of transition
	private Timer m_timer = null; // timer to drive transition
	/// <summary>
	/// Public so it is serialized, but Init overwrites it every time.
	/// </summary>
	public float m_originalSpeed = 0.0f;		// original walk speed value (for reinits and such)

	#region task type

	public override ActionTaskType GetTaskType() { return ActionTaskType.SpiritWalkerSpeed; }
	public override string GetTaskIconPath() { return "Assets/Gizmos/CES/ces_action_spirit_tree_speed.png"; }

	static public string GetCategorizedType() { return CES2Object.GetTaskCategoryName(CESTaskCategory.Gameplay) + "/" + CES2Action.GetTaskTypeName(ActionTaskType.SpiritWalkerSpeed); }

	#endregion

	public override void AddReferences(CES2Object theObject, ref List<CESReferenceObject> referenceList)
	{
		m_spiritWalker = theObject.ValidateCESMapping<SpiritWalkerAnimController>("m_spiritWalker", m_spiritWalker);
		if(m_spiritWalker) referenceList.Add(new CESReferenceObject(m_spiritWalker.gameObject, CESObjectType.Action));
	}

	public override void MapSubscriptions()
	{
		m_parent.SubscriptionPackageList.Add(new SubscriptionPackage2("Walk Speed", UpdateSpeed));
	}
	public void UpdateSpeed(float theValue, PublisherUpdateMethod method)
	{
		// m_originalSpeed is the base that UpdateSubscriptionValue resets or offsets from, so
		// publishers never build on an already-changed speed.
		m_parent.UpdateSubscriptionValue(ref m_walkSpeed, m_originalSpeed, theValue, method);
	}

	public override void Init(CES2Action parent)
	{
		base.Init(parent);

		// cache the current speed
		m_originalSpeed = m_walkSpeed;

		m_timer = new Timer();
	}

	public override void DoWork()
	{
		// Without a walker the action never completes.
		if(m_spiritWalker == null)
			return;

		DebugTools.BeginProfile("CES2ActionTaskSpiritWalkerSpeed.DoWork");

		// if duration is 0, that means instant switch
		if(m_duration > 0.0f)
			m_timer.StartTiming();
		else
		{
			m_spiritWalker.m_walkSpeed = m_walkSpeed;
			m_parent.ActionCompleted = true;
		}

		DebugTools.EndProfile();
	}
	
	public override void OnInterrupt()
	{
		base.OnInterrupt();

		// The walker keeps whatever speed was last written. Nothing is restored.
		m_timer.StopTiming();

		m_parent.ActionCompleted = true;
	}
	
	public override void DoUpdate()
	{
		DebugTools.BeginProfile("CES2ActionTaskSpiritWalkerSpeed.DoUpdate");
		
		base.DoUpdate();
		
		if(m_spiritWalker == null)
		{
			DebugTools.EndProfile();
			return;
		}
		
		if(!m_timer.IsTiming())
		{
			DebugTools.EndProfile();
			return;
		}
		
		// test against timer
		if(m_timer.IsRunElapsed(m_duration))
		{
			// stop timing
			m_timer.StopTiming();

			// let anything that wanted to wait on this know that we're done
			m_parent.ActionCompleted = true;
		}

		// Subscriptions are applied before the speed is written, so a published value takes effect
		// this frame.
		m_parent.UpdateSubscriptions();

		// drive walker forward
		m_spiritWalker.m_walkSpeed = m_walkSpeed * m_curve.Evaluate(m_timer.GetElapsedPercentage(m_duration));
		
		DebugTools.EndProfile();
	}

	// Action uses progress bar
	public override bool UsesProgressBar() { return m_parent.IsActivated && !m_parent.ActionCompleted && m_duration > 0.0f; }
	public override float ProgressBarPct
	{
		get
		{
			// Before Init the timer is null, so report zero.
			if(m_timer != null)
				return m_timer.GetElapsedPercentage(m_duration);
			return 0.0f;
		}
	}
}
