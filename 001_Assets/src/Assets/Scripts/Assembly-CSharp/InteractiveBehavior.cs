/*
 * Base for a character's interactions with an object reached through a trigger, on an object that
 * also has an ActorInteraction. Subclasses call base.Begin first and stop if it returns false.
 * Begin records the object and trigger, caches the object's layer and rigidbody settings, makes
 * the body kinematic without gravity, and sets the trigger's animator bools. End clears the player
 * bool, restores or adjusts the rigidbody, retires single-use triggers and clears IsActive.
 * EnableColliders switches the object between its cached layer with live physics and the
 * IgnoreCollision layer held kinematic.
 */
using UnityEngine;

/// <summary>
/// Event payload naming the object, and whether the interaction is starting (the default) or
/// ending.
/// </summary>
public class InteractionArgs : System.EventArgs {
	public GameObject m_object;
	public bool m_started;
	
	public InteractionArgs (GameObject obj, bool started=true) {
        m_object = obj;
		m_started = started;
    }
}

[RequireComponent (typeof (ActorInteraction))]
public abstract class InteractiveBehavior : MonoBehaviour {

	protected CharacterAnimBase m_animCtrl;
	protected ActorController m_charCtrl;
	protected PathController m_pathCtrl;
	protected GameObject m_interactiveObject;
	protected InteractionTrigger m_interactiveTrigger;
	
	protected Inventory m_inventory;
	
	protected ActorInteraction m_interaction;
	
	protected const string LEFT_IK_NAME = "LeftHandIK";
	protected const string RIGHT_IK_NAME = "RightHandIK";
	
	/// <summary>
	/// When true, End restores the cached kinematic flag. When false, End makes the body dynamic
	/// only for triggers whose m_dynamicType allows it.
	/// </summary>
	public bool m_autoRestoreKinematics = true;
	
	public bool m_buttonHoldCanInitiate = false;
	
	protected virtual void Awake () {
		m_animCtrl = GetComponent<CharacterAnimBase>();
		m_charCtrl = GetComponent<ActorController>();
		m_pathCtrl = GetComponent<PathController>();
		m_interaction = GetComponent<ActorInteraction>();
		
		m_inventory = GetComponent<Inventory>();
		
		// Starts inactive. Begin sets it to true and End sets it to false.
		IsActive = false;
	}
	
	protected virtual void Update () {
	}
	
	public GameObject InteractiveObject {
		get { return m_interactiveObject; }
		set { m_interactiveObject = value; }
	}
	
	public InteractionTrigger InteractiveTrigger {
		get { return m_interactiveTrigger; }
		set { m_interactiveTrigger = value; }
	}
		 
	protected string GetLeftHandIKName (bool forward) {
		// Appends F or B, so forward gives LeftHandIKF and backward gives LeftHandIKB.
		return LEFT_IK_NAME+(forward?"F":"B");
	}
	
	protected string GetRightHandIKName (bool forward) {
		return RIGHT_IK_NAME+(forward?"F":"B");
	}
	
	
	public bool IsActive { get; set; }

    /// <summary>
    /// Cached by Begin and restored by End. The defaults describe an ordinary dynamic body with
    /// gravity.
    /// </summary>
    private bool m_cachedInteractableRigidBodyUseGravity = true;
    private bool m_cachedInteractableRigidBodyIsKinematic = false;
    /// <summary>
    /// Layer name cached by Begin, so EnableColliders(true) can return the object to it after it
    /// sat in IgnoreCollision.
    /// </summary>
    private string m_cachedLayerName;

