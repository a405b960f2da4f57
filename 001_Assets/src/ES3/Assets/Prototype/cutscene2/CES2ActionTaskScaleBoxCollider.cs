/*
 * Drives a BoxCollider's size and/or center from the values it had at Init toward the configured
 * targets, either at once or over a timed run shaped by an animation curve. Init records the
 * collider's starting size and center, along with the configured targets and duration as a
 * baseline for published values. DoWork refreshes subscriptions and then either starts the timer
 * or applies the targets and completes. While the timer runs, DoUpdate maps elapsed time through
 * the curve and lerps each frame, then ends, restarts or reverses at the end of each run according
 * to the loop type.
 */
using UnityEngine;

[ExecuteInEditMode]
public class CES2ActionTaskScaleBoxCollider : CESActionTask
{
    public Vector3 m_scaleValue = Vector3.one;
	public BoxCollider m_scaleBoxCollider = null;
    public Vector3 m_boxCenterValue = Vector3.zero;
    public AnimationCurve m_scaleCurve = null;
	public float m_scaleDuration = 0f;
    public ActionLoopType m_scaleLoopType = ActionLoopType.None;
    public ActionScaleReference m_scaleReference = ActionScaleReference.Center;
    /// <summary>
    /// Size and center are written only when their matching flag is set, so either one can be
    /// animated while the other is left alone.
    /// </summary>
    public bool m_boxAdjustScale = false;
    public bool m_boxAdjustCenter = false;


    /// <summary>
    /// Starting endpoints read from the collider at Init; without a collider they keep their
    /// defaults of one and zero.
    /// </summary>
    private Vector3 m_initialScale = Vector3.one;
    private Vector3 m_initialCenter = Vector3.zero;
    private Timer m_timer = null;
    /// <summary>
    /// Set only by PingPong looping; when true the lerp runs from the target back to the starting
    /// values.
    /// </summary>
    private bool m_reverse = false;

    /// <summary>
    /// Baseline copies of the configured targets and duration taken at Init, passed to the parent
    /// alongside each published value.
    /// </summary>
    public Vector3 m_originalScale = Vector3.zero;
    public Vector3 m_originalCenter = Vector3.zero;
    public float m_originalDuration = 0f;

    public override ActionTaskType GetTaskType()
    {
        return ActionTaskType.ScaleBoxCollider;
    }

    public override string GetTaskIconPath()
    {
        return "Assets/Gizmos/CES/ces_action_scalecoll.png";
    }

    public static string GetCategorizedType()
    {
        return CES2Object.GetTaskCategoryName(CESTaskCategory.Physics) + "/" + CES2Action.GetTaskTypeName(ActionTaskType.ScaleBoxCollider);
    }

    public override void AddReferences(CES2Object theObject, ref System.Collections.Generic.List<CESReferenceObject> referenceList)
    {
        m_scaleBoxCollider = theObject.ValidateCESMapping<BoxCollider>("m_scaleBoxCollider", m_scaleBoxCollider);
		if (m_scaleBoxCollider)
		{
			referenceList.Add(new CESReferenceObject(m_scaleBoxCollider.gameObject, CESObjectType.Action ) );
		}
    }

    public override void MapSubscriptions()
    {
        // Each registered name routes a published float to one delegate, which writes a single
        // field of this task.
        m_parent.SubscriptionPackageList.Add(new SubscriptionPackage2("Scale X", new CES2Action.SubscriptionDelegate(UpdateScaleX)));
        m_parent.SubscriptionPackageList.Add(new SubscriptionPackage2("Scale Y", new CES2Action.SubscriptionDelegate(UpdateScaleY)));
        m_parent.SubscriptionPackageList.Add(new SubscriptionPackage2("Scale Z", new CES2Action.SubscriptionDelegate(UpdateScaleZ)));
        m_parent.SubscriptionPackageList.Add(new SubscriptionPackage2("Center X", new CES2Action.SubscriptionDelegate(UpdateCenterX)));
        m_parent.SubscriptionPackageList.Add(new SubscriptionPackage2("Center Y", new CES2Action.SubscriptionDelegate(UpdateCenterY)));
        m_parent.SubscriptionPackageList.Add(new SubscriptionPackage2("Center Z", new CES2Action.SubscriptionDelegate(UpdateCenterZ)));
        m_parent.SubscriptionPackageList.Add(new SubscriptionPackage2("Duration", new CES2Action.SubscriptionDelegate(UpdateDuration)));
        m_parent.SubscriptionPackageList.Add(new SubscriptionPackage2(SCRUB_PERCENTAGE_NAME, new CES2Action.SubscriptionDelegate(UpdateScrubPercentage)));
    }
    public void UpdateScaleX(float theValue, PublisherUpdateMethod method)
    {
        // The ref lets the parent write straight into the x component of the target size, with the
        // Init baseline passed alongside the published value and method.
        m_parent.UpdateSubscriptionValue(ref m_scaleValue.x, m_originalScale.x, theValue, method);
    }
    public void UpdateScaleY(float theValue, PublisherUpdateMethod method)
    {
        m_parent.UpdateSubscriptionValue(ref m_scaleValue.y, m_originalScale.y, theValue, method);
    }
    public void UpdateScaleZ(float theValue, PublisherUpdateMethod method)
    {
        m_parent.UpdateSubscriptionValue(ref m_scaleValue.z, m_originalScale.z, theValue, method);
    }
    public void UpdateCenterX(float theValue, PublisherUpdateMethod method)
    {
        m_parent.UpdateSubscriptionValue(ref m_boxCenterValue.x, m_originalCenter.x, theValue, method);
    }
    public void UpdateCenterY(float theValue, PublisherUpdateMethod method)
    {
        m_parent.UpdateSubscriptionValue(ref m_boxCenterValue.y, m_originalCenter.y, theValue, method);
    }
    public void UpdateCenterZ(float theValue, PublisherUpdateMethod method)
    {
        m_parent.UpdateSubscriptionValue(ref m_boxCenterValue.z, m_originalCenter.z, theValue, method);
    }
    public void UpdateDuration(float theValue, PublisherUpdateMethod method)
    {
        // Scaled takes the published value as the duration itself; any other method multiplies the
        // baseline, for example a 2 s original and a value of 1.5 give 3 s.
        if (method == PublisherUpdateMethod.Scaled)
        {
            m_scaleDuration = theValue;
        }
        else
        {
            m_scaleDuration = m_originalDuration * theValue;
        }
    }
    public void UpdateScrubPercentage(float theValue, PublisherUpdateMethod method)
    {
        m_parent.UpdateScrubPercentage(ref m_scrubPercentage, theValue, method);
        // Stopping the timer freezes elapsed time, so the scrub value is not replaced by a
        // still-advancing timer on later frames.
        StopTiming();
    }

