using UnityEngine;

/// <summary>
/// Moves a subject toward a destination, along a direction for a distance, or along a direction at
/// a speed, either over a duration or by speed, with Once, Loop or PingPong repeat.
/// </summary>
public class CES2ActionTaskTranslateObject : CESActionTask
{
	/// <summary>
	/// Holds the destination while DestinationX/Y/Z subscriptions drive it, since each axis is
	/// updated on its own.
	/// </summary>
	private Vector3 m_subscribedDestination = Vector3.zero;

	public Transform m_otherObjectToTranslate;
	public float m_translateSpeed;
	
	public CESSubjectType m_destinationType;
	public Transform m_translateDestination;		// If this is not valid, translations with no destinations will be translated by duration or by traveling a certain distance without a destination.

	public Vector3 m_translateDirection;
	
	public float m_translateDuration;
	public float m_translateDistance;
	
	public bool m_variableSpeedTranslation;
	public AnimationCurve m_translationSpeedCurve;
	public bool m_pingPongTranslateSpeedCurve;
	public ActionLoopType m_translateLoopType;
	public bool m_useLocalPosition;

	private Transform m_theSubject;
	private Transform m_theDestination;

	private Timer m_timer;
	private bool m_hasDestination;

	private ActorController m_charCtrl;

	private Vector3 m_initialPosition;

	private bool m_reverse;
	private float m_distanceTraveled;
	private float m_prevScrubPct;

	// Need new vars so we can save off the baseline arguments.
	public float m_originalSpeed;
	public float m_originalDuration;
	public float m_originalDistance;
	public Vector3 m_originalDestPos;
	public bool m_updatingDestination;

	public override ActionTaskType GetTaskType()
	{
		return ActionTaskType.TranslateObject;
	}

	public override string GetTaskIconPath()
	{
		return "Assets/Gizmos/CES/ces_action_translate.png";
	}

    public static string GetCategorizedType()
    {
        return CES2Object.GetTaskCategoryName(CESTaskCategory.Transform) + "/" + CES2Action.GetTaskTypeName(ActionTaskType.TranslateObject);
    }
	
	public override void AddReferences(CES2Object theObject, ref System.Collections.Generic.List<CESReferenceObject> referenceList)
	{
		// validate
		m_otherObjectToTranslate = theObject.ValidateCESMapping<Transform>("m_otherObjectToTranslate", m_otherObjectToTranslate);
		
		if(m_otherObjectToTranslate)
			referenceList.Add(new CESReferenceObject(m_otherObjectToTranslate.gameObject, CESObjectType.Action));
	}
	
	public override void MapSubscriptions()
	{
		m_parent.SubscriptionPackageList.Add(new SubscriptionPackage2("Speed", new CES2Action.SubscriptionDelegate(this.UpdateSpeed)));
		m_parent.SubscriptionPackageList.Add(new SubscriptionPackage2("Duration", new CES2Action.SubscriptionDelegate(this.UpdateDuration)));
		m_parent.SubscriptionPackageList.Add(new SubscriptionPackage2("Distance", new CES2Action.SubscriptionDelegate(this.UpdateDistance)));
		m_parent.SubscriptionPackageList.Add(new SubscriptionPackage2("DestinationX", new CES2Action.SubscriptionDelegate(this.UpdateDestinationX)));
		m_parent.SubscriptionPackageList.Add(new SubscriptionPackage2("DestinationY", new CES2Action.SubscriptionDelegate(this.UpdateDestinationY)));
		m_parent.SubscriptionPackageList.Add(new SubscriptionPackage2("DestinationZ", new CES2Action.SubscriptionDelegate(this.UpdateDestinationZ)));
        m_parent.SubscriptionPackageList.Add(new SubscriptionPackage2(SCRUB_PERCENTAGE_NAME, new CES2Action.SubscriptionDelegate(this.UpdateScrubPercentage)));
	}

	public void UpdateSpeed(float theValue, PublisherUpdateMethod method)
	{
		m_parent.UpdateSubscriptionValue(ref m_translateSpeed, m_originalSpeed, theValue, method);
	}

	public void UpdateDuration(float theValue, PublisherUpdateMethod method)
	{
		m_parent.UpdateSubscriptionValue(ref m_translateDuration, m_originalDuration, theValue, method);
	}

