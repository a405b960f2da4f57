/*
 * Scales a Transform's localScale from its Init value toward m_scaleValue, either at once or over
 * a curve-shaped timed run. It also moves the object so that the chosen corner of its bounds stays
 * in place while it grows or shrinks. The subject is m_scaleObject for a Static subject type, and
 * otherwise the player object for the parent's subject type. Init captures the starting scale and
 * world bounds and predicts the final bounds in proportion to the scale. Each DoUpdate converts
 * the scale change since the previous frame into a bounds change and shifts the position by half
 * of it.
 */
using UnityEngine;

[ExecuteInEditMode]
public class CES2ActionTaskScaleObject : CESActionTask
{
    public Vector3 m_scaleValue = Vector3.one;
    public Transform m_scaleObject = null;
    public AnimationCurve m_scaleCurve = null;
    public float m_scaleDuration = 0f;
    public ActionLoopType m_scaleLoopType = ActionLoopType.None;
    public ActionScaleReference m_scaleReference = ActionScaleReference.Center;

	/// <summary>
	/// Resolved once in Init; every scale and position write goes to this Transform rather than
	/// directly to m_scaleObject.
	/// </summary>
	private Transform m_theSubject = null;
    private Vector3 m_initialScale = Vector3.one;
    private Timer m_timer = null;
    private bool m_reverse = false;
    /// <summary>
    /// World-space bounds sizes at the start and predicted at the target scale; their difference
    /// drives the corner-anchoring shift.
    /// </summary>
    private Vector3 m_initialBounds;
    private Vector3 m_finalBounds;
	
    public Vector3 m_originalScale = Vector3.zero;
	public float m_originalDuration = 0f;
	
	public override ActionTaskType GetTaskType()
    {
        return ActionTaskType.ScaleObject;
    }

    public override string GetTaskIconPath()
    {
        return "Assets/Gizmos/CES/ces_action_scale.png";
    }

    public static string GetCategorizedType()
    {
        return CES2Object.GetTaskCategoryName(CESTaskCategory.Transform) + "/" + CES2Action.GetTaskTypeName(ActionTaskType.ScaleObject);
    }

    public override void AddReferences(CES2Object theObject, ref System.Collections.Generic.List<CESReferenceObject> referenceList)
    {
        m_scaleObject = theObject.ValidateCESMapping<Transform>("m_scaleObject", m_scaleObject);
		if (m_scaleObject)
		{
			referenceList.Add(new CESReferenceObject(m_scaleObject.gameObject, CESObjectType.Action ) );
		}
    }

