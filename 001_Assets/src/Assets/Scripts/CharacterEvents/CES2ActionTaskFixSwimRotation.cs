//----------------
// Class: CES2ActionTaskFixSwimRotation
// Desc:  This action will return the player to 90 degrees after leaving a current
//----------------
using UnityEngine;
using System.Collections.Generic;   // For using List objects

// Class: CES2ActionTaskFixSwimRotation
// Desc:    This action will return the player to 90 degrees after leaving a current
public class CES2ActionTaskFixSwimRotation : CESActionTask
{
	// Property overridden from CESActionTask class
	public override ActionTaskType GetTaskType()		{ return ActionTaskType.FixSwimRotation; }
	public override string GetTaskIconPath()			{ return "Assets/Gizmos/CES/ces_action_swim_fix.png"; }
	public static string GetCategorizedType()			{ return CES2Object.GetTaskCategoryName(CESTaskCategory.Animation) + "/" + CES2Action.GetTaskTypeName(ActionTaskType.FixSwimRotation); }

	// Members applicable for logic
	public float	m_swimFixDuration = 1.0f;			// How long to take in seconds to complete the rotation
	public CharacterAnimBase m_otherSwimSubject = null;	// The character we want to fix
	
	private CharacterAnimBase m_theSubject = null;		// the character whose rotation is fixed
	private Quaternion m_initialRotation; 				// the rotation that the player starts at
	private Timer m_timer;
    

	// Function: AddReferences
	// Desc:	This function will add all external references to the referenceList.
	public override void AddReferences(CES2Object theObject, ref List<CESReferenceObject> referenceList)
	{
		// Make sure our external references are valid
		m_otherSwimSubject = theObject.ValidateCESMapping<CharacterAnimBase>("m_otherSwimSubject", m_otherSwimSubject);

		// Add references to our reference list
		if(m_otherSwimSubject)		referenceList.Add(new CESReferenceObject(m_otherSwimSubject.gameObject, CESObjectType.Action));
	}
	
	// Function:	Init
	// Desc:	Initializes this action task
	public override void Init(CES2Action parent)
	{
		// Run the base method
		base.Init(parent);

		if(m_parent.m_subjectType == CESSubjectType.Actor)
		{
			m_theSubject = m_otherSwimSubject;
		}
		else
		{
			GameObject thePlayer = PlayerManager.GetPlayer(m_parent.m_subjectType);
			if(thePlayer)
			{	
				m_theSubject = thePlayer.GetComponent<CharacterAnimBase>() as CharacterAnimBase;
			}
		}
		
		m_timer = new Timer ();
	}

	// Function:	DoWork
	// Desc:	This function carries out the work of this action task.
	public override void DoWork()
	{
        DebugTools.BeginProfile("CES2ActionTaskFixSwimRotation.DoWork");

        // Without a subject the timer never starts, and DoUpdate then completes the action at
        // once.
        if (m_theSubject != null)
		{
			m_timer.StartTiming ();
			// The start rotation is captured in DoWork, not in Init, so the blend starts from
			// where the character is at that moment.
			m_initialRotation = m_theSubject.transform.rotation;
		}

        DebugTools.EndProfile();
    }

	// Function:	DoUpdate
	// Desc:	This function carries out the work of this action task on multiple frames.
	public override void DoUpdate()
	{
        DebugTools.BeginProfile("CES2ActionTaskFixSwimRotation.DoUpdate");

        base.DoUpdate();
		// EndProfile is called before returning so the profile block opened above is closed.
		if( m_theSubject == null )
		{
			m_parent.ActionCompleted = true;
            DebugTools.EndProfile();
            return;
		}
		
		// A fixed world target: 90 degrees of yaw with pitch and roll at zero, whatever the
		// starting facing.
		Quaternion endRotation = Quaternion.Euler(0.0f,90.0f,0.0f);
		// t = elapsed / duration, and Slerp clamps t to 0..1, so past the duration the rotation
		// stays at the end. For example, 0.5 s into a 1.0 s duration gives the halfway rotation.
		m_theSubject.transform.rotation = Quaternion.Slerp( m_initialRotation, endRotation, ( m_timer.GetElapsed() / m_swimFixDuration ) );
		
		if( m_timer.IsRunElapsed(m_swimFixDuration))
		{
			m_parent.ActionCompleted = true;
		}
        
        DebugTools.EndProfile();
    }

    // Function: OnInterrupt
    // Desc:    overridden from the base CESActionTask - called when this is interrupted while processing
    public override void OnInterrupt()
    {
		// An interrupt marks this action complete, leaving the character at its partly blended
		// rotation.
		m_timer.StopTiming ();
		
        // force complete if interrupted
		m_parent.ActionCompleted = true;
    }

    /*-----------------------------------------------------------------------------
	    UI RELATED FUNCTIONS
	 -----------------------------------------------------------------------------*/

	public override bool UsesProgressBar()
	{
		return m_parent.IsActivated && !m_parent.ActionCompleted && m_swimFixDuration > 0;
	}

    public override float ProgressBarPct
	{
		get
		{
			if (m_timer != null)
			{
				return m_timer.GetElapsedPercentage(m_swimFixDuration);
			}

			return 0.0f;
        }
	}
}