	public void UpdateDistance(float theValue, PublisherUpdateMethod method)
	{
		m_parent.UpdateSubscriptionValue(ref m_translateDistance, m_originalDistance, theValue, method);
	}

	// Lets change this up so that it polls a little differently. Updating a sub-item of a Vector3 will do no good so we'll just buffer the things.
	// If we know that the destination is being subscribed to then we'll use the buffer instead of the actual transform.

	public void UpdateDestinationX(float theValue, PublisherUpdateMethod method)
	{
		// Destination subscriptions only take effect when a destination was resolved in Init.
		if(m_theDestination != null)
		{
			m_updatingDestination = true;
			m_parent.UpdateSubscriptionValue(ref m_subscribedDestination.x, m_originalDestPos.x, theValue, method);
		}
	}

	public void UpdateDestinationY(float theValue, PublisherUpdateMethod method)
	{
		if(m_theDestination != null)
		{
			m_updatingDestination = true;
			m_parent.UpdateSubscriptionValue(ref m_subscribedDestination.y, m_originalDestPos.y, theValue, method);
		}
	}

	public void UpdateDestinationZ(float theValue, PublisherUpdateMethod method)
	{
		if(m_theDestination != null)
		{
			m_updatingDestination = true;
			m_parent.UpdateSubscriptionValue(ref m_subscribedDestination.z, m_originalDestPos.z, theValue, method);
		}
	}

    public void UpdateScrubPercentage(float theValue, PublisherUpdateMethod method)
    {
        m_parent.UpdateScrubPercentage(ref m_scrubPercentage, theValue, method);
        // Stopping the timer leaves the scrub percentage to the subscription; while timing,
        // DoUpdate would overwrite it from elapsed time every frame.
        StopTiming();
    }

	// ---------

	public override void Init(CES2Action parent)
	{
		base.Init(parent);
		
		// normalize the direction
		m_translateDirection.Normalize();
		
		m_timer = new Timer();
		
		if(m_parent.m_subjectType == CESSubjectType.Subject)
		{
			// if this task ahs a subject type of Subject, this task does not require a mapped GameObject from the component window
			// we'll map it here
			m_theSubject = m_otherObjectToTranslate;
		}
		else
		{
			GameObject obj = PlayerManager.GetPlayer(m_parent.m_subjectType);
			
			if(obj)
				m_theSubject = obj.transform;
		}
		
		if(m_destinationType == CESSubjectType.Subject)
		{
			// if this task ahs a subject type of Subject, this task does not require a mapped GameObject from the component window
			// we'll map it here
			m_theDestination = m_translateDestination;		
		}
		else
		{
			GameObject obj = PlayerManager.GetPlayer(m_destinationType);
			
			if(obj)
				m_theDestination = obj.transform;
		}
		
		// Decided once here; DoUpdate picks its branch from this flag.
		m_hasDestination = (m_theDestination != null);
		
		// Character controller specifics
		if(m_theSubject)
			m_charCtrl = m_theSubject.GetComponent<ActorController>();
			
		// Init.		
		m_reverse = false;
		m_distanceTraveled = 0;
		m_prevScrubPct = 0;

		// Baselines are taken after the subject and destination are resolved and before any
		// subscription has changed them.
		m_originalSpeed = m_translateSpeed;
		m_originalDuration = m_translateDuration;
		m_originalDistance = m_translateDistance;
		
		if(m_theDestination != null)
		{
			m_originalDestPos = m_theDestination.position;
			m_subscribedDestination = m_originalDestPos;
		}
	}

	private void SetPosition(Vector3 newPos)
	{
		if (!m_theSubject)
		{
			return;
		}

		if(m_useLocalPosition)
			m_theSubject.localPosition = newPos;
		else
			m_theSubject.position = newPos;
	}

	private Vector3 GetPosition()
	{
		if (!m_theSubject)
		{
			return Vector3.zero;
		}

		if (m_useLocalPosition)
			return m_theSubject.localPosition;
		else
			return m_theSubject.position;
	}