    public virtual bool Begin(GameObject obj, InteractionTrigger trigger)
    {
        // A single-use trigger that has already run is refused before any state is changed.
        if (trigger.SingleUseDone)
        {
            return false;
        }
        // Refuses while the character is turning, or when it has an inventory that lacks the item
        // the trigger requires. A trigger that requires nothing, or a character with no inventory,
        // passes this check. Refusing also ends the ActorInteraction.
        if (((m_inventory != null)
            && (trigger.m_requiredInventory != null)
            && (m_inventory.GetItem() != trigger.m_requiredInventory))
            || m_animCtrl.DoingTurn)
        {
            EndInteraction();
            return false; // Zero hands, and interaction requires one. Abort.
        }

        InteractiveObject = obj;
        InteractiveTrigger = trigger;
        
        IsActive = true;
        
        if(m_interactiveObject != null)
        {
        	m_cachedLayerName = LayerMask.LayerToName(m_interactiveObject.layer);
        	
            if (m_interactiveObject.rigidbody != null)
            {
                m_cachedInteractableRigidBodyUseGravity = m_interactiveObject.rigidbody.useGravity;
                // The body loses gravity and becomes kinematic for the interaction; End puts both
                // flags back.
                obj.rigidbody.useGravity = false;

                m_cachedInteractableRigidBodyIsKinematic = m_interactiveObject.rigidbody.isKinematic;
                obj.rigidbody.isKinematic = true;

                EventLogger.Instance.Log(EventLogger.EventType.Game,
                    this.gameObject, "PushPull Kinematic - InteractiveBehavior::Begin()");
            }
        }
        
        // An empty parameter name skips the animator call.
        if (m_interactiveTrigger.m_playerAnimParameter.Length > 0)
        {
            Animator animator = gameObject.GetComponent<Animator>();
            if (animator)
            {
                animator.SetBool(m_interactiveTrigger.m_playerAnimParameter, true);
            }
        }
        if (m_interactiveTrigger.m_objectAnimParameter.Length > 0)
        {
            Animator animator = InteractiveObject.GetComponent<Animator>();
            if (animator)
            {
                animator.SetBool(m_interactiveTrigger.m_objectAnimParameter, true);
            }
        }
        EventLogger.Instance.Log(EventLogger.EventType.Game,
            this.gameObject, "Begin Interaction");
        return true;
    }
    public virtual void End () {
        if (m_interactiveTrigger.m_playerAnimParameter.Length > 0)
        {
            Animator animator = gameObject.GetComponent<Animator>();
            if (animator)
            {
                animator.SetBool(m_interactiveTrigger.m_playerAnimParameter, false);
            }
        }
        if (m_interactiveObject != null && m_interactiveObject.rigidbody != null)
        {
            // Gravity is restored in every case; only the kinematic flag depends on
            // m_autoRestoreKinematics.
            m_interactiveObject.rigidbody.useGravity = m_cachedInteractableRigidBodyUseGravity;
            if (m_autoRestoreKinematics)
            {
                m_interactiveObject.rigidbody.isKinematic = m_cachedInteractableRigidBodyIsKinematic;
                if (m_interactiveObject.rigidbody.isKinematic)
                {
                    EventLogger.Instance.Log(EventLogger.EventType.Game,
                        this.gameObject, "PushPull Kinematic - InteractiveBehavior::Begin()");
                }
                else
                {
                    // Ensure the kinematics change takes effect
                    m_interactiveObject.rigidbody.AddForce(Vector3.up * 0.01f);
                    
                    EventLogger.Instance.Log(EventLogger.EventType.Game,
                        this.gameObject, "PushPull Dynamic - InteractiveBehavior::Begin()");
                }
            }
            else
            {
                // With auto restore off, the body stays kinematic as Begin left it. It becomes
                // dynamic only when the trigger's dynamics are WhenNotInteracting or Always.
                if (InteractiveTrigger.m_dynamicType == PushPullDynamics.WhenNotInteracting
                    || InteractiveTrigger.m_dynamicType == PushPullDynamics.Always)
                {
                    m_interactiveObject.rigidbody.isKinematic = false;
                    EventLogger.Instance.Log(EventLogger.EventType.Game,
                        this.gameObject, "PushPull Dynamic - InteractiveBehavior::End()");
                }
            }
        }
        // Retires a single-use trigger. Its parent stops counting as a triggering object, and the
        // trigger is deactivated and marked done so later Begin calls refuse it.
        if (InteractiveTrigger != null && InteractiveTrigger.m_singleUse == true)
        {
            m_interaction.RemoveTriggeringObject(((GameObject)InteractiveTrigger.transform.parent.gameObject));
            InteractiveTrigger.gameObject.SetActive(false);
            InteractiveTrigger.SingleUseDone = true;
        }
        IsActive = false;
        EventLogger.Instance.Log(EventLogger.EventType.Game,
            this.gameObject, "End Interaction");
    }

    protected void EndInteraction () {
        // Does nothing when no ActorInteraction was found.
        if (m_interaction)
        {
            m_interaction.EndInteraction();
        }
    }

    // kennels will disable when in use
    protected void EnableColliders(bool enable, bool changeLayer=true) {
	    // Enabling restores the layer cached by Begin, and it turns gravity on instead of
	    // restoring the cached gravity flag.
	    if(enable) {
            if (changeLayer)
            {
                m_interactiveObject.layer = LayerMask.NameToLayer(m_cachedLayerName);
            }

            if (m_interactiveObject.rigidbody != null)
            {
                EventLogger.Instance.Log(EventLogger.EventType.Game,
                    this.gameObject, "PushPull Dynamic - InteractiveBehavior::Begin()");
                m_interactiveObject.rigidbody.isKinematic = false;
                m_interactiveObject.rigidbody.useGravity = true;
            }
	    }
	    else {
            if (changeLayer)
            {
                // Disabling leaves gravity as it is and only makes the body kinematic.
                m_interactiveObject.layer = LayerMask.NameToLayer("IgnoreCollision");
            }

            if (m_interactiveObject.rigidbody != null)
            {
                EventLogger.Instance.Log(EventLogger.EventType.Game,
                    this.gameObject, "PushPull Kinematic - InteractiveBehavior::Begin()");
                m_interactiveObject.rigidbody.isKinematic = true;
            }
	    }
	}
}
