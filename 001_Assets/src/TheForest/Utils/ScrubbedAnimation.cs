/*
 * Plays an Animator on this object and an actor's Animator together from a shared scrubber
 * position of 0 to 1. BeginScrubbing stores the actor and starts the scrub timer. Each Update
 * divides the elapsed time by m_animationDuration, forces both animators to that normalized time
 * below m_requiredScrubTo, then sends OnScrubbedAnimationComplete once. EndScrubbing short of the
 * required point, with m_revertOnAbort set, starts Revert: the position runs backwards over the
 * time already played, then Revert is set and the actor is dropped. The scrub timer, and the
 * actor's ScrubbedAnimBehavior position timing, pause while IsBeingScrubbed is false.
 */
using UnityEngine;
using Ash;

public class ScrubbedAnimation : MonoBehaviour 
{
    private const string PARAM_BEGIN = "Begin";
    private const string PARAM_REVERT = "Revert";

    /// <summary>
    /// Below this position IsBeingScrubbed is true whatever m_beingScrubbed holds, so the opening
    /// stretch never pauses.
    /// </summary>
    public float m_requireMotionAt = 0.25f;
    public float m_requiredScrubTo = 0.95f;
    public bool m_revertOnAbort = true;
    public float m_animationDuration = 1f;

    public Transform m_ActorLocator;
    public AnimationClip m_animationClip;
    public string m_actorRevertAnimParam;
    Timer m_scrubTimer, m_revertTimer;

    GameObject m_actor;
    ActorController m_charCtrl;
    CharacterAnimBase m_charAnimCtrl;
    Animator m_anim, m_charAnim;
    float m_scrubberPos = 0;
    bool m_beingScrubbed = false;
    float m_actualRevertTime = 0, m_revertStartPos = 0;
    bool m_completeMsgSent = false;
    ScrubbedAnimBehavior m_scrubBehavior;

    // Use this for initialization
    void Start() 
    {
        m_scrubTimer = new Timer();
        m_revertTimer = new Timer();
        m_anim = GetComponent<Animator>();
    }
    
    // Update is called once per frame
    void Update() 
    {
		if (m_actor != null)
		{
			// Refetched whenever any is null, for example after CleanUp clears the actor's
			// Animator and controller.
			if (m_charCtrl == null || m_charAnim == null || m_charAnimCtrl == null)
			{
		        m_charCtrl = m_actor.GetComponent<ActorController>();
				m_charAnim = m_actor.GetComponent<Animator>();
				m_charAnimCtrl = m_actor.GetComponent<CharacterAnimBase>();
			}
		}

        if(!m_actor)
        {
            return;
        }

        if (m_scrubBehavior != null)
        {
            // Pausing and resuming the scrub timer follows IsBeingScrubbed. The behaviour's
            // position timing follows it only while the actor is not yet in position.
            if (m_scrubTimer.IsTiming() && !IsBeingScrubbed)
            {
                m_scrubTimer.Pause();

                if(!m_scrubBehavior.InPosition)
                {
                    m_scrubBehavior.PausePositionTiming(true);
                }
            }
            else if (m_scrubTimer.IsPaused() && IsBeingScrubbed)
            {
                m_scrubTimer.Resume();

                if (!m_scrubBehavior.InPosition)
                {
                    m_scrubBehavior.PausePositionTiming(false);
                }
            }
        }

        if (m_revertOnAbort && IsReverting)
        {
            // Position falls linearly from m_revertStartPos and reaches 0 when m_actualRevertTime
            // has elapsed.
            m_scrubberPos = m_revertStartPos - (m_revertTimer.GetElapsed() / m_animationDuration);

            if (m_revertTimer.IsRunElapsed(m_actualRevertTime))
            {
                m_revertTimer.StopTiming();

                m_charAnim.applyRootMotion = true;

                m_anim.SetBool(PARAM_REVERT, true);

                CleanUp();
            }
        }
        else if( m_scrubTimer.IsTiming() )
        {
            m_scrubberPos = m_scrubTimer.GetElapsed() / m_animationDuration;
        }
        
        m_scrubberPos = Mathf.Clamp01(m_scrubberPos);

        if (m_scrubberPos < m_requiredScrubTo)
        {
            // Root motion stays on only while the scrub timer runs, so a paused scrub freezes the
            // actor in place.
            m_anim.ForceStateNormalizedTime(m_scrubberPos);

            if (m_charAnim && !IsReverting)
            {
                m_charAnim.applyRootMotion = !m_scrubTimer.IsPaused();

                m_charAnim.ForceStateNormalizedTime(m_scrubberPos);
            }
        }
        else
        {
            if (!m_completeMsgSent)
            {
                // Sent once per BeginScrubbing, since only BeginScrubbing resets
                // m_completeMsgSent.
                gameObject.SendMessage("OnScrubbedAnimationComplete", m_actor);

                m_completeMsgSent = true;
            }

            if (m_charAnim)
            {
                m_charAnim.applyRootMotion = true;
            }
        }

        if (!IsReverting && m_actor != null)
        {
            // Slerps from the current rotation on each frame, so the turn toward the locator
            // converges faster than the position: at 0.5 it covers half the remaining angle on
            // every frame.
            m_actor.transform.rotation = Quaternion.Slerp(m_actor.transform.rotation, m_ActorLocator.transform.rotation, m_scrubberPos);
        }

        // Reaching 1 ends the scrub; EndScrubbing then calls CleanUp because 1 is not below
        // m_requiredScrubTo.
        if (m_scrubTimer.IsTiming() && m_scrubberPos >= 1.0f)
        {
            EndScrubbing();
        }
    }