	// This is the beginning of the action. We're going to prime and subscribe variables here so that they'll be good to go in update.
	public override void DoWork()
	{
		if (!m_theSubject) {
			return;
		}
		
		DebugTools.BeginProfile("CES2ActionTaskTranslateObject.DoWork");
		
		// Subscriptions are applied first so that published speed, duration and distance decide
		// the mode below.
		m_parent.UpdateSubscriptions();
		
		// Read in the same space (local or world) that SetPosition writes, so later lerps and loop
		// resets match.
		m_initialPosition = GetPosition();
		
		// A positive duration takes precedence over speed. A nonzero speed with no duration does
		// nothing here; DoUpdate moves the subject.
		if(m_translateDuration > 0)
		{
			// we're doing a timed translation, start the timer
			m_timer.StartTiming();
		}
		else if(m_translateSpeed == 0)
		{
			// If we don't have a speed and duration, but we do have a destination, let's be an instant translation. Jump once to the destination.
			if(m_theDestination != null)
			{
				// Once any destination axis has been published, the buffer replaces the live
				// transform position.
				Vector3 destination = m_updatingDestination ? m_subscribedDestination : m_theDestination.position;
				SetPosition(destination);
			}
			else if(m_translateDistance != 0)
			{
				// or by distance
				SetPosition(GetPosition() + (m_translateDirection * m_translateDistance));
			}
			
			// we're done, we'll allow one more frame and next frame we'll be done and move on.
			m_parent.ActionCompleted = true;	
		}
		
		DebugTools.EndProfile();
	}
	
