/*
 * Links an interactive object, either m_interactiveObject or the trigger's parent, to actors whose
 * ActorInteraction component receives add, update and remove calls from enter, stay and exit. The
 * current actor is remembered so ClosestLocator can pick between two points on either side of the
 * object's collider bounds along world x. For push-pull and lift-carry, Start builds a child
 * "Collision Detector" with a StandardTrigger and a kinematic Rigidbody. Update makes a sleeping
 * push-pull box kinematic again unless its dynamics setting keeps it dynamic, and FixedUpdate
 * applies a timed kick force started by StartDynamicPushPullKickForce.
 */
using UnityEngine;

/// <summary>
/// Controls when you can trigger an interaction
/// </summary>
public class InteractionTrigger : TriggerBase
{
	public bool m_facingRequired = true;
	public bool m_useParentPosForDetection = true;

	public float m_locatorOffset = 0.3f;

	public bool m_expandPushPullCorners = true;
	private Transform m_originalParent = null;
	public Transform[] m_pushPullCorners = new Transform[4];

	public PushPullDynamics m_dynamicType = PushPullDynamics.TippingOnly;
	public float m_pushPullDynamicKickForce = 5.0f;
	public float m_pushPullDynamicKickDuration = 1.0f;
	public float m_pushPullTippingPoint = 0.35f;
	public float m_pushPullCollisionScale = 0.9f;
	public float m_pushPullRaycastDistance = 2.0f;
	private GameObject m_triggeringObj = null;
	public InteractionType m_interactionType;
	public GameObject m_interactiveObject;
	public float m_interactionDuration;
	public ObjectWeight m_weight;
	public string m_playerAnimParameter;
	public string m_objectAnimParameter;

	public bool m_allowInteractWhenClose = false;
	public bool m_singleUse = false;

	public bool m_digToCenter = true;

	public GameObject m_requiredInventory = null;

	public InteractionLocatorType m_locatorType;
	public bool m_locateWithRotation = false;
	public Transform m_locatorForward;
	public Transform m_locatorBackward;

	/// <summary>
	/// Index 0 is on the +x side of the bounds and index 1 on the -x side; recomputed by
	/// GetLocatorPositions.
	/// </summary>
	private Vector3[] m_autoLocators = new Vector3[2];

	public BoxCollider m_pushPullBox = null;
	public Transform m_pushPullMinUseBounds = null;
	public Transform m_pushPullMaxUseBounds = null;

	private GameObject m_actualInteractiveObj = null;
	private StandardTrigger m_collisionDetectorTrigger = null;

	// Used for dig interactions
	public bool m_lowerDigCollider = false;
	public float m_positionAtDigComplete = 0.75f;
	public float m_elevationAtDigComplete = 0f;

	public float m_endurancePoints = 5.0f;

	// Used for active interactions which allow the user to drop the interactable on top of other things
	public bool m_activeWhileInteracting = false;

	// Wind handling code
	public Transform m_windGrabPoint = null;

	// Lift and Carry Interactions
	public bool m_liftCarryForwardAligned = false;

	private Timer m_dynamicKickTimer = null;
	private Vector3 m_dynamicKickDir = Vector3.zero;

	protected override void Start()
	{
		base.Start();

		SingleUseDone = false;
		m_dynamicKickTimer = new Timer();

		// Needs either m_interactiveObject or a parent, since the fallback reads
		// transform.parent.gameObject.
		m_actualInteractiveObj = (m_interactiveObject != null) ? 
			m_interactiveObject : transform.parent.gameObject;
		
		// The grandparent is kept, so OriginalParent is the interactive parent's own parent.
		if (transform.parent)
			m_originalParent = transform.parent.parent;
		
		if (m_interactionType == InteractionType.PushPull || m_interactionType == InteractionType.LiftCarry)
		{
			// add a collision detector object so we can turn off kinematic
			GameObject collisionDetector = new GameObject();
			collisionDetector.name = "Collision Detector";
			collisionDetector.transform.parent = m_actualInteractiveObj.transform;
			collisionDetector.transform.localPosition = Vector3.zero;
			collisionDetector.transform.localRotation = Quaternion.identity;
			
			// Only y and z shrink: a box of size (2, 1, 1) with scale 0.9 gives (2, 0.9, 0.9).
			if (m_interactionType == InteractionType.PushPull && m_pushPullBox != null)
			{
				collisionDetector.transform.localScale = new Vector3(
					m_pushPullBox.size.x, 
					m_pushPullCollisionScale * m_pushPullBox.size.y, 
					m_pushPullCollisionScale * m_pushPullBox.size.z);
			}
			else
			{
				collisionDetector.transform.localScale = new Vector3(
					1.0f, 
					m_pushPullCollisionScale, 
					m_pushPullCollisionScale);
			}
			
			// Deactivated before the trigger and rigidbody are added; CollisionDetectorTrigger
			// exposes it to other code.
			collisionDetector.SetActive(false);
			
			m_collisionDetectorTrigger = collisionDetector.AddComponent<StandardTrigger>();
			m_collisionDetectorTrigger.SetupNewTrigger();
			// Flags are OR'd, so the detector accepts either of the two actor types.
			m_collisionDetectorTrigger.m_exclusiveToActorType = (ActorType.USER_SHEPHERD | ActorType.USER_EMMA);
			
			EventLogger.Instance.Log(EventLogger.EventType.Game, m_actualInteractiveObj, 
			                         "PushPull Kinematic - InteractionTrigger::Start()");

			Rigidbody collisionDetectorRigidbody = collisionDetector.AddComponent<Rigidbody>();
			collisionDetectorRigidbody.isKinematic = true;

			// Starting false means an UntilFirstPush box counts as dynamic until something sets
			// this.
			HasBeenPushPulled = false;
		}
	}

