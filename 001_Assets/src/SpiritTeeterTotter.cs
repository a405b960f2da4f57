/*
 * Two-sided teeter-totter platform that tracks actors on the left and right teeter objects
 * separately. When a side gains actors while it is up and the teeter is idle, PlayMotion sets the
 * animator flags and starts the movement timer. During a swing, a change in occupancy can flip the
 * playback direction instead. The move state then calls UpdateTeeterMovement each update to force
 * the clip position from the timer, and the idle state records which side ended up. The properties
 * at the end are the state shared with those two animator states.
 */
using UnityEngine;

public class SpiritTeeterTotter : SpiritPlatformBase
{
#region Type Declarations
	public enum ActiveTeeterType
	{
		None,
		Left,
		Right,
	}
#endregion

#region Variable Declarations
	public const string		PARAM_LEFT_DOWN						= "LeftDown";
	public const string		PARAM_RIGHT_DOWN					= "RightDown";
	public const string		PARAM_ANIMATING_FORWARD				= "AnimatingForward";

	public GameObject		m_leftTeeter;
	public GameObject		m_rightTeeter;
	public float			m_moveDuration						= 2.0f;
	/// <summary>
	/// Sets which side starts up, and also decides whether an emptied side swings back when the
	/// other side is empty.
	/// </summary>
	public ActiveTeeterType m_initialTeeterUp					= ActiveTeeterType.Right;
	
	protected int			m_attachedActorCountL;
	protected int			m_attachedActorCountR;
	protected bool			m_animatingForward					= true;
	protected Timer			m_movementTimer;
	
	protected int			m_idleLeftUpState					= Animator.StringToHash("Main.IdleLeftUp");
	protected int			m_idleRightUpState					= Animator.StringToHash("Main.IdleRightUp");
	protected int			m_leftDownRightUp					= Animator.StringToHash("Main.LeftDownRightUp");
	protected int			m_rightDownLeftUp					= Animator.StringToHash("Main.RightDownLeftUp");
#endregion

#region MonoBehaviour Methods
	protected override void Start()
	{
		base.Start();

		ActiveTeeter = ActiveTeeterType.None;
		// This setter runs before m_movementTimer exists; it does not touch the timer only because
		// true already equals the field's default.
		AnimatingForward = true;
		TeeterIdleLeftUp = m_initialTeeterUp == ActiveTeeterType.Left;

		m_movementTimer	= new Timer();
	}

	protected override void CreateAnimStates()
	{
		if(m_animFSMs.Count > 0)
		{
			AddAnimationState(AnimLayerType.Main, m_idleLeftUpState, new SpiritTeeterTotterIdleState(gameObject));
			AddAnimationState(AnimLayerType.Main, m_idleRightUpState, new SpiritTeeterTotterIdleState(gameObject));
			AddAnimationState(AnimLayerType.Main, m_leftDownRightUp, new SpiritTeeterTotterMoveState(gameObject));
			AddAnimationState(AnimLayerType.Main, m_rightDownLeftUp, new SpiritTeeterTotterMoveState(gameObject));
		}
	}
	
#endregion

#region Methods
	public override bool IsInMotion		{ get { return TeeterMoving; } }
	/// <summary>
	/// Only the per-side counts are updated by the ProcessAttachments override, so they replace the
	/// base m_attachedActorCount here.
	/// </summary>
	public override bool IsInUse		{ get { return m_attachedActorCountL > 0 || m_attachedActorCountR > 0; } }
	
	// tilt sensor
	protected override void ProcessAttachments()
	{
		// left actors
		CharacterAnimBase[] attachedActorsLeft	= m_leftTeeter.GetComponentsInChildren<CharacterAnimBase>();
		
		// As in the base, only a change between empty and occupied on a side triggers a handler;
		// the right side below follows the same rule.
		if(m_attachedActorCountL > 0 && attachedActorsLeft.Length == 0) // we were attached
		{
			OnTeeterDetachment(true);
		}
		else if(m_attachedActorCountL <= 0 && attachedActorsLeft.Length > 0) // we were not attached
		{
			OnTeeterAttachment(true);
		}
		
		m_attachedActorCountL = attachedActorsLeft.Length;


		// right actors
		CharacterAnimBase[] attachedActorsRight	= m_rightTeeter.GetComponentsInChildren<CharacterAnimBase>();
		
		if(m_attachedActorCountR > 0 && attachedActorsRight.Length == 0) // we were attached
		{
			OnTeeterDetachment(false);
		}
		else if(m_attachedActorCountR <= 0 && attachedActorsRight.Length > 0) // we were not attached
		{
			OnTeeterAttachment(false);
		}
		
		m_attachedActorCountR = attachedActorsRight.Length;
	}
	
