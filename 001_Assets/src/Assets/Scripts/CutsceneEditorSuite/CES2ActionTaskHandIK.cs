/*
 * Blends the girl character's hands toward target transforms with manual IK over a fixed duration.
 * Init creates the timer and finds the Girl player's GirlAnimController, and DoWork starts the
 * timer. While the timer runs, each DoUpdate turns on manual IK, maps elapsed time through
 * m_handIKCurve to a weight, and writes each assigned hand's target position and weight. When the
 * duration elapses, or on interrupt, the timer stops, fidgeting is allowed again and the action
 * completes.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class CES2ActionTaskHandIK : CESActionTask
{
    /// <summary>
    /// Either hand target may be left empty; only the assigned ones are driven.
    /// </summary>
    public Transform m_leftHandIKObject = null;
    public Transform m_rightHandIKObject = null;
    public float m_handIKDuration = 1.0f;
    public AnimationCurve m_handIKCurve = null;

    private GirlAnimController m_girlCtrl;
    private Timer m_ikTimer;


    public override ActionTaskType GetTaskType() { return ActionTaskType.HandIK; }
    public override string GetTaskIconPath() { return "Assets/Gizmos/CES/ces_action_hand.png"; }
    public static string GetCategorizedType() { return CES2Object.GetTaskCategoryName(CESTaskCategory.Animation) + "/" + CES2Action.GetTaskTypeName(ActionTaskType.HandIK); }

    public override void AddReferences(CES2Object theObject, ref List<CESReferenceObject> referenceList)
    {
        m_leftHandIKObject = theObject.ValidateCESMapping<Transform>("m_leftHandIKObject", m_leftHandIKObject);
        if (m_leftHandIKObject)
        {
            referenceList.Add(new CESReferenceObject(m_leftHandIKObject.gameObject, CESObjectType.Action));
        }

        m_rightHandIKObject = theObject.ValidateCESMapping<Transform>("m_rightHandIKObject", m_rightHandIKObject);
        if (m_rightHandIKObject)
        {
            referenceList.Add(new CESReferenceObject(m_rightHandIKObject.gameObject, CESObjectType.Action));
        }
    }

    public override void Init(CES2Action parent)
    {
        base.Init(parent);

        m_ikTimer = new Timer();

        GameObject play = PlayerManager.GetPlayer(ActorType.Girl);
        if (play)
        {
            m_girlCtrl = play.GetComponent<GirlAnimController>();
        }
    }

    public override void DoWork()
    {
        DebugTools.BeginProfile("CES2ActionTaskHandIK.DoWork");

        m_ikTimer.StartTiming();

        DebugTools.EndProfile();
    }

    public override void DoUpdate()
    {
        DebugTools.BeginProfile("CES2ActionTaskHandIK.DoUpdate");

        base.DoUpdate();

        if (m_ikTimer.IsTiming())
        {
            m_girlCtrl.DoManualHandIK = true;

            // Normalized time is elapsed time over duration, and the curve's output is clamped to
            // 0..1. Example: 0.5 s into a 2 s duration evaluates the curve at 0.25.
            float percent = Mathf.Clamp(m_handIKCurve.Evaluate(m_ikTimer.GetElapsed() / m_handIKDuration), 0f, 1f);

            if (m_leftHandIKObject)
            {
                // The position is read again every frame, so a moving target is tracked during the
                // blend.
                m_girlCtrl.ManualHandIKPositionLeft = m_leftHandIKObject.position;
                m_girlCtrl.ManualHandIKWeightLeft = percent;
            }

            if (m_rightHandIKObject)
            {
                m_girlCtrl.ManualHandIKPositionRight = m_rightHandIKObject.position;
                m_girlCtrl.ManualHandIKWeightRight = percent;
            }

            // The weights are written before this check, so the final frame still applies a
            // weight.
            if (m_ikTimer.IsRunElapsed(m_handIKDuration))
            {
                m_ikTimer.StopTiming();
                m_girlCtrl.ProhibitFidget = false;
                m_parent.ActionCompleted = true;
            }
        }

        DebugTools.EndProfile();
    }

    public override void OnInterrupt()
    {
        m_ikTimer.StopTiming();
        m_girlCtrl.ProhibitFidget = false;
        m_parent.ActionCompleted = true;
    }

    /// <summary>
    /// A progress bar is offered only while the action is active, unfinished and has a positive
    /// duration.
    /// </summary>
    public override bool UsesProgressBar()
    {
        return (m_parent.IsActivated && !m_parent.ActionCompleted && m_handIKDuration > 0f);
    }

    public override float ProgressBarPct
    {
        get
        {
            // The timer is null until Init runs, so the bar reads 0 before then.
            if (m_ikTimer != null)
                return m_ikTimer.GetElapsedPercentage(m_handIKDuration);

            return 0f;
        }
    }
}
