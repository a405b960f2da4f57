using UnityEngine;

//! \ingroup Traversal
//! \class LadderMountTrigger
//! \brief Extends DirectionalTriggers to add ladder-specific behavior (callbacks) so that
//!  we can hook up the ladder jumps to the level gameplay data.
//!
public class LadderMountTrigger : DirectionalTrigger
{
	public enum LadderMountType
	{
		Bottom = 0, 
		Top = 1,
		Middle = 2
	}
	public LadderMountType m_mountType = LadderMountType.Bottom;
	public bool m_prohibitDismount = false;
	public bool m_allowKnockBack = false;
	public bool m_prohibitReverseJump = false;
	public bool m_prohibitPlummet = false;
	private bool m_prohibitDismountWasDisabled = false;
	public Transform m_climberParent = null;
	public bool m_bruteForceParenting = false;
	public bool m_allowBehindAttach = false;

	public Transform m_mountPosition = null;

	public override void SetupNewTrigger()
	{
		base.SetupNewTrigger();

		// New triggers get a mount point child at the trigger origin.
		GameObject go = new GameObject("MountPoint");
		go.transform.parent = transform;
		go.transform.localPosition = Vector3.zero;
		m_mountPosition = go.transform;
	}
	
	void Reset(){
		m_shape = TriggerShape.Box;
		m_triggerColor = new Color( 0.4f, 0.5f, 0.2f, 0.5f );
	}

	protected override void Update()
	{
		base.Update();

		Collider col = GetComponent<Collider>();
		// Runs only once the mount point has a parent other than this trigger; then dismount is
		// prohibited each frame while the mount point lies outside the trigger bounds, overriding
		// the inspector value.
		if (col != null && m_mountPosition != null && m_mountPosition.parent != transform)
		{
			bool prohibitedBefore = m_prohibitDismount;
			m_prohibitDismount = !col.bounds.Contains(m_mountPosition.position);
			
			// Latch: turns true on a change from prohibited to allowed and stays true while
			// allowed; any new prohibition clears it.
			if(!m_prohibitDismountWasDisabled)
			{
				m_prohibitDismountWasDisabled = prohibitedBefore && !m_prohibitDismount;
			}
			else
			{
				m_prohibitDismountWasDisabled = !m_prohibitDismount;
			}
		}
	}

	float GetDot()
	{
		if(m_mountPosition == null)
		{
			return 0.0f;
		}
		
		// Positive when the mount point is ahead of the actor. A missing mount point gives 0,
		// which fails every > 0 check.
		Vector3 toMount = m_mountPosition.position - m_currentTriggeringObj.position;
		toMount.Normalize();
		return Vector3.Dot(m_currentTriggeringObj.forward, toMount);
	}

	protected override void OnTriggerEnter( Collider other )
	{
		base.OnTriggerEnter(other);
		if (m_skippedActor)
		{
			return;
		}

		HumanoidAnimController charAnim = m_currentTriggeringObj.GetComponent<HumanoidAnimController>();
		if (charAnim == null)
		{
			return;
		}
		
		charAnim.ActiveLadderTrigger = this;
		charAnim.AllowLadderKnockBack = m_allowKnockBack;
		charAnim.ProhibitLadderReverseJump = m_prohibitReverseJump;
		
		if (m_mountType == LadderMountType.Top)
		{
			charAnim.LadderMountObjectTop = m_mountPosition;
			// Each top entry clears the latch, so a later dismount waits for a fresh change from
			// prohibited to allowed.
			m_prohibitDismountWasDisabled = false;
		}
		else if (m_mountType == LadderMountType.Bottom)
		{
			charAnim.LadderMountObjectBottom = m_mountPosition;
		}
		
		// Middle triggers only catch jumping actors; top and bottom triggers handle detach or
		// jump-to-top.
		if (m_mountType == LadderMountType.Middle)
		{
			// try to auto-mount on enter
			// Only mount if they are jumping
			if (charAnim.IsJumping && CheckDirection(charAnim) && 
			    (m_allowBehindAttach || GetDot() > 0.0f))
			{
				// auto-carry them to the ladder
				charAnim.LadderMountObject = m_mountPosition;
				charAnim.JumpMountLadder(collider.bounds.max.y);

				if (m_climberParent != null)
				{
					charAnim.CharController.ParentToObject(m_climberParent);
				}
			}
		}
		else
		{
			// Only dismount if they are on ladder
			if (charAnim.IsOnLadder && charAnim.CanAutoDetachLadder)
			{
				// Set the ladder Mount position, only if they aren't in the middle of detaching
				if (!charAnim.IsLadderAttachOrDetach)
				{
					charAnim.LadderMountObject = m_mountPosition;
				}
				
				if (!m_prohibitDismount)
				{
					charAnim.SetAnimFlag(m_mountType == LadderMountType.Top ? "LadderDismountUp" : 
					                     "LadderDismountDown", true);
					// Unparented at once, while the dismount animation starts.
					charAnim.OnAutoUnparent(null); // Immediately unparent
				}
				else if (m_mountType == LadderMountType.Top)
				{
					charAnim.ProhibitLadderDismountTop = true;
				}
				else
				{
					charAnim.ProhibitLadderDismountBottom = true;
				}
			}
			else if (!charAnim.IsOnLadder && m_mountType == LadderMountType.Top && 
			         !m_prohibitDismount && CheckDirection(charAnim) && GetDot() > 0.0f)
			{
				// Only dismount if they are jumping or falling
				if (charAnim.IsJumping || charAnim.IsFalling)
				{
					// This creates an exception so that the player can 
					// get to the top faster while jumping or falling
					if (!charAnim.ReverseJumping)
					{
						charAnim.OnJumpMountedLadder();
						charAnim.LadderMountObject = m_mountPosition;
						charAnim.IsLadderAttachOrDetach = true;
						charAnim.CharController.OverrideGravity = -1.0f;
						charAnim.SetAnimFlag("LadderDismountUp", true);
					}
				}
			}
		}
	}
	