	protected void OnTeeterAttachment(bool left)
	{
		OnAttachment();

		if(SpiritPlatEventOccurred != null)
		{
			SpiritPlatEventOccurred(this, new SpiritObjectEventArgs(SpiritObjectEventType.Attach, left ? m_leftTeeter : m_rightTeeter));
		}
		
		if(left == true)
		{
			// For example, while idle with the left side up, an actor landing on the left starts a
			// forward left-down swing.
			if(TeeterMoving == false && TeeterIdleLeftUp == true) // animate us down since the teeter is idle
			{
				// start moving
				ActiveTeeter = ActiveTeeterType.Left;
				PlayMotion(true, true);
			}
			else if(TeeterMoving == true && ActiveTeeter == ActiveTeeterType.Left) // adjust current movement
			{
				// The left side is made to head down: forward when the current swing is left-down,
				// and in reverse otherwise.
				AnimatingForward = TeeterMovingLeftDown;
			}
		}
		else
		{
			if(TeeterMoving == false && TeeterIdleLeftUp == false) // animate us down since the teeter is idle
			{
				// start moving
				ActiveTeeter = ActiveTeeterType.Right;
				PlayMotion(false, true);
			}
			else if(TeeterMoving == true && ActiveTeeter == ActiveTeeterType.Right) // adjust current movement
			{
				AnimatingForward = !TeeterMovingLeftDown;
			}
		}
	}
	
	protected void OnTeeterDetachment(bool left)
	{
		OnDetachment();

		if(SpiritPlatEventOccurred != null)
		{
			SpiritPlatEventOccurred(this, new SpiritObjectEventArgs(SpiritObjectEventType.Detach, left ? m_leftTeeter : m_rightTeeter));
		}
		
		if(left == true)
		{
			if(TeeterMoving == false)
			{
				// Even when the left side empties, the teeter swings back to left-up only if the
				// right side holds actors or left is the starting up side.
				if(m_attachedActorCountR > 0 || m_initialTeeterUp == ActiveTeeterType.Left)
				{
					ActiveTeeter = ActiveTeeterType.Left;
					PlayMotion(false, true);
				}
			}
			else if(ActiveTeeter == ActiveTeeterType.Left)
			{
				AnimatingForward = !TeeterMovingLeftDown;
			}
		}
		else
		{
			if(TeeterMoving == false)
			{
				if(m_attachedActorCountL > 0 || m_initialTeeterUp == ActiveTeeterType.Right)
				{
					ActiveTeeter = ActiveTeeterType.Right;
					PlayMotion(true, true);
				}
			}
			else if(ActiveTeeter == ActiveTeeterType.Right)
			{
				AnimatingForward = TeeterMovingLeftDown;
			}
		}
	}


	/// <summary>
	/// Left empty so the base Attach and Detach events are not raised a second time;
	/// OnTeeterAttachment and OnTeeterDetachment raise their own events carrying the side object.
	/// </summary>
	protected override void OnAttachment()
	{
	}
	protected override void OnDetachment()
	{
	}


	/// <summary>
	/// TeeterMoving is not set here; it becomes true only when the move state's transition begins.
	/// </summary>
	protected void PlayMotion(bool leftDown, bool forward)
	{
		m_anim.SetBool(PARAM_LEFT_DOWN, leftDown);
		m_anim.SetBool(PARAM_RIGHT_DOWN, !leftDown);
		TeeterMovingLeftDown = leftDown;
		AnimatingForward = forward;

		m_movementTimer.StartTiming();

		if(SpiritPlatEventOccurred != null)
		{
			SpiritPlatEventOccurred(this, new SpiritObjectEventArgs(SpiritObjectEventType.StartMovingForward));
		}
	}

	public void UpdateTeeterMovement()
	{
		if(TeeterMoving == true)
		{
			// For example, 0.5 seconds elapsed with m_moveDuration 2 gives pct 0.25, which is
			// forced as 0.25 forward or 0.75 in reverse.
			float pct = m_movementTimer.GetElapsed() / m_moveDuration;
			
			ForceAnimationPct(AnimatingForward ? pct : (1.0f - pct));
			
			if(m_movementTimer.IsRunElapsed(m_moveDuration) == true)
			{
				m_movementTimer.StopTiming();
			}
		}
	}
#endregion

#region Properties
	public bool LessThanHalfwayDown
	{
		get
		{
			// For example, at 0.3 progress it is true when playing forward and false when
			// reversing.
			return (AnimatingForward && CurrentStateElapsedPct < 0.5f) || (!AnimatingForward && CurrentStateElapsedPct > 0.5f);
		}
	}
	
	public bool AnimatingForward
	{
		get { return m_animatingForward; }
		set
		{
			if(value != m_animatingForward)
			{
				// On a flip with duration 2 and elapsed 0.5 (pct 0.25), the remaining 1.5 is
				// negated and passed to StartTimingOffset; since UpdateTeeterMovement forces 1 -
				// pct in reverse, an elapsed of 1.5 keeps the clip at 0.25.
				float pct = m_movementTimer.GetElapsed() / m_moveDuration;
				// At zero progress, nothing needs to be remapped, so the timer is left alone.
				if(pct > 0.0f)
				{
					float negElapsedTime = (1.0f - pct) * m_moveDuration;
					m_movementTimer.StartTimingOffset(-negElapsedTime);
				}
				
			}
			
			m_animatingForward = value;
			// The animator parameter is written on every set, even when the value has not changed.
			m_anim.SetBool(PARAM_ANIMATING_FORWARD, AnimatingForward);
		}
	}
	
	public ActiveTeeterType ActiveTeeter { get; set; }
	/// <summary>
	/// Written by the idle state when a swing ends, and read by the attachment handlers to decide
	/// whether a side may start a swing.
	/// </summary>
	public bool TeeterIdleLeftUp { get; set; }
	/// <summary>
	/// Set by the move state's OnEnterTransition and cleared by the idle state's OnEnter.
	/// </summary>
	public bool TeeterMoving { get; set; }
	public bool TeeterMovingLeftDown { get; set; }
#endregion
}
