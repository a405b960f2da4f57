//----------------
// Class: CES2ActionTaskEnableObject
// Desc:  This action will enable/disable an object in the world.
//----------------
using UnityEngine;
using System.Collections.Generic;	// For using List objects

// Class: CES2ActionTaskEnableObject
// Desc:	This action will enable/disable an object in the world.
public class CES2ActionTaskEnableObject : CESActionTask
{

	// Property overridden from CESActionTask class
	public override ActionTaskType GetTaskType()		{ return ActionTaskType.EnableObject; }
	public override string GetTaskIconPath()			{ return "Assets/Gizmos/CES/ces_action_power.png"; }
	public static string GetCategorizedType()			{ return CES2Object.GetTaskCategoryName(CESTaskCategory.Transform) + "/" + CES2Action.GetTaskTypeName(ActionTaskType.EnableObject); }

	// Members applicable for Enabling
	public GameObject m_enableObject;					// Object to enable
	public bool m_doEnable;								// True if we want to enable, False if we want to disable
    public bool m_enableUseFade;		                // True if we want to fade in/out when enabling/disabling
	/// <summary>
	/// Object to switch: the mapped m_enableObject for Actor subjects, otherwise the player. Fade
	/// events and ObjectDisabled still refer to m_enableObject.
	/// </summary>
	private GameObject m_theSubject;
	private TimedAlphaMorpher m_timedAlphaMorpher;
    private ActorController[] m_actors;
    private AlphaBlendObject m_alphaBlendObject;
			
	// Function: AddReferences
	// Desc:	This function will add all external references to the referenceList.
	public override void AddReferences(CES2Object theObject, ref List<CESReferenceObject> referenceList)
	{
		// Make sure our external references are valid
		m_enableObject = theObject.ValidateCESMapping("m_enableObject", m_enableObject);

		// Add references to our reference list
		if(m_enableObject)			referenceList.Add(new CESReferenceObject(m_enableObject, CESObjectType.Action));
	}

	// Function:	Init
	// Desc:	Initializes this action task
	public override void Init(CES2Action parent)
	{
		// Run the base method
		base.Init(parent);
		
		if(m_parent.m_subjectType == CESSubjectType.Actor)
		{
			m_theSubject = m_enableObject;
		}
		else
		{
			m_theSubject = PlayerManager.GetPlayer(m_parent.m_subjectType);
		}
		
        if (m_enableObject)
        {
            // Fading needs a TimedAlphaMorpher on the mapped object itself; without one, the fade
            // branch falls back to an immediate SetActive.
            m_timedAlphaMorpher = m_enableObject.GetComponent<TimedAlphaMorpher>();

            // Fade completion is reported through FadeComplete and handled in FinishedFadingOut.
            if (m_timedAlphaMorpher)
            {
                // Subscribe the TimedAlphaMorpher events
                m_timedAlphaMorpher.FadeComplete += FinishedFadingOut;
            }

            // Grab all the attached actors, so that we can take them
            // out of their parent's hierarchies for CES control
            //
            if (m_theSubject)
            {
                // Collected once in Init, so actors parented under the subject later are not
                // included.
                m_actors = m_theSubject.GetComponentsInChildren<ActorController>();

                // Grab the alpha blender object.
                //
                m_alphaBlendObject = m_theSubject.GetComponent<AlphaBlendObject>();
            }
        }
	}

	// Function:	DoWork
	// Desc:	This function carries out the work of this action task.
	public override void DoWork()
	{
        // With no subject, DoWork returns without setting ActionCompleted.
        if (!m_theSubject)
            return;

        DebugTools.BeginProfile("CES2ActionTaskEnableObject.DoWork");

        // Runs before SetActive(false) below, because deactivating the subject also deactivates
        // child actors still under it.
        if (!m_doEnable && m_actors != null)
        {
            foreach (ActorController actor in m_actors)
            {
                // Only unparent actors not fading.  Others will be destroyed
                // as the fade completes.
                //
                if (!m_enableUseFade)
                {
                    actor.UnparentFromObject();
                }
            }
        }
	
        if (m_alphaBlendObject != null)
            m_alphaBlendObject.Update();

        if (m_enableUseFade)
        {
            if (m_timedAlphaMorpher)
            {
	            if(m_doEnable)
	            {
		            // The object is activated before FadeIn so the fade runs on a live object.
		            // Completion then arrives through FinishedFadingOut.
		            if (!m_theSubject.activeSelf)
		            {
			            m_theSubject.SetActive( true );
		            }
		            m_timedAlphaMorpher.FadeIn();
	            }
	            else
	            {
		            m_timedAlphaMorpher.FadeOut();
	            }
            }
            else
            {
                // ObjectDisabled fires only when the subject was active in the hierarchy, so
                // disabling an already inactive object sends no event.
                if (!m_doEnable && m_theSubject.activeInHierarchy)
                {
                    GameEventManager.Instance.FireEvent(GameEvent.ObjectDisabled, m_enableObject, GameEventManager.DefaultGameEventArgs);
                }

                m_theSubject.SetActive(m_doEnable);
                m_parent.ActionCompleted = true;
            }
        }
        else
        {
            if (!m_doEnable && m_theSubject.activeInHierarchy)
            {
                GameEventManager.Instance.FireEvent(GameEvent.ObjectDisabled, m_enableObject, GameEventManager.DefaultGameEventArgs);
            }

            m_theSubject.SetActive(m_doEnable);
            m_parent.ActionCompleted = true;
        }
        
        DebugTools.EndProfile();
    }

    // Function:	FinishedFadingOut
    // Desc:	Invoked when the fadeout for this object has completed
    public void FinishedFadingOut(TimedAlphaMorpher fader, FadeArgs args)
    {
	    // args.m_fadeIn must match the requested direction, so a fade running the other way is
	    // ignored.
	    if (fader == m_timedAlphaMorpher && args.m_fadeIn == m_doEnable)
	    {
		    // Only a finalized fade-out deactivates the object; earlier fade-out events leave it
		    // active.
		    if(!m_doEnable && args.m_fadeIn == false && args.m_finalized == true)
            {
                // disable object just before destroying it to ensure everything is disabled
                if (m_enableObject.activeSelf)
                {
                    GameEventManager.Instance.FireEvent(GameEvent.ObjectDisabled, m_enableObject, GameEventManager.DefaultGameEventArgs);
                    m_enableObject.SetActive(false);
                }
            }
	    }
        
        // Also requires the parent to be active, so fade events that arrive after the action has
        // stopped do not complete it.
        if (m_parent.IsActivated && fader == m_timedAlphaMorpher)
		{
            // Equivalent to args.m_fadeIn == m_doEnable. Unlike the block above, it does not check
            // m_finalized.
            if ((m_doEnable && args.m_fadeIn) || (!m_doEnable && !args.m_fadeIn))
            {
                m_parent.ActionCompleted = true;
            }
		}
	}
}
