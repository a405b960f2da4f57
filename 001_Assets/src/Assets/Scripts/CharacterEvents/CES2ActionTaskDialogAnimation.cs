//----------------
// Class: CES2ActionTaskDialogAnimation
// Desc:  This action will play a dialog animation.
//----------------
using UnityEngine;
using System.Collections.Generic;	// For using List objects

// Class: CES2ActionTaskDialogAnimation
// Desc:	This action will play a dialog animation of an NPC.
public class CES2ActionTaskDialogAnimation : CESActionTask
{
	// Property overridden from CESActionTask class
	public override ActionTaskType GetTaskType()		{ return ActionTaskType.DialogAnimation; }
	public override string GetTaskIconPath()			{ return "Assets/Gizmos/CES/ces_action_dialog_anim.png"; }
	public static string GetCategorizedType()			{ return CES2Object.GetTaskCategoryName(CESTaskCategory.Animation) + "/" + CES2Action.GetTaskTypeName(ActionTaskType.DialogAnimation); }

	// Members applicable for any CESActionTask type
	public bool m_waitForClipCompletion = false;			// Should the action task wait for animation clip to complete?
	/// <summary>
	/// Hashed with Animator.StringToHash when compared, so it must match the animator state name
	/// exactly.
	/// </summary>
	public string m_animCompletionStateName;				// The state name to wait for (only used when m_waitForClipCompletion is true)
	public int m_animCompletionStateIdx = 0;
	
	// Members applicable for playing dialog animations
	public NPCAnimController m_dialogAnimNPC;				// The NPC to play the dialog animation
	/// <summary>
	/// Zero-based; DoWork writes it plus one to the "CurrentDialog" animator integer, so index 0 is
	/// sent as 1.
	/// </summary>
	public int m_dialogAnimIdx = 0;							// The dialog animation to play
	public AnimationClip m_facialAnimation;					// The animation clip to play on the head
	public float m_facialAnimationCrossFade = 0.0f;			// By how much should we crossfade the facial animation playback?

	// Function: AddReferences
	// Desc:	This function will add all external references to the referenceList.
	public override void AddReferences(CES2Object theObject, ref List<CESReferenceObject> referenceList)
	{
		// Make sure our external references are valid
		m_dialogAnimNPC		 = theObject.ValidateCESMapping<NPCAnimController>("m_dialogAnimNPC", m_dialogAnimNPC);

		// Add references to our reference list
		if(m_dialogAnimNPC)	 referenceList.Add(new CESReferenceObject(m_dialogAnimNPC.gameObject, CESObjectType.Action ));
	}

	// Function:	Init
	// Desc:	Initializes this action task
	public override void Init(CES2Action parent)
	{
		// Run the base method
		base.Init(parent);

		// Register for animation changes
		if (m_dialogAnimNPC) 
			m_dialogAnimNPC.AnimStateChanged += OnAnimationStateEvent;		
	}

	// Function: Term
	// Desc:	Terminates this action task
	public override void Term()
	{
		// Run the base method
		base.Term();

		// Removes the handler added in Init; it only detaches if the same NPC reference is still
		// set.
		if (m_dialogAnimNPC) 
			m_dialogAnimNPC.AnimStateChanged -= OnAnimationStateEvent;
	}

	// Function: DoWork
	// Desc:	This function carries out the work of this action task.
	public override void DoWork()
	{
		DebugTools.BeginProfile("CES2ActionTaskDialogAnimation.DoWork");

		if(m_dialogAnimNPC)
		{
			// Play the animation
			m_dialogAnimNPC.SetAnimInteger( "CurrentDialog", m_dialogAnimIdx + 1 );
			m_dialogAnimNPC.SetAnimFlag( "Dialog", true );	

			// The facial clip is played by name on the legacy Animation component, so that
			// component must already hold a clip with this name.
			if(m_dialogAnimNPC.animation != null && m_facialAnimation != null)
			{
				// also play facial animation optionally given
				if(m_facialAnimationCrossFade > 0.0f)
				{
					// A crossfade of zero or less takes the Play branch below, which switches at
					// once.
					m_dialogAnimNPC.animation.CrossFade(m_facialAnimation.name, m_facialAnimationCrossFade);
				} 
				else 
				{
					m_dialogAnimNPC.animation.Play(m_facialAnimation.name);
				}	
			}

			// When waiting, completion comes later from OnAnimationStateEvent. With no NPC set,
			// nothing here marks the action complete.
			if(!m_waitForClipCompletion)
				m_parent.ActionCompleted = true;	
		}
        
        DebugTools.EndProfile();
	}

	// Function: OnAnimationStateEvent
	// Desc:	Invoked whenever animation has occurred with the BasicAnimation object this class has
	//			registered for notification for.
	// Params:	anim - The object posting the event notification
	private void OnAnimationStateEvent(BasicAnimation anim, AnimStateArgs args)
	{
		// Completes only while the parent action is running, only for this NPC, and only on the
		// exit transition of the named state. Enter events are ignored.
		if (m_parent.IsSystemActive && m_parent.IsActivated && 
			 (anim == m_dialogAnimNPC && args.m_animHash == Animator.StringToHash(m_animCompletionStateName) && args.m_changeType == AnimStateChangeType.ExitTransition))
		{
			m_parent.ActionCompleted = true;
		}
	}

    // Function: OnInterrupt
    // Desc:    overridden from the base CESActionTask - called when this is interrupted while processing
    public override void OnInterrupt()
    {
        base.OnInterrupt();

        // end the dialog animation
        if (m_dialogAnimNPC)
            m_dialogAnimNPC.SetAnimFlag("ForceIdle", true);
    }

    /*-----------------------------------------------------------------------------
	    UI RELATED FUNCTIONS
	 -----------------------------------------------------------------------------*/

	public override bool UsesProgressBar()
	{
		// The bar is shown only while waiting for the clip, since otherwise DoWork completes in
		// the same call.
		return m_parent.IsActivated && !m_parent.ActionCompleted && m_waitForClipCompletion;
	}

    public override float ProgressBarPct
	{
		get
		{
            if (m_dialogAnimNPC != null)
            {
                // Reports the progress of whichever animator state is current on the NPC.
                return m_dialogAnimNPC.CurrentStateElapsedPct;
            }

			return 0.0f;
        }
	}
}