    public void BeginScrubbing(GameObject actor, bool sendBeginParam = false)
    {
        m_actor = actor;

        if (m_actor)
        {
            m_scrubBehavior = m_actor.GetComponent<ScrubbedAnimBehavior>();
        }

        m_completeMsgSent = false;

        // Clears a Revert left set by an earlier revert or Reset.
        m_anim.SetBool(PARAM_REVERT, false);

        if (sendBeginParam)
        {
            m_anim.SetBool(PARAM_BEGIN, true);
        }

        m_scrubberPos = 0;

        m_scrubTimer.StartTiming();
    }

    public void EndScrubbing()
    {
        m_scrubTimer.StopTiming();

        // Aborting early with revert enabled plays the scrub backwards; finishing past the
        // threshold just releases the actor.
        if (m_revertOnAbort && m_scrubberPos < m_requiredScrubTo)
        {
            if (m_actorRevertAnimParam.Length > 0)
            {
                m_charAnim.SetBool(m_actorRevertAnimParam, true);
            }

            Revert();
        }
        else
        {
            CleanUp();
        }
    }

    void CleanUp()
    {
        m_actor = null;
        m_charAnim = null;
        m_charCtrl = null;
    }

    public void Revert()
    {
        if(!m_actor)
        {
            return;
        }

        m_anim.SetBool(PARAM_BEGIN, false);

        m_revertStartPos = m_scrubberPos;

        // The revert takes as long as the part already played: at position 0.6 with a 2 s duration
        // it lasts 1.2 s, and after 0.4 s the position is 0.6 − 0.2 = 0.4.
        m_actualRevertTime = m_scrubberPos * m_animationDuration;

        m_revertTimer.StartTiming();

        if (m_scrubBehavior != null)
        {
            m_scrubBehavior.InitialPosition = m_actor.transform.position;
            m_scrubBehavior.StartPositionTiming();
        }
    }

    public bool IsReverting
    {
        get { return m_revertTimer.IsTiming(); }
    }

    public bool IsBeingScrubbed
    {
        // True while the external flag is set or the position is still below m_requireMotionAt.
        get { return m_beingScrubbed || m_scrubberPos < m_requireMotionAt; }
        set { m_beingScrubbed = value; }
    }

    public void Reset()
    {
        // Acts only on this object's Animator parameters; the timers and actor are left as they
        // are.
        m_anim.SetBool(PARAM_BEGIN, false);
        m_anim.SetBool(PARAM_REVERT, true);
    }
}