	protected override void Update()
	{
		base.Update();

		// Wake and turn off pushpulls after collider collision events
		if (m_interactionType == InteractionType.PushPull && m_pushPullBox != null && m_pushPullBox.rigidbody != null)
		{
			// && binds before ||, so this is true for Always, or for UntilFirstPush before the
			// first push-pull; TippingOnly is never treated as always dynamic.
			bool isAlwaysDynamic = m_dynamicType == PushPullDynamics.UntilFirstPush && !HasBeenPushPulled || 
				m_dynamicType == PushPullDynamics.Always;

			// if you're awake and not supposed to be kinematic...become that
			if (!m_pushPullBox.rigidbody.isKinematic && !isAlwaysDynamic && 
			    m_pushPullBox.rigidbody.IsSleeping())
			{
				EventLogger.Instance.Log(EventLogger.EventType.Game, m_actualInteractiveObj, 
				                         "PushPull Kinematic - InteractionTrigger::Update()");
				m_pushPullBox.rigidbody.isKinematic = true;
			}
		}
	}

	protected void FixedUpdate()
	{
		// Runs only while the kick timer is active, adding the force every physics step until
		// m_pushPullDynamicKickDuration has elapsed; with the defaults a unit direction gets 5
		// units of force each step for 1 second.
		if (m_interactionType == InteractionType.PushPull && 
		    m_pushPullBox != null && m_pushPullBox.rigidbody != null && m_dynamicKickTimer.IsTiming())
		{
			m_pushPullBox.rigidbody.AddForce(m_dynamicKickDir * m_pushPullDynamicKickForce, ForceMode.Force);

			if (m_dynamicKickTimer.IsRunElapsed(m_pushPullDynamicKickDuration))
			{
				m_dynamicKickTimer.StopTiming();
			}
		}
	}

	public void StartDynamicPushPullKickForce(Vector3 direction)
	{
		// The direction is stored as given, so its length also scales the applied force.
		m_dynamicKickDir = direction;
		m_dynamicKickTimer.StartTiming();
	}

	public bool PushPullDynamicKicking
	{
		get { return m_dynamicKickTimer.IsTiming(); }
	}

	public bool HasBeenPushPulled
	{
		get; set;
	}

	void Reset()
	{
		m_triggerColor = new Color(1.0f, 0.1f, 0.1f, 0.4f);
	}

	public StandardTrigger CollisionDetectorTrigger
	{
		get { return m_collisionDetectorTrigger;}
	}

	protected override void OnTriggerEnter(Collider other)
	{
		base.OnTriggerEnter(other);

		if (m_skippedActor)
		{
			return;
		}
		
		if(!m_currentTriggeringObj)
			return;

		// Actors without ActorInteraction are ignored and do not become m_triggeringObj.
		ActorInteraction actorInteraction = m_currentTriggeringObj.GetComponent<ActorInteraction>();
		
		if (actorInteraction != null)
		{
			actorInteraction.AddTriggeringObject(m_actualInteractiveObj);

			m_triggeringObj = m_currentTriggeringObj.gameObject;

			GetLocatorPositions();
		}
	}
	
	protected override void OnTriggerStay(Collider other)
	{
		base.OnTriggerStay(other);

		if (m_skippedActor)
		{
			return;
		}

		if(!m_currentTriggeringObj)
			return;

		ActorInteraction actorInteraction = m_currentTriggeringObj.GetComponent<ActorInteraction>();
		
		// Unlike enter and exit, stay also requires a parent and passes this trigger along with
		// the object.
		if (actorInteraction != null && transform.parent)
		{
			actorInteraction.UpdateTriggeringObject(m_actualInteractiveObj, this);
			
			GetLocatorPositions();
		}
	}
	
