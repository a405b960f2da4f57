using System;
using UnityEngine;

// Component placed on boats
public class Boat : MonoBehaviour
{
	/// <summary>
	/// Animator parameter names; they must match the controller.
	/// </summary>
	public const string PARAM_IMPACT_BOW = "ImpactBow";
    public const string PARAM_IMPACT_STERN = "ImpactStern";
    public const string PARAM_STRENGTH = "CurrentStrength";
	
    [SerializeField] private BoatTrigger m_boatTrigger; // Segment information - that can be used to control character motion, foliage, cameras, etc.
	[SerializeField] private BasicAnimation m_animation; // Animation controller
	[SerializeField] private Transform m_companionLocator; // Where our companion should be
	
	[SerializeField] private BoatCollisionTrigger m_collisionDetectorBow; // Detect if we should continue rowing forward
	[SerializeField] private BoatCollisionTrigger m_collisionDetectorStern; // Detect if we should continue rowing backwards
	
	[SerializeField] private Transform m_weightResponder;

	[SerializeField] private Transform m_mountPointBow;        // Center transform - nav for jumping to edge
	[SerializeField] private Transform m_mountPointCenterFore; // Fore traversal - center piece
	[SerializeField] private Transform m_mountPointCenterBack; // Back traversal - center piece
	[SerializeField] private Transform m_mountPointStern;      // Back traversal - as the name implies!

	[SerializeField] private Transform m_jumpDownwardsRef; // Object to check to see if we're over a ledge
	[SerializeField] private float m_jumpUpwardsCheck = 1.0f; // These metrics should be disconnected from the animation so they don't break potentially for free in the future
	[SerializeField] private float m_jumpOutwardsCheck = 2.0f;
	[SerializeField] private float m_jumpDownwardsCheck = 2.0f;

	// Motion
	[SerializeField] private float m_maxSpeed = 3.0f; // Max mag / s
	[SerializeField] private float m_minSpeed = 0.075f; // Never let below this mag / s

	[SerializeField] private float m_strokeForce = 6.0f; // Max mag / s / s
	[SerializeField] private float m_backstrokeForce = 5.0f; // Max mag / s / s

	[SerializeField] private float m_dragForce = 0.035f;	// Max mag / s / s
	[SerializeField] private AnimationCurve m_dragCurve = new AnimationCurve(); // Dependent on speed, negated if idle-ing

	[SerializeField] private AnimationCurve m_inertiaCurve = new AnimationCurve(); // To enforce a "sticky" feel
	private float m_accumulatedVelocity = 0.0f;
	private bool m_overcomeInertia = false;

	private BoatSurfaceCurrentResponder m_currentResponder; // Responds to the surface current

	[SerializeField] private float m_impactAnimRestriction = 2.0f; // Play no animation after impact until this time has passed
	private bool m_isCollidingBow = false, m_isCollidingStern = false;
	private Timer m_impactTimer;

	private System.Collections.Generic.List<CharacterAnimBase> m_passengers;

	[SerializeField] private float m_unitWeightDisplacement = 0.1f;
	[SerializeField] private float m_maxWeight = 5.0f;
	[SerializeField] private float m_displacementSpeed = 3.0f;
	private float m_currentWeight = 0.0f;
	private float m_currentDisplacement = 0.0f;

	void Start()
	{
		if(m_boatTrigger == null)
		{
			Logging.LogError("Boats must have BoatTrigger object assigned");
		}

		m_currentResponder = GetComponent<BoatSurfaceCurrentResponder>();
		if(m_currentResponder == null)
		{
			Logging.LogError("Boats must have BoatSurfaceCurrentResponder object assigned");
		}
		
		m_passengers = new System.Collections.Generic.List<CharacterAnimBase>();

		if(m_collisionDetectorBow != null)
		{
			m_collisionDetectorBow.TriggerChanged += BowCollisionDetected;
		}

		if(m_collisionDetectorStern != null)
		{
			m_collisionDetectorStern.TriggerChanged += SternCollisionDetected;
		}

		m_impactTimer = new Timer();
		
		GameEventManager.Instance.Subscribe(OnBoatEntered, GameEvent.BoatEntry);
		GameEventManager.Instance.Subscribe(OnBoatExited, GameEvent.BoatExit);
	}

