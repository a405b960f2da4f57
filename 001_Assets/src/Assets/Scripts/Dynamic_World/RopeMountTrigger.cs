using UnityEngine;

// Implements Ropes for every occasion, Climbing or going down

public class RopeMountTrigger : DirectionalTrigger
{
	public bool m_allowSwinging = true;					// when grabbing a rope with this trigger, enable or ditch swinging upon grabbing the rope;
	
	public Transform m_mountPosition;					// Position to mount the rope that will be overwritten into the rope mount object
	public RopeDirection m_ropeDirection;				// Direction the rope will be traversed in.
	public RopeMountType m_mountType;					// Mount types
	
	public UltimateRope m_dynamicRope; 					// The dynamic rope for mounting.
	public GameObject m_dynamicRopeEndPoint; 			// End point of a dynamic rope.
	
	public bool m_autoMount = false;					// Do not wait on player input if he happens to be too slow to tap on the interact button while running against the rope.
	public bool m_prohibitMount = false;				// Prohibit mounting.
	public bool m_prohibitDismount = false;				// Prohibit dismounting.
	public bool m_prohibitSpin = false;					// Prohibit spinning the player using directional pad.
	
	/// <summary>
	/// Started in Start and stopped after the first second elapses, so the end point is hidden once
	/// and never toggled again.
	/// </summary>
	private Timer m_endPointTimer;							// Used to disable dynamic rope's end point object shortly after start
	
	public override void SetupNewTrigger()
	{
		base.SetupNewTrigger();
		
		// Add a generic mount point for our trigger
		GameObject mount = new GameObject("MountPoint");
		mount.transform.parent = this.transform;
		mount.transform.localPosition = Vector3.zero;
		m_mountPosition = mount.transform;
	}
	
	void Reset()
	{
		m_shape = TriggerShape.Box;
		m_triggerColor = new Color(0.0f, 0.35f, 0.3f, 0.5f);
	}
	
	protected override void Start ()
	{
		base.Start();
		
		// Create a timer
		m_endPointTimer = new Timer();
		m_endPointTimer.StartTiming();
	}
	
	protected override void Update()
	{
		base.Update();
		
		// Disable End Point for dynamic rope after 1 sec.
		if (m_endPointTimer != null && m_endPointTimer.IsRunElapsed(1f))
		{
			if (m_dynamicRopeEndPoint)
			{
				m_dynamicRopeEndPoint.SetActive(false);
			}
			m_endPointTimer.StopTiming();
		}
	}
	
	protected override void OnTriggerEnter(Collider other)
	{
		base.OnTriggerEnter(other);
		
		if (m_skippedActor) return;
		
		HumanoidAnimController animController = m_currentTriggeringObj.GetComponent<HumanoidAnimController>();
		if (animController == null) return;

		animController.ActiveRopeTrigger = this;

		// Top and Bottom triggers copy the rope data on entry so a later interact or auto dismount
		// can use it. Middle triggers only act while mounting.
		if (m_mountType != RopeMountType.Middle)
		{
			animController.ActiveRope = m_dynamicRope;
			animController.RopeMountObject = m_mountPosition;
			animController.RopeTriggerDirection = m_requiredDirection;
			animController.RopeTriggerType = m_mountType;
			animController.RopeTriggerOrientation = m_ropeDirection;
			
			if (animController.IsOnRope && animController.CanAutoDismountRope)
			{
				// Horizontal ropes dismount here regardless of m_prohibitDismount or direction.
				// Vertical ropes also need the direction to match.
				if (m_ropeDirection == RopeDirection.Horizontal)
				{
					animController.SetAnimFlag("RopeDismountHorizontal", true);
				}
				else if (!m_prohibitDismount && CheckDirection())
				{
					animController.SetAnimFlag(m_mountType == RopeMountType.Bottom ? "RopeDismountVerticalDown" : "RopeDismountVerticalUp", true);
				}
				else
				{
					// A blocked dismount flags the end this trigger sits at. OnTriggerExit clears
					// both flags.
					if ( m_mountType == RopeMountType.Top)
					{
						animController.ProhibitRopeDismountTop = true;
					}
					else 
					{
						animController.ProhibitRopeDismountBottom = true;
					}
				}
			}
			else if (!animController.IsOnRope)
			{	
				// Prohibit mount if m_prohibitMount is set
				animController.ProhibitRopeMount = m_prohibitMount;
			}
		}
		else
		{
			if (m_ropeDirection == RopeDirection.Vertical && 
				CheckDirection() && 
				!animController.IsOnRope)
			{
				animController.ActiveRope = m_dynamicRope;
				animController.RopeMountObject = m_mountPosition;
				animController.AllowRopeSwinging = m_allowSwinging;
                animController.JumpMountRope();
			}
		}
	}
	