	protected override void OnTriggerExit(Collider other)
	{
		base.OnTriggerExit(other);

		if (m_skippedActor)
		{
			return;
		}

		if(!m_currentTriggeringObj)
			return;

		ActorInteraction actorInteraction = m_currentTriggeringObj.GetComponent<ActorInteraction>();
		
		if (actorInteraction != null)
		{
			actorInteraction.RemoveTriggeringObject(m_actualInteractiveObj);

			// Clearing this makes ClosestLocator return Vector3.zero and stops the actor gizmos.
			m_triggeringObj = null;
		}
	}

	public Vector3 GetInteractiveCenterPoint()
	{
		// With a parent and the flag set, the parent's position is the center; otherwise the
		// collider center is used.
		if (transform.parent && m_useParentPosForDetection)
		{
			return transform.parent.position;
		}
		else if (m_collider != null)
		{
			Vector3 center = Vector3.zero;
			
			// Dependent on the shape
			switch (m_shape)
			{
			case TriggerShape.Box:
			{
				BoxCollider box = m_collider as BoxCollider;
				if (box != null)
				{
					center = box.center;
				}
			}
			break;
				
			case TriggerShape.Sphere:
			{
				SphereCollider sphere = m_collider as SphereCollider;
				if (sphere != null)
				{
					center = sphere.center;
				}
			}
			break;
				
			default:
				break;
			}
			
			// The collider's local center is added straight to the world position; shapes other
			// than Box and Sphere add zero.
			return transform.position + center;
		}

		return transform.position;
	}

	public void GetLocatorPositions()
	{
		if (m_actualInteractiveObj == null)
			return;

		Collider col = m_actualInteractiveObj.collider;
		if (col == null)
			return;

		// Bounds are world-space and axis-aligned, so the locators always lie along world x,
		// whatever the object's rotation.
		float extentsX = col.bounds.extents.x;

		// Example: bounds centered at origin with extents.x 1 and offset 0.3 give locators at
		// (1.3, 0, 0) and (-1.3, 0, 0).
		Vector3 newPosOffset = new Vector3(extentsX + m_locatorOffset, 0, 0);
		m_autoLocators[0] = col.bounds.center + newPosOffset;
		m_autoLocators[1] = col.bounds.center - newPosOffset;
	}

	public Transform OriginalParent
	{
		get { return m_originalParent; }
	}

	public Vector3 ClosestLocator
	{
		get 
		{
			if (!m_triggeringObj)
			{
				return Vector3.zero;
			}

			float distPositive = Vector3.Distance(m_triggeringObj.transform.position, m_autoLocators[0]);
			float distNegative = Vector3.Distance(m_triggeringObj.transform.position, m_autoLocators[1]);

			// On equal distances the -x locator wins.
			if (distPositive < distNegative)
			{
				return m_autoLocators[0];
			}
			else
			{
				return m_autoLocators[1];
			}
		}
	}

	public GameObject TriggeringObject
	{
		get { return m_triggeringObj; }
	}

	public override void OnDrawGizmos()
	{
		base.OnDrawGizmos();

		Gizmos.color = Color.red;
		
		if (m_triggeringObj)
		{
			Vector3 center = GetInteractiveCenterPoint();

			CharacterController charController = m_triggeringObj.GetComponent<CharacterController>();
			if (charController)
			{
				Vector3 start = charController.transform.position + charController.center;

				// Check if in wedge
				Vector3 dir = center - start;
				dir.Normalize();
				float dot = Vector3.Dot(dir, m_triggeringObj.transform.forward);

				// Blue means the direction to the interaction center lies within 60 degrees of the
				// actor's forward, since the dot of unit vectors exceeds 0.5.
				if(dot > 0.5f)
				{
					Gizmos.color = Color.blue;
				}

				Gizmos.DrawLine(center, start);
			}
			else
			{
				Gizmos.DrawLine(center, m_triggeringObj.transform.position);
			}
		}

		// Bounds and locators are drawn only in play mode, when Start has set
		// m_actualInteractiveObj.
		if (m_triggeringObj != null && Application.isPlaying && 
		    m_actualInteractiveObj != null && m_actualInteractiveObj.collider != null)
		{
			Gizmos.color = Color.yellow;
			Gizmos.DrawWireSphere(m_actualInteractiveObj.collider.bounds.center, 0.15f);

			Gizmos.color = Color.magenta;
			Gizmos.DrawWireCube(m_actualInteractiveObj.collider.bounds.center, 
				m_actualInteractiveObj.collider.bounds.size);
			
			Gizmos.DrawWireSphere(m_autoLocators[0], 0.1f);
			Gizmos.DrawWireSphere(m_autoLocators[1], 0.1f);
		}
	}

	public bool SingleUseDone
	{
		get; set;
	}
}