    public override void Init(CES2Action parent)
	{
		base.Init( parent );
		// A fresh Timer and forward direction on every Init, so a rerun does not inherit a
		// previous run's state.
		m_timer = new Timer();
		m_reverse = false;

        if (m_scaleBoxCollider != null)
        {
            m_initialScale = m_scaleBoxCollider.size;
            m_initialCenter = m_scaleBoxCollider.center;
        }

        m_originalScale = m_scaleValue;
        m_originalCenter = m_boxCenterValue;
        m_originalDuration = m_scaleDuration;
	}

	public override void DoWork()
	{
		DebugTools.BeginProfile("CES2ActionTaskScaleBoxCollider.DoWork");

        m_parent.UpdateSubscriptions();

		// A positive duration defers all writes to DoUpdate; with zero duration and no collider
		// the action is not marked complete here.
		if (m_scaleDuration > 0) 
		{
			m_timer.StartTiming();
		} 
		else if (m_scaleBoxCollider != null)
		{
            if (m_boxAdjustScale)
            {
                m_scaleBoxCollider.size = m_scaleValue;    
            }
            if (m_boxAdjustCenter)
            {
                m_scaleBoxCollider.center = m_boxCenterValue;
            }

			m_parent.ActionCompleted = true;
		}

		DebugTools.EndProfile();
	}  

	public override void DoUpdate()
	{
		DebugTools.BeginProfile("CES2ActionTaskScaleBoxCollider.DoUpdate");

        base.DoUpdate();
		if (m_scaleBoxCollider == null) 
		{
			return;	
		}

        // Elapsed over duration, for example 0.5 s of a 2 s run gives 0.25. UpdateSubscriptions
        // runs after this, so a published scrub value can override the timer-derived one for this
        // frame.
        m_scrubPercentage = m_timer.GetElapsed() / m_scaleDuration;
        m_parent.UpdateSubscriptions();
        
		// The curve reshapes linear progress; Vector3.Lerp clamps its factor to the 0 to 1 range.
		float scaleScale = m_scaleCurve.Evaluate( m_scrubPercentage );

        if (m_reverse)
        {
            if (m_boxAdjustScale)
            {
                m_scaleBoxCollider.size = Vector3.Lerp(m_scaleValue, m_initialScale, scaleScale);    
            }
            if (m_boxAdjustCenter)
            {
                m_scaleBoxCollider.center = Vector3.Lerp(m_boxCenterValue, m_initialCenter, scaleScale);
            }
        }
        else
        {
            if (m_boxAdjustScale)
            {
                m_scaleBoxCollider.size = Vector3.Lerp(m_initialScale, m_scaleValue, scaleScale);    
            }
            if (m_boxAdjustCenter)
            {
                m_scaleBoxCollider.center = Vector3.Lerp(m_initialCenter, m_boxCenterValue, scaleScale);
            }
        }

		// None stops and completes. PingPong flips direction and restarts. Any other loop type
		// snaps both size and center back to their starting values, regardless of the adjust
		// flags, before restarting.
		if ( m_timer.IsRunElapsed( m_scaleDuration ) ) 
		{
			if (m_scaleLoopType == ActionLoopType.None) 
			{
				m_timer.StopTiming();
				m_parent.ActionCompleted = true;
			}
			else
			{
                if (m_scaleLoopType == ActionLoopType.PingPong)
                {
                    m_reverse = !m_reverse;
                }
                else
                {
                    m_scaleBoxCollider.size = m_initialScale;
                    m_scaleBoxCollider.center = m_initialCenter;
                }
				m_timer.StartTiming();
			}
		}

		DebugTools.EndProfile();
	}

	public void StopTiming(  )
	{
        m_timer.StopTiming();
	}

	public override void OnInterrupt()
	{
		m_timer.StopTiming();
		m_parent.ActionCompleted = true;
	}

	public override bool UsesProgressBar()
	{
		// The bar is shown only for a timed run that is active and not yet complete.
		return ( m_parent.IsActivated && !m_parent.ActionCompleted && m_scaleDuration > 0f );
	}

	public override float ProgressBarPct
	{
		get
		{
			// Before Init there is no timer, so progress reads 0.
			if ( m_timer != null )
			{
				return m_timer.GetElapsedPercentage( m_scaleDuration );
			}

			return 0f;
		}
	}
}