	protected override void OnTriggerStay(Collider other)
	{
		base.OnTriggerStay(other);
		
		if (m_skippedActor) return;
		
		HumanoidAnimController animController = m_currentTriggeringObj.GetComponent<HumanoidAnimController>();
		if (animController == null) return;
		
		// Tell the anim controller wether or not it can spin
		animController.ProhibitRopeSpin = m_prohibitSpin;
		
		if (m_mountType != RopeMountType.Middle)
		{
			if (animController.IsOnRope)
			{
				if (m_ropeDirection == RopeDirection.Vertical &&
					animController.CanAutoDismountRope)
				{
					if (!m_prohibitDismount && CheckDirection())
					{
						animController.SetAnimFlag(m_mountType == RopeMountType.Bottom ? "RopeDismountVerticalDown" : "RopeDismountVerticalUp", true);
					}
					else
					{
						if (m_mountType == RopeMountType.Top)
						{
							animController.ProhibitRopeDismountTop = true;
						}
						else 
						{
							animController.ProhibitRopeDismountBottom = true;
						}
					}
				}
			}
			else
			{
				// Prohibit mount if m_prohibitMount is set
				animController.ProhibitRopeMount = m_prohibitMount;
				
				// The interact grant is consumed before mounting so one press requests only one
				// mount.
				if (m_autoMount || animController.InputProxy.IsInteractGranted(InteractUsage.RopeMount))
                {
					animController.SetInteractUsage(InteractUsage.RopeMount, false);

					if (m_ropeDirection == RopeDirection.Horizontal && CheckDirection())
					{
						animController.MountRope(true, false, m_autoMount);
					}
					else if (m_ropeDirection == RopeDirection.Vertical)
					{
						if (m_mountType == RopeMountType.Bottom)
						{
                            animController.MountRope(false, true, m_autoMount);
						}
						else if (m_requiredDirection == GameDirection.Both || !CheckDirection())
                        {
							animController.MountRope(false, false, m_autoMount);
						}
					}
					// Returning here skips the settings copy and the facing check below for this
					// frame.
					return;
				}
			}
			
			// We should always eat the interact command
			animController.SetInteractUsage(InteractUsage.RopeMount, false);
			
			// Copy our variables into their corresponding variables in the
			// anim controller so it knows what to do when it uses the rope
			animController.RopeMountObject = m_mountPosition;
			animController.ActiveRope = m_dynamicRope;
			animController.AllowRopeSwinging = m_allowSwinging;
			
			// Mounting logic (Optional)
			float stance = animController.InputProxy.UseDirectionToStartTraversal() ? animController.InputProxy.GetDesiredStance() : 0.0f;
			bool interact = animController.InputProxy.IsInteractRequested();
			bool manualMountDirection = interact || ((m_mountType == RopeMountType.Bottom && stance > 0.5f) || 
				 									 (m_mountType == RopeMountType.Top && stance < -0.5f));
			
			// Request mounting if the character faces the mount point
			if (!animController.IsOnRope && (m_autoMount || manualMountDirection))
			{
				Vector3 interactionDir = m_mountPosition.position - m_currentTriggeringObj.position;
				interactionDir.Normalize();
				// Positive means the mount point lies within 90 degrees of the actor's forward. A
				// mount point straight behind gives -1, and no mount is requested.
				float facingPosition = Vector3.Dot(m_currentTriggeringObj.forward, interactionDir);
				if (facingPosition > 0.0f)
				{
					animController.SetInteractUsage(InteractUsage.RopeMount, true);
				}
			}
		}
		else
		{
		// Middle trigger mounting - nothing fancy, just mount on rope, no dismount here
			if (m_ropeDirection == RopeDirection.Vertical && 
				CheckDirection() && 
				!animController.IsOnRope &&
				animController.IsFalling &&
				!animController.JumpedFromRope)
			{
				animController.ActiveRope = m_dynamicRope;
				animController.RopeMountObject = m_mountPosition;
				animController.AllowRopeSwinging = m_allowSwinging;
                animController.JumpMountRope();
			}
		}
	}
	
	protected override void OnTriggerExit(Collider other)
	{
		base.OnTriggerExit(other);
		
		if (m_skippedActor) return;
		
		// Clear the anim to ensure mounting / dismounting works
		HumanoidAnimController animController = m_currentTriggeringObj.GetComponent<HumanoidAnimController>();
		if (animController && m_mountType != RopeMountType.Middle)
		{
			// Only the dismount flag matching this trigger's type is cleared.
			animController.SetAnimFlag(m_mountType == RopeMountType.Bottom ? "RopeDismountVerticalDown" : "RopeDismountVerticalUp", false);
			animController.ProhibitRopeMount = false;
			animController.ProhibitRopeDismountTop = false;
			animController.ProhibitRopeDismountBottom = false;
			
			if (animController.IsOnRope)
			{
				// Upon quickly leaving a trigger we wanna dismount safely
				animController.CanAutoDismountRope = true;
			}
		}
	}

}
