/*
 * Drives the x and y scroll rates of a ScrollingUVs object, either at once or shaped by curves
 * over a timed run. Init saves the configured speeds as the baseline for the SpeedX and SpeedY
 * subscriptions. When m_duration is not positive, DoWork writes the speeds directly and completes.
 * Otherwise DoWork starts the timer, and DoUpdate rewrites the rates each frame from the curves
 * until the duration has elapsed. OnInterrupt stops the timer and completes.
 */
using UnityEngine;

public class CES2ActionTaskUVSpeed : CESActionTask
{
	public ScrollingUVs m_uvObject;

	public bool m_doX = true;
	public bool m_doY = true;
	public float m_speedX = 1;
	public float m_speedY = 1;
	public float m_duration = 1;
	/// <summary>
	/// Both default curves return 0 across their range, so a timed run with untouched curves drives
	/// the selected rates to 0 rather than to the speeds.
	/// </summary>
	public AnimationCurve m_curveX = AnimationCurve.Linear(0, 0, 1.0f, 0);
	public AnimationCurve m_curveY = AnimationCurve.Linear(0, 0, 1.0f, 0);
	
	private Timer m_timer;

	/// <summary>
	/// Baseline speeds captured in Init and handed to UpdateSubscriptionValue along with each
	/// published value.
	/// </summary>
	private float m_originalSpeedX;
	private float m_originalSpeedY;

	public override ActionTaskType GetTaskType()
	{
		return ActionTaskType.ScrollingUVSpeed;
	}

	public override string GetTaskIconPath()
	{
		return "Assets/Gizmos/CES/ces_action_uv.png";
	}

    public static string GetCategorizedType()
    {
        return CES2Object.GetTaskCategoryName(CESTaskCategory.Effects) + "/" + CES2Action.GetTaskTypeName(ActionTaskType.ScrollingUVSpeed);
    }
	
	public override void AddReferences(CES2Object theObject, ref System.Collections.Generic.List<CESReferenceObject> referenceList)
	{
		// validate
        m_uvObject = theObject.ValidateCESMapping<ScrollingUVs>("m_uvObject", m_uvObject);
		
		if(m_uvObject)
			referenceList.Add(new CESReferenceObject(m_uvObject.gameObject, CESObjectType.Action));
	}
	
	public override void MapSubscriptions()
	{
		m_parent.SubscriptionPackageList.Add(new SubscriptionPackage2("SpeedX", new CES2Action.SubscriptionDelegate(this.UpdateSpeedX)));
		m_parent.SubscriptionPackageList.Add(new SubscriptionPackage2("SpeedY", new CES2Action.SubscriptionDelegate(this.UpdateSpeedY)));
	}

	public void UpdateSpeedX(float theValue, PublisherUpdateMethod method)
	{
		m_parent.UpdateSubscriptionValue(ref m_speedX, m_originalSpeedX, theValue, method);
	}

	public void UpdateSpeedY(float theValue, PublisherUpdateMethod method)
	{
		m_parent.UpdateSubscriptionValue(ref m_speedY, m_originalSpeedY, theValue, method);
	}

    // ---------

	public override void Init(CES2Action parent)
	{
		base.Init(parent);
		
		m_timer = new Timer();

		m_originalSpeedX = m_speedX;
		m_originalSpeedY = m_speedY;
	}
	
	public override void DoWork()
	{
		DebugTools.BeginProfile("CES2ActionTaskUVSpeed.DoWork");
		
		if(m_uvObject == null)
		{
			DebugTools.EndProfile();
			return;
		}
		
		// START THE TIMER
		if(m_duration > 0)
			m_timer.StartTiming();
		else
		{
			// Only the instant path pulls subscriptions here; the timed path pulls them every
			// frame in DoUpdate.
			m_parent.UpdateSubscriptions();
			
			if(m_doX)
				m_uvObject.uvAnimationRate.x = m_speedX;
			
			if(m_doY)
				m_uvObject.uvAnimationRate.y = m_speedY;
			
			m_parent.ActionCompleted = true;
		}
		
		DebugTools.EndProfile();
	}
	
	public override void DoUpdate()
	{
		DebugTools.BeginProfile("CES2ActionTaskUVSpeed.DoUpdate");
		
		// do the base
		base.DoUpdate();
		
		// Checked after base.DoUpdate, so the base update still runs when there is no target.
		if(m_uvObject == null)
		{
			DebugTools.EndProfile();
			return;
		}
		
		m_parent.UpdateSubscriptions();
		
		// Each frame the rate is the curve value times the current speed; for example, with
		// m_speedX 2 and m_curveX evaluating to 0.5 at this pct, uvAnimationRate.x becomes 1.
		float pct = m_timer.GetElapsedPercentage(m_duration);
		
		if(m_doX)
			m_uvObject.uvAnimationRate.x = m_curveX.Evaluate (pct) * m_speedX;
		
		if(m_doY)
			m_uvObject.uvAnimationRate.y = m_curveY.Evaluate (pct) * m_speedY;
		
		// check to see if we should stop timing
		if(m_timer.IsRunElapsed(m_duration))
		{
			// We're done. Don't loop. Just stop timing and don't reset.
			m_timer.StopTiming();
			m_parent.ActionCompleted = true;
		}
		
		DebugTools.EndProfile();
	}
	
	// manually interrupt it
	public override void OnInterrupt ()
	{
		base.OnInterrupt ();
		
		m_timer.StopTiming();
		m_parent.ActionCompleted = true;
	}
	
	public override bool UsesProgressBar ()
	{
		return (m_parent.IsActivated && !m_parent.ActionCompleted && m_duration > 0);
	}
	
	public override float ProgressBarPct
	{
		get { return (m_timer != null) ? m_timer.GetElapsedPercentage(m_duration) : 0.0f; }
	}
}