	void OnDestroy()
	{
		if(m_collisionDetectorBow != null)
		{
			m_collisionDetectorBow.TriggerChanged -= BowCollisionDetected;
		}
		
		if(m_collisionDetectorStern != null)
		{
			m_collisionDetectorStern.TriggerChanged -= SternCollisionDetected;
		}
		
		GameEventManager.Instance.Unsubscribe(OnBoatEntered, GameEvent.BoatEntry);
		GameEventManager.Instance.Unsubscribe(OnBoatExited, GameEvent.BoatExit);
	}
	
	void BowCollisionDetected(TriggerBase theTrigger, TriggerArgs args)
	{
		if(theTrigger != m_collisionDetectorBow)
		{
			return;
		}
		
		m_isCollidingBow = args.m_entering;

		// Collision flags always update, but the impact animation is not retriggered until Update
		// stops the timer after m_impactAnimRestriction seconds.
		if(args.m_entering == true && m_impactTimer.IsTiming() == false)
		{
            m_animation.SetAnimTrigger(PARAM_IMPACT_BOW);
			m_impactTimer.StartTiming();
		}
	}
	
	void SternCollisionDetected(TriggerBase theTrigger, TriggerArgs args)
	{
		if(theTrigger != m_collisionDetectorStern)
		{
			return;
		}

		m_isCollidingStern= args.m_entering;
		
		if(args.m_entering == true && m_impactTimer.IsTiming() == false)
		{
            m_animation.SetAnimTrigger(PARAM_IMPACT_STERN);
			m_impactTimer.StartTiming();
		}
	}

	// A little hacky but works for driving inertia for now
	public bool ForwardMotionRestricted
	{
		get
		{
			return m_isCollidingBow;
		}
	}
	public bool ReverseMotionRestricted
	{
		get
		{
			return m_isCollidingStern;
		}
	}

	// Subscriptions to game events
	public void OnBoatEntered(GameEvent evt, GameObject instigator, GameEventArgs args)
	{
		CharacterAnimBase charWho = instigator.GetComponent<CharacterAnimBase>();
		if(charWho != null)
		{
			AddPassenger(charWho);
		}
	}
	
	public void OnBoatExited(GameEvent evt, GameObject instigator, GameEventArgs args)
	{
		CharacterAnimBase charWho = instigator.GetComponent<CharacterAnimBase>();
		if(charWho != null)
		{
			RemovePassenger(charWho);
		}
	}

	void Update()
	{
		if(m_impactTimer.IsRunElapsed(m_impactAnimRestriction))
		{
			m_impactTimer.StopTiming();
		}

		// Order per frame: velocity, then the weight sink, then the idle animation strength.
		UpdateMotion();
		UpdateWeight();
		SetIdleAmount();
	}

	void UpdateMotion()
	{
		// Once speed has passed m_minSpeed, dropping back below it snaps velocity to zero. Until
		// then, a slow boat only decays through drag.
		if(AbsoluteAccumulatedVelocity > m_minSpeed)
		{
			m_overcomeInertia = true;
		}
		
		if(AbsoluteAccumulatedVelocity > 0)
		{
			// The curve is sampled at the speed fraction (0 to 1). The ×60 makes m_dragForce a
			// per-frame amount at 60 fps: for example, with the curve at 1, 0.035 per frame is 2.1
			// per second.
			float compDrag = m_dragCurve.Evaluate(AbsoluteAccumulatedVelocity / m_maxSpeed) * m_dragForce * Time.deltaTime * 60f; // drag force is tuned per frame at 60 fps
			m_accumulatedVelocity -= Mathf.Sign(m_accumulatedVelocity) * compDrag;
			// Moving into a blocked end stops the boat and resets the inertia state.
			if((ForwardMotionRestricted == true && m_accumulatedVelocity > 0) || (ReverseMotionRestricted == true && m_accumulatedVelocity < 0))
			{
				m_accumulatedVelocity = 0.0f;
				m_overcomeInertia = false;
			}
			
			// The boat only moves along world X.
			transform.position += new Vector3(m_accumulatedVelocity * Time.deltaTime, 0, 0);
			
			// Eventually filling the min speed means the craft is idling / powerless, so set to 0
			if(m_overcomeInertia == true && AbsoluteAccumulatedVelocity < m_minSpeed)
			{
				m_accumulatedVelocity = 0.0f;
				m_overcomeInertia = false;
			}
		}
	}