	protected override void OnTriggerStay( Collider other )
	{
		base.OnTriggerStay( other );

		if (m_skippedActor)
		{
			return;
		}

		HumanoidAnimController charAnim = m_currentTriggeringObj.GetComponent<HumanoidAnimController>();
		if (charAnim == null)
		{
			return;
		}
		
		if (m_bruteForceParenting && m_mountType == LadderMountType.Middle && 
		    charAnim.IsOnLadder && m_climberParent != null && 
		    !charAnim.CharController.IsParented)
		{
			charAnim.CharController.ParentToObject(m_climberParent);
		}
		
		// Reapplied every step so this trigger's setting wins while the actor is inside.
		charAnim.ProhibitLadderReverseJump = m_prohibitReverseJump;
		
		// Heuristic so we can avoid switching between the top and bottom.
		float deisredStance = charAnim.InputProxy.GetDesiredStance();
		
		if (m_mountType != LadderMountType.Middle)
		{
			// Mount ladder when touching and applying input in facing direction
			if (!charAnim.IsInTransition(AnimLayerType.Main) && 
			    charAnim.InputProxy.IsInteractGranted(InteractUsage.LadderMount) && 
			    GetDot() > 0.0f)
			{
				// The grant is consumed so one press mounts once.
				charAnim.SetInteractUsage(InteractUsage.LadderMount, false);
				
				// Ladder top must be moving downwards
				if (m_mountType == LadderMountType.Top)
				{
					// Top mounts only when CheckDirection fails, bottom only when it passes; a
					// mount returns before the reset below.
					if (!CheckDirection())
					{
						charAnim.MountLadder(false);

						if (m_climberParent != null)
						{
							charAnim.CharController.ParentToObject(m_climberParent);
						}

						return;
					}
				}
				// Ladder bottom must be moving upwards
				else if (m_mountType == LadderMountType.Bottom)
				{
					if (CheckDirection())
					{
						charAnim.MountLadder(true);

						if (m_climberParent != null)
						{
							charAnim.CharController.ParentToObject(m_climberParent);
						}

						return;
					}
				}
			}
			
			// Set dismount interact usage in all states
			charAnim.SetInteractUsage(InteractUsage.LadderMount, false);
			
			// Update ladder mount position info
			// This needs to be set so we don't break other things
			charAnim.LadderMountObject = m_mountPosition;
			
			// Ignore if was in transition
			if (!charAnim.IsInTransition(AnimLayerType.Main) && !charAnim.IsOnLadder && !charAnim.LadderIsProhibited)
			{
				GirlAnimController girl = charAnim as GirlAnimController;
				
				// Apply desired stance control if aligned with ladder
				if (GetDot() > 0.0f)
				{
					// Control interest point
					if (charAnim.InputProxy.IsInteractRequested() || 
					    (m_mountType == LadderMountType.Bottom && deisredStance > 0.5f) || 
					    m_mountType == LadderMountType.Top && deisredStance < -0.5f)
					{
						charAnim.SetInteractUsage(InteractUsage.LadderMount, true);
						
						if (girl != null)
						{
							girl.IKInterestPoint = false;
						}
					}
					else if (girl != null)
					{
						// Set auto-grab IK interest point
						if ((m_mountType == LadderMountType.Bottom && CheckDirection()) || 
						   (m_mountType == LadderMountType.Top && !CheckDirection()))
						{
							girl.IKInterestPoint = true;
						}
					}
				}
				// Disable if not aligned with ladder
				else if (girl != null)
				{
					girl.IKInterestPoint = false;
				}
			}
			// Handle prohibitions while on ladder
			else if (charAnim.IsOnLadder)
			{
				// Enable dismounting top
				if (m_mountType == LadderMountType.Top)
				{
					// Only enable if prohibit dismount was disabled
					charAnim.ProhibitLadderDismountTop = !m_prohibitDismountWasDisabled;
					
					// Dismount if no longer prohibited and jump is desired
					if (m_prohibitDismountWasDisabled && deisredStance > 0.5f)
					{
						charAnim.SetAnimFlag("LadderDismountUp", true);
					}
				}
				// Prohibit dismounting bottom
				else
				{
					charAnim.ProhibitLadderDismountBottom = true;
				}
			}
		}
		else
		{
			if (!charAnim.IsOnLadder && !charAnim.JumpedFromLadder && CheckDirection(charAnim))
			{
				if (charAnim.IsJumping || charAnim.IsFalling)
				{
					// This creates an exception so that the player can get to the middle faster
					if (!charAnim.IsLanding &&  
					    (m_allowBehindAttach || GetDot() > 0.0f))
					{
						charAnim.LadderMountObject = m_mountPosition;
						charAnim.JumpMountLadder(collider.bounds.max.y);
					}
				}
			}
		}
	}
	
	protected override void OnTriggerExit( Collider other )
	{
		base.OnTriggerExit( other );

		if (m_skippedActor)
		{
			return;
		}

		HumanoidAnimController charAnim = m_currentTriggeringObj.GetComponent<HumanoidAnimController>();
		// Only top and bottom triggers clear prohibitions on exit, so the climber can detach after
		// leaving.
		if (charAnim && m_mountType != LadderMountType.Middle && charAnim.IsOnLadder)
		{
			// Allow the player to detach again
			charAnim.CanAutoDetachLadder = true;

			// Disable prohibitions to ensure the player can detach
			charAnim.ProhibitLadderDismountTop = false;
			charAnim.ProhibitLadderDismountBottom = false;
		}
	}
}