	// This will be called once per frame.
	public override void DoUpdate()
	{
		if (m_theSubject == null) {
			return;
		}
		
		DebugTools.BeginProfile("CES2ActionTaskTranslateObject.DoUpdate");
		
		// do the base
		base.DoUpdate();
		
		// doing this here (rather than in the subscriber) because when this is subscribed with non timer duration
		// we'll use the scrub pct until we lose subscription (or the task loops)
		m_scrubPercentage = m_timer.IsTiming() ? m_timer.GetElapsed() / m_translateDuration : 0.0f;
		
		m_parent.UpdateSubscriptions();
		
		// Different methods of position update.
		// Do we have a destination?
		if(m_hasDestination)
		{
			// We have a destination, it'll either be over a certain duration or by force of speed.
			Vector3 newPosition;

			Vector3 destination = m_updatingDestination ? m_subscribedDestination : m_theDestination.position;
			if (m_timer.IsTiming())
			{
				// Runs from 0 to 1 over the duration; with variable speed, the curve remaps it.
				float t = m_scrubPercentage;

				if (m_variableSpeedTranslation)
				{
					t = m_translationSpeedCurve.Evaluate(m_scrubPercentage);
				}

				if (m_reverse)
				{
					newPosition = Vector3.Lerp(destination, m_initialPosition, t);
				}
				else
				{
					newPosition = Vector3.Lerp(m_initialPosition, destination, t);
				}
			}
			else
			{
				// Speed mode: each frame steps speed * deltaTime toward the destination (or away
				// from it when reversed). For example, speed 5 at 0.02 s moves 0.1 units.
				Vector3 moveDir = Vector3.zero;
				if (m_reverse) {
					moveDir = GetPosition() - destination;
				} else {
					moveDir = destination - GetPosition();
				}
				moveDir.Normalize();
				newPosition = GetPosition() + moveDir * m_translateSpeed * Time.deltaTime;

				// Arrival is within 0.1 units. Loop snaps back to the start and PingPong flips
				// direction.
				if(Vector3.Distance(newPosition, m_reverse ? m_initialPosition : destination) < 0.1f)
				{
					// we're done going to the new position, we'll allow one more frame and next frame we'll be done and move on.
					if(m_translateLoopType == ActionLoopType.Once)
						m_parent.ActionCompleted = true;
					else if(m_translateLoopType == ActionLoopType.Loop)
						newPosition = m_initialPosition;
					else
						m_reverse = !m_reverse; // Ping pong toggles the reverse flag.
				}
			}
			
			// A character controller gets the frame delta rather than an absolute position.
			if(m_charCtrl)
				m_charCtrl.Move(newPosition - GetPosition());
			else
				SetPosition(newPosition);		
		}
		else if(m_translateDistance > 0.0f)
		{
			// No destination, by distance (over time, or by force of speed).
			Vector3 moveVector = Vector3.zero;
			
			float distanceToTravel = 0;
			
			// Example: distance 10 with the scrub moving from 0.20 to 0.25 travels 0.5 units this
			// frame.
			if(m_translateDuration > 0)
			{
				// this should get distances between 0-1 on pct change
				float pctThisFrame = m_scrubPercentage - m_prevScrubPct;
				
				// so this will be from the distance
				distanceToTravel = m_translateDistance*pctThisFrame;
			}
			else
				distanceToTravel = m_translateSpeed*Time.deltaTime;
			
			// increment distance traveled
			m_distanceTraveled += distanceToTravel;
			
			// make it a vector
			moveVector = m_translateDirection*distanceToTravel*(m_reverse ? -1 : 1);
			
			// prev pct
			m_prevScrubPct = m_scrubPercentage;
			
			// On reaching the distance, this frame's move is not applied, and the early return
			// skips the timer end-of-run check below.
			if(m_distanceTraveled >= m_translateDistance)
			{
				// While the scrub is subscribed, counters are kept so progress follows the
				// published percentage.
				if(!m_scrubSubscribed)
				{
					// reset dist traveled if not subscribed
					m_prevScrubPct = 0;
					m_distanceTraveled = 0;
				}
				
				switch(m_translateLoopType)
				{
				case ActionLoopType.Once:
					m_parent.ActionCompleted = true;
					break;
					
				case ActionLoopType.Loop:
					// Steps back the full distance against the direction, returning to where this
					// leg started.
					SetPosition(GetPosition() - m_translateDirection*m_translateDistance);
					break;
					
				case ActionLoopType.PingPong:
					m_reverse = !m_reverse;
					break;
				}
				
				DebugTools.EndProfile();
				return;
			}
			
			if(m_charCtrl)
				m_charCtrl.Move(moveVector);
			else
				SetPosition(GetPosition() + moveVector);
		}
		else
		{
			// no destination, by duration, or speed
			float moveSpeed = m_translateSpeed;
			
			// The curve scales speed only while timed. With ping-pong curves, the reverse leg
			// reads the curve backwards (for example, 0.25 reads 0.75).
			if(m_timer.IsTiming() && m_variableSpeedTranslation)
			{
				bool reverseTranslation = (m_pingPongTranslateSpeedCurve && m_reverse);
				moveSpeed *= m_translationSpeedCurve.Evaluate((reverseTranslation) ? (1.0f - m_scrubPercentage) : m_scrubPercentage);
			}
			
			Vector3 moveVector = m_translateDirection*moveSpeed*Time.deltaTime;
			
			if(m_charCtrl)
				m_charCtrl.Move(moveVector);
			else
				SetPosition(GetPosition() + moveVector);
		}

		// End of a timed run. PingPong flips m_reverse for the lerp endpoints and
		// m_translateDirection for the direction-based branches.
		if (m_timer.IsRunElapsed(m_translateDuration))
		{
			// This is the end of the run. If it's a once, then we're done. Otherwise, start again.
			if (m_translateLoopType == ActionLoopType.Once)
			{
				m_timer.StopTiming();
				m_parent.ActionCompleted = true;
			}
			else
			{
				if(m_translateLoopType == ActionLoopType.PingPong)
				{
					m_reverse = !m_reverse;
					m_translateDirection = -m_translateDirection;
				}
				else
				{
					// Need to reset the subject's position to the original starting point.
					SetPosition(m_initialPosition);
				}
				
				// Restarting the timer resets the scrub percentage to 0 for the next leg.
				m_timer.StartTiming();
			}
		}
		DebugTools.EndProfile();
	}

    public void StopTiming()
    {
        m_timer.StopTiming();
    }

	// manually interrupt it
	public override void OnInterrupt ()
	{
		// if we're not subscribed, make sure we reset things internally
        if (!m_scrubSubscribed)
		{
			m_prevScrubPct = 0;
			m_distanceTraveled = 0;
		}
		
		m_reverse = false;
		
		m_timer.StopTiming();
		m_parent.ActionCompleted = true;
	}
	
	public override bool UsesProgressBar ()
	{
		// A progress bar is only meaningful for timed runs.
		return (m_parent.IsActivated && !m_parent.ActionCompleted && m_translateDuration > 0);
	}
	
	public override float ProgressBarPct
	{
		// The timer is null until Init runs.
		get { return (m_timer != null) ? m_timer.GetElapsedPercentage(m_translateDuration) : 0.0f; }
	}
}