	// Updates the boat responder's local position
	void UpdateWeight()
	{
		if(m_weightResponder == null)
		{
			return;
		}

		// The weight is clamped before scaling. With the defaults, max 5 × 0.1 gives a sink of at
		// most 0.5, and one rock weighing 2 gives 0.2.
		float desiredWeight = Mathf.Clamp(m_currentWeight, 0.0f, m_maxWeight) * m_unitWeightDisplacement;
		// Mathf.Lerp clamps its factor to 1, so at large deltaTime the displacement snaps to the
		// target.
		m_currentDisplacement = Mathf.Lerp(m_currentDisplacement, desiredWeight, m_displacementSpeed * Time.deltaTime);

		m_weightResponder.localPosition = new Vector3(0, -m_currentDisplacement, 0);
	}

	void AddPassenger(CharacterAnimBase passenger)
	{
		// Nothing prevents duplicates, and Remove drops only one entry.
		m_passengers.Add(passenger);
	}
	
	void RemovePassenger(CharacterAnimBase passenger)
	{
		m_passengers.Remove(passenger);
	}

	public void AddRowingForce(bool forwardDir, bool forwardStroke, float strength)
	{
		float orgForce = forwardStroke == true ? m_strokeForce : m_backstrokeForce;
		// The direction sign is separate from stroke type. For example, forward stroke 6 × curve
		// 0.5 × strength 1 × dt 1/60 adds 0.05.
		float compForce = m_inertiaCurve.Evaluate(AbsoluteAccumulatedVelocity / m_maxSpeed) * orgForce * (forwardDir == true ? 1 : -1);
		
		m_accumulatedVelocity += compForce * strength * Time.deltaTime;
		// Velocity is kept within ±m_maxSpeed.
		m_accumulatedVelocity = Mathf.Clamp(m_accumulatedVelocity, -m_maxSpeed, m_maxSpeed);
	}

	public float AbsoluteAccumulatedVelocity
	{
		get
		{
			return Mathf.Abs(m_accumulatedVelocity);
		}
	}

	public bool IsInCenterSegment(Transform obj)
	{
		return m_boatTrigger.IsObjectInCenterSection(obj);
	}
	
	public bool IsInCenterSegment(Vector3 pos)
	{
		return m_boatTrigger.IsObjectInCenterSection(pos);
	}

	public float GetCenterProximity(Transform obj)
	{
		return m_boatTrigger.GetCenterProximity(obj);
	}

	// Use the transversal percentage to find out if we should return the fore or aft mount point
	public Transform GetClosestMountPoint(Transform obj)
	{
		float percent = m_boatTrigger.GetTraversalPercentage(obj.position.x);
		// Past the halfway point of the traversal counts as the bow.
		return percent > 0.5f ? m_mountPointBow : m_mountPointStern;
	}

	public Transform GetCenterMountPoint(bool fore)
	{
		return fore == true ? m_mountPointCenterFore : m_mountPointCenterBack;
	}

	public bool IsFacingCenter(Transform obj)
	{
		Vector3 toCenterVec = m_mountPointCenterFore.position - obj.position;
		// True when the fore centre point lies within 90° of the object's forward direction.
		return Vector3.Dot(obj.forward, toCenterVec.normalized) > 0.0f;
	}