    public override void MapSubscriptions()
    {
        m_parent.SubscriptionPackageList.Add(new SubscriptionPackage2("Scale X", new CES2Action.SubscriptionDelegate(UpdateScaleX)));
        m_parent.SubscriptionPackageList.Add(new SubscriptionPackage2("Scale Y", new CES2Action.SubscriptionDelegate(UpdateScaleY)));
        m_parent.SubscriptionPackageList.Add(new SubscriptionPackage2("Scale Z", new CES2Action.SubscriptionDelegate(UpdateScaleZ)));
        m_parent.SubscriptionPackageList.Add(new SubscriptionPackage2("Duration", new CES2Action.SubscriptionDelegate(UpdateDuration)));
        m_parent.SubscriptionPackageList.Add(new SubscriptionPackage2(SCRUB_PERCENTAGE_NAME, new CES2Action.SubscriptionDelegate(UpdateScrubPercentage)));
    }
    public void UpdateScaleX(float theValue, PublisherUpdateMethod method)
    {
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
    public void UpdateDuration(float theValue, PublisherUpdateMethod method)
    {
        m_parent.UpdateSubscriptionValue(ref m_scaleDuration, m_originalDuration, theValue, method);
    }
    public void UpdateScrubPercentage(float theValue, PublisherUpdateMethod method)
    {
        m_parent.UpdateScrubPercentage(ref m_scrubPercentage, theValue, method);
        StopTiming();
    }

    public override void Init(CES2Action parent)
	{
		base.Init( parent );
		m_timer = new Timer();
		m_reverse = false;
		
		if (m_parent.m_subjectType == CESSubjectType.Static)
		{
			m_theSubject = m_scaleObject;
		}
		else
		{
			GameObject pGO = PlayerManager.GetPlayer( m_parent.m_subjectType );
			
			if (pGO != null)
			{
				m_theSubject = pGO.transform;
			}
		}
		
        if (m_theSubject != null)
        {
			m_initialScale = m_theSubject.localScale;			
			m_initialBounds = Vector3.zero;
			
			// Collider bounds take precedence over renderer bounds; with neither, the bounds stay
			// zero and the position is never shifted.
			if (m_theSubject.collider != null)
			{
				m_initialBounds = m_theSubject.collider.bounds.size;
			}
			else if (m_theSubject.renderer != null)
			{
				m_initialBounds = m_theSubject.renderer.bounds.size;
			}
			
			// A zero component in either scale would divide by zero below. Returning here also
			// leaves m_originalScale and m_originalDuration unset by this Init.
			if (m_scaleValue.x == 0 || m_scaleValue.y == 0 || m_scaleValue.z == 0 ||
				m_initialScale.x == 0 || m_initialScale.y == 0 || m_initialScale.z == 0)
			{
				return;	
			}
			
			// Bounds scale by the same ratio as the scale. For example, bounds 2, target scale 3
			// and starting scale 1 give final bounds 6.
			m_finalBounds.x = m_initialBounds.x * (m_scaleValue.x / m_initialScale.x);
			m_finalBounds.y = m_initialBounds.y * (m_scaleValue.y / m_initialScale.y);
			m_finalBounds.z = m_initialBounds.z * (m_scaleValue.z / m_initialScale.z);
		}
		
		m_originalScale = m_scaleValue;
		m_originalDuration = m_scaleDuration;
	}
	
	public override void DoWork()
	{
		DebugTools.BeginProfile("CES2ActionTaskScaleObject.DoWork");

        m_parent.UpdateSubscriptions();

		if (m_scaleDuration > 0) 
		{
			m_timer.StartTiming();
		} 
		else if (m_theSubject != null)
		{
			m_theSubject.localScale = m_scaleValue;
			m_parent.ActionCompleted = true;
		}
		
		DebugTools.EndProfile();
	}

	public override void DoUpdate()
	{
		DebugTools.BeginProfile("CES2ActionTaskScaleObject.DoUpdate");

        base.DoUpdate();
		if (m_theSubject == null) 
		{
			return;	
		}

        // Same timer-then-subscription order as the box collider task, so a published scrub value
        // wins for this frame.
        m_scrubPercentage = m_timer.GetElapsed() / m_scaleDuration;
        m_parent.UpdateSubscriptions();

		float scaleScale = m_scaleCurve.Evaluate( m_scrubPercentage );
		
		// The scale from the previous frame, kept so this frame's change can be measured.
		Vector3 scalePrev = m_theSubject.localScale;
		float scaleScaleChange = 0f;
		// The measuring axis is the first one whose target differs from its start: x, then y, and
		// otherwise z. If no axis changes, the range is 0 and no shift happens.
		int scaleAxis = (m_initialScale.x != m_scaleValue.x) ? 0 : ((m_initialScale.y != m_scaleValue.y) ? 1 : 2);
		float scaleRange = Mathf.Abs( m_initialScale[scaleAxis] - m_scaleValue[scaleAxis] );
		
		if ( m_reverse )
		{
			m_theSubject.localScale = Vector3.Lerp( m_scaleValue, m_initialScale, scaleScale );
			if (scaleRange > 0f) scaleScaleChange = (scalePrev[scaleAxis] - m_theSubject.localScale[scaleAxis]) / scaleRange;
		}
		else
		{
			m_theSubject.localScale = Vector3.Lerp( m_initialScale, m_scaleValue, scaleScale );
			// Fraction of the full range covered this frame. For example, start 1, target 3 (range
			// 2), and a move from 1.5 to 2 gives 0.25.
			if (scaleRange > 0f) scaleScaleChange = (m_theSubject.localScale[scaleAxis] - scalePrev[scaleAxis]) / scaleRange;
		}
		
		Vector3 vTrans = m_theSubject.position;
		Vector3 boundsDiff = (m_finalBounds - m_initialBounds);
		
		// Half of the bounds change, because an object scaling about its position moves each edge
		// by half its growth. A fraction of 0.25 with a bounds difference of 4 moves the position
		// 0.5.
		Vector3 boundsChange = scaleScaleChange * boundsDiff * 0.5f;
		
		// Each corner case moves the position along the signs that keep that corner fixed; Center
		// and any other value leave the position alone.
		switch(m_scaleReference)
		{
		 	case ActionScaleReference.BottomLeft:
			{
				vTrans = vTrans + boundsChange;
				break;	
			}
			case ActionScaleReference.BottomRight:
			{
				vTrans.x = vTrans.x - boundsChange.x;
				vTrans.y = vTrans.y + boundsChange.y;
				break;	
			}
			case ActionScaleReference.TopLeft:
			{
				vTrans.x = vTrans.x + boundsChange.x;
				vTrans.y = vTrans.y - boundsChange.y;
				break;	
			}
			case ActionScaleReference.TopRight:
			{
				vTrans = vTrans - boundsChange;	
				break;	
			}
			default:
			{
				break;
			}
		}
		
		// Z is restored, so anchoring only ever shifts x and y.
		vTrans.z = m_theSubject.position.z;
		m_theSubject.position = vTrans;
		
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
                    // Plain looping resets only the scale; any position shifts already made stay
                    // in place.
                    m_theSubject.localScale = m_initialScale;	
                }
				m_timer.StartTiming();
			}
		}

		DebugTools.EndProfile();
	}

	public void StopTiming()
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
			if ( m_timer != null )
			{
				return m_timer.GetElapsedPercentage( m_scaleDuration );
			}
			
			return 0f;
		}
	}
}
