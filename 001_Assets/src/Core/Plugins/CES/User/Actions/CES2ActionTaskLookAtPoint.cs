/*
 * Blends a humanoid's look-at toward a target transform over m_lookAtDuration, with the weight
 * taken from an animation curve. Init resolves the controller: the assigned one for the Other
 * type, or the Girl player's component. It also resolves the target: the assigned transform, or
 * the looked-at player's gaze bone. DoWork starts the timer only when a controller was found.
 * DoUpdate then passes the target's current position and the curve weight on each call, and
 * completes the action when the duration has elapsed.
 */
using UnityEngine;
using System.Collections.Generic;

public class CES2ActionTaskLookAtPoint : CESActionTask
{
    public HumanoidAnimController   m_otherLookAtSubject = null;
    public CESSubjectType           m_lookAtObjectType;
    public Transform                m_lookAtObject = null;
    public AnimationCurve           m_lookAtCurve = null;
    /// <summary>
    /// Elapsed time is divided by this to give the curve's input. It is also the full length of the
    /// progress bar.
    /// </summary>
    public float                    m_lookAtDuration = 1.0f;

    private HumanoidAnimController  m_humanCtrl = null;
    private Transform               m_theLookAtObject = null;
    private Timer                   m_lookAtTimer = null;

    public override ActionTaskType GetTaskType() { return ActionTaskType.LookAtPoint; }
    public override string GetTaskIconPath() { return "Assets/Gizmos/CES/ces_action_lookat.png"; }
    public static string GetCategorizedType()
    {
        return (CES2Object.GetTaskCategoryName(CESTaskCategory.Animation) + "/" + CES2Action.GetTaskTypeName(ActionTaskType.LookAtPoint));
    }

    public override void AddReferences(CES2Object theObject, ref List<CESReferenceObject> referenceList)
    {
        m_lookAtObject = theObject.ValidateCESMapping<Transform>("m_lookAtObject", m_lookAtObject);
        if (m_lookAtObject)
        {
            referenceList.Add(new CESReferenceObject(m_lookAtObject.gameObject, CESObjectType.Action));
        }
    }

    public override void Init(CES2Action parent)
    {
        base.Init(parent);

        m_lookAtTimer = new Timer();

        // Only the Other and Girl subject types set a controller; any other type leaves it null,
        // so DoWork starts no timer.
        if (m_parent.m_subjectType == CESSubjectType.Other)
        {
            m_humanCtrl = m_otherLookAtSubject;
        }
        else if (m_parent.m_subjectType == CESSubjectType.Girl)
        {
            GameObject girl = PlayerManager.GetPlayer(ActorType.Girl);
            if (girl)
            {
                m_humanCtrl = girl.GetComponent<HumanoidAnimController>();
            }
        }

        if (m_lookAtObjectType == CESSubjectType.Other)
        {
            m_theLookAtObject = m_lookAtObject;
        }
        else
        {
            // For a player target, the look-at point is that character's gaze bone, not its root
            // transform.
            GameObject gameObj = PlayerManager.GetPlayer(m_lookAtObjectType);
            if (gameObj)
            {
                CharacterAnimBase charBase = gameObj.GetComponent<CharacterAnimBase>();
                if (charBase)
                {
                    m_theLookAtObject = charBase.m_gazeUponBone;
                }
            }
        }
    }

    public override void DoWork()
    {
        DebugTools.BeginProfile("CES2ActionTaskLookAtPoint.DoWork");

        if (m_humanCtrl != null)
        {
            m_lookAtTimer.StartTiming();
        }

        DebugTools.EndProfile();
    }

    public override void DoUpdate()
    {
        DebugTools.BeginProfile("CES2ActionTaskLookAtPoint.DoUpdate");

        base.DoUpdate();

        if (m_lookAtTimer.IsTiming() && m_theLookAtObject != null)
        {
            // The target's position is read again on each update, so a moving target is followed.
            // For example, with a duration of 2 and 1 elapsed, the curve is evaluated at 0.5 and
            // the result is clamped to [0,1] as the weight.
            float weightCarry = Mathf.Clamp(m_lookAtCurve.Evaluate(m_lookAtTimer.GetElapsed() / m_lookAtDuration), 0.0f, 1.0f);
            
            m_humanCtrl.LookAtPositionManually(m_theLookAtObject.position, weightCarry);

            // Once the duration has passed, the timer stops and the action completes, so DoUpdate
            // does no further look-at work.
            if (m_lookAtTimer.IsRunElapsed(m_lookAtDuration))
            {
                m_lookAtTimer.StopTiming();
                m_parent.ActionCompleted = true;
            }
        }
        DebugTools.EndProfile();
    }

    public override void OnInterrupt()
    {
        m_lookAtTimer.StopTiming();

        m_parent.ActionCompleted = true;
    }

    public override bool UsesProgressBar()
    {
        // The progress bar shows only while the action is active, not yet completed, and the
        // duration is positive.
        return (m_parent.IsActivated && !m_parent.ActionCompleted  && m_lookAtDuration > 0.0f);
    }
    public override float ProgressBarPct
    {
        get
        {
            if (m_lookAtTimer != null)
                return m_lookAtTimer.GetElapsedPercentage(m_lookAtDuration);
            return 0.0f;
        }
    }
}