	void SetIdleAmount()
	{
		// 1.0 at rapids speed. For example, a current of 1.5 against rapids of 3 gives 0.5.
		float idlerPercent = m_currentResponder.CurrentSpeed / GameObjectSingleton<GamestateManager>.Instance.m_waterSurfaceSpeeds[(int)SurfaceWaterType.Rapids]; // Match speed of strongest current!


		if(m_animation != null)
		{
			m_animation.SetAnimFloat(PARAM_STRENGTH, idlerPercent);
		}
	}

	public void OnRapidsEnterDetected()
	{
		for(int i = 0; i < m_passengers.Count; i++)
		{
			m_passengers[i].SetAnimFlag("Rapids", true);
		}
	}

	public void OnRapidsExitDetected()
	{
		for(int i = 0; i < m_passengers.Count; i++)
		{
			m_passengers[i].SetAnimFlag("Rapids", false);
		}
	}

	public float CompanionLocationZ
	{
		get
		{
			if(m_companionLocator == null)
			{
				return 0.0f;
			}

			return m_companionLocator.position.z;
		}
	}

	/// <summary>
	/// No clamp here; only UpdateWeight clamps. Callers must pair AddWeight with RemoveWeight or
	/// the weight drifts.
	/// </summary>
	public void AddWeight(float amount)
	{
		m_currentWeight += amount;
	}
	
	public void RemoveWeight(float amount)
	{
		m_currentWeight -= amount;
	}

	public float Weight
	{
		get
		{
			return m_currentWeight;
		}
	}

	// Attach an object to the boat trigger
	public void ParentToBoat(Transform obj)
	{
		if(m_boatTrigger == null)
		{
			return;
		}

		obj.parent = m_boatTrigger.TheParent;
	}

	// Allow flipping over the edge
	public bool ShouldDiveOutFromBoat(Transform obj)
	{
		Transform edgeMountPoint = GetClosestMountPoint(obj);

		// Direction
		Vector3 edgeDir = edgeMountPoint == m_mountPointBow ? Vector3.right : Vector3.left;

		// Get the closest point off of the edge
		Vector3 outReferencePos = edgeMountPoint.position + (Vector3.up * m_jumpUpwardsCheck);

		// Anything off the edge?
		if(Physics.Raycast(outReferencePos, edgeDir, m_jumpOutwardsCheck, PhysicsUtils.IgnoreTriggersMask))
		{
			return false;
		}

		// Get all objects below
		RaycastHit[] hits = Physics.RaycastAll(outReferencePos + (edgeDir * m_jumpOutwardsCheck), Vector3.down, m_jumpUpwardsCheck * 2.0f);

		// They are not sorted in the order they are fetched from raycast all
		PhysicsUtils.RaycastHitDistanceComparer objComparer = new PhysicsUtils.RaycastHitDistanceComparer();

		// Sort!
		Array.Sort(hits, objComparer);

		// Search the hits in order!
		for(int i = 0; i < hits.Length; i++)
		{
			LedgeTrigger outField = hits[i].transform.GetComponent<LedgeTrigger>();
			if(outField != null)
			{
				continue;
			}

            SurfaceCurrentTrigger hitACurrent = hits[i].transform.GetComponent<SurfaceCurrentTrigger>();
            if (hitACurrent != null)
            {
                continue;
            }

			BoatInfluenceTrigger infTrigger = hits[i].transform.GetComponent<BoatInfluenceTrigger>();
			if(infTrigger != null)
			{
				continue;
			}

			// Dive into water!
			SwimTrigger swimTrig = hits[i].transform.GetComponent<SwimTrigger>();
			if(swimTrig != null)
			{
				return true;
			}

			return false;
		}

		return false;
	}

	public bool CanDiveDownFromBoat(Transform obj)
	{
		Vector3 diveDownP = obj.position;
		// Uses the object's X and Z at the reference height, so only the vertical start changes.
		diveDownP.y = m_jumpDownwardsRef.position.y;

		// Anything in the way
		if(Physics.Raycast(diveDownP, Vector3.down, m_jumpDownwardsCheck, PhysicsUtils.IgnoreCharactersMask))
		{
			return false;
		}

		return true;
	}
}
