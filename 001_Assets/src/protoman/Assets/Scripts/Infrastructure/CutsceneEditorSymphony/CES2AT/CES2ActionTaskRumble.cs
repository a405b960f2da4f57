/*
 * Fires a controller rumble through RumbleSystem, using either preset size, attack and duration
 * values or custom motor strengths, duration and curve, then completes at once.
 */
using UnityEngine;

public class CES2ActionTaskRumble : CESActionTask {
	
	public override ActionTaskType GetTaskType() {
		return ActionTaskType.Rumble;
	}

	public override string GetTaskIconPath() {
		return "Assets/Gizmos/CES/ces_action_rumble.png";
	}

	public static string GetCategorizedType() {
		return CES2Object.GetTaskCategoryName( CESTaskCategory.Input ) + "/" + CES2Action.GetTaskTypeName( ActionTaskType.Rumble );
	}

	// The predefined rumble duration to use
	public RumbleConstants.RumbleSize		m_rumbleSize;
	public RumbleConstants.RumbleAttack		m_rumbleAttack;
	public RumbleConstants.RumbleDuration	m_rumbleDuration;
	// The custom rumble paramaters.
	public bool				m_rumbleCustomParameters;
	public float			m_leftMotor = 1.0f;
	public float			m_rightMotor = 1.0f;
	public float			m_duration = 1.0f;
	/// <summary>
	/// The default curve holds a constant 1 from time 0 to 1.
	/// </summary>
	public AnimationCurve	m_rumbleCurve = new AnimationCurve( new Keyframe(0.0f, 1.0f ), new Keyframe( 1.0f, 1.0f ) );

	public override void DoWork() {
		DebugTools.BeginProfile( "CES2ActionTaskRumble.DoWork" );
		
		RumbleSystem rumbleSystem = Game.Acquire< RumbleSystem >();
		if ( rumbleSystem != null ) {
			// When m_rumbleCustomParameters is set the custom values are used, and otherwise the
			// presets.
			if ( m_rumbleCustomParameters ) {
				rumbleSystem.Rumble( m_leftMotor, m_rightMotor, m_duration, m_rumbleCurve );
			} else {
				rumbleSystem.Rumble( m_rumbleSize, m_rumbleAttack, m_rumbleDuration );
			}
		}
		
		// Completes immediately without waiting for the rumble to end, and also when no
		// RumbleSystem is acquired.
		m_parent.ActionCompleted = true;
		
		DebugTools.EndProfile();
	}
}
