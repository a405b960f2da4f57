/*
 * Moves a PathController subject along a PathGuide spline as a cutscene action. Init picks the
 * subject (the mapped controller for Other, otherwise the matching player's PathController) and
 * records the authored speed. DoWork checks its inputs, attaches the guide and starts movement.
 * DoUpdate then either advances the subject each frame or, while a scrub channel drives it, sets
 * its position directly. Direction is held in m_reverse, which Init seeds from
 * m_startSplineReversed and PingPong flips.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class CES2ActionTaskFollowSpline : CESActionTask
{
    /// <summary>
    /// Used as the subject only when the parent's subject type is Other; a player subject ignores
    /// it.
    /// </summary>
    public PathController m_otherSplineObject = null;
    public PathGuide m_splinePathGuide = null;
    public ActionLoopType m_splineLoopType;
    public float m_splineSpeed = 1.0f;
    /// <summary>
    /// Multiplier sampled at the subject's path percentage (0 to 1), so the default flat curve
    /// keeps m_splineSpeed unchanged along the whole path.
    /// </summary>
    public AnimationCurve m_splineSpeedCurve = new AnimationCurve(new Keyframe(0f, 1f), new Keyframe(1f, 1f));
    public bool m_startSplineReversed = false;
    /// <summary>
    /// When true, DoWork keeps the subject's current path percentage instead of resetting it.
    /// </summary>
    public bool m_startSplineAtCurrent = false;

    private PathController m_theSubject;
    private bool m_moving = false;
    private bool m_reverse = false;
    /// <summary>
    /// Speed at Init, passed by UpdateSpeed to the parent as the baseline, so subscribed values
    /// apply relative to the authored speed.
    /// </summary>
    private float m_originalSpeed;


    public override ActionTaskType GetTaskType() { return ActionTaskType.FollowSpline; }

    public override string GetTaskIconPath() { return "Assets/Gizmos/CES/ces_action_spline.png"; }
    public static string GetCategorizedType() { return CES2Object.GetTaskCategoryName(CESTaskCategory.Transform) + "/" + CES2Action.GetTaskTypeName(ActionTaskType.FollowSpline); }

    public override void AddReferences(CES2Object theObject, ref List<CESReferenceObject> referenceList)
    {
        // The validated mapping is written back to the field before use, so Init later sees the
        // result.
        m_otherSplineObject = theObject.ValidateCESMapping<PathController>("m_otherSplineObject", m_otherSplineObject);
        if(m_otherSplineObject)
        {
            referenceList.Add(new CESReferenceObject(m_otherSplineObject.gameObject, CESObjectType.Action));
        }

        m_splinePathGuide = theObject.ValidateCESMapping<PathGuide>("m_splinePathGuide", m_splinePathGuide);
        if (m_splinePathGuide)
        {
            referenceList.Add(new CESReferenceObject(m_splinePathGuide.gameObject, CESObjectType.Action));
        }
    }

    public override void MapSubscriptions()
    {
        // Each entry pairs a channel name with the handler the parent calls when it processes
        // subscriptions.
        m_parent.SubscriptionPackageList.Add(new SubscriptionPackage2("Speed", new CES2Action.SubscriptionDelegate(UpdateSpeed)));
        m_parent.SubscriptionPackageList.Add(new SubscriptionPackage2(SCRUB_PERCENTAGE_NAME, new CES2Action.SubscriptionDelegate(UpdateScrubPercentage)));
    }

    public void UpdateSpeed(float theValue, PublisherUpdateMethod method)
    {
        m_parent.UpdateSubscriptionValue(ref m_splineSpeed, m_originalSpeed, theValue, method);
    }

    public void UpdateScrubPercentage(float theValue, PublisherUpdateMethod method)
    {
        m_parent.UpdateScrubPercentage(ref m_scrubPercentage, theValue, method);
    }

    public override void Init(CES2Action parent)
    {
        base.Init(parent);

        if (m_parent.m_subjectType == CESSubjectType.Other)
        {
            m_theSubject = m_otherSplineObject;
        }
        else
        {
            GameObject play = PlayerManager.GetPlayer(m_parent.m_subjectType);
            if (play)
            {
                m_theSubject = play.GetComponent<PathController>();
            }
        }

        if (m_theSubject != null)
        {
            m_reverse = m_startSplineReversed;
            m_theSubject.ResetPathPercentage(m_reverse);
        }

        // Captured before any subscription update has run, so it holds the authored speed.
        m_originalSpeed = m_splineSpeed;
    }

    public override void DoWork()
    {
        // A missing subject or guide finishes the action at once rather than leaving it running.
        if (m_theSubject == null || m_splinePathGuide == null)
        {
            m_parent.ActionCompleted = true;
            return;
        }

        DebugTools.BeginProfile("CES2ActionTaskFollowSpline.DoWork");

        m_parent.UpdateSubscriptions();

        // Player subjects are forced into Follow mode with all curve axes honored. An Other
        // subject keeps its own settings, and end-of-path handling in DoUpdate only runs in Follow
        // mode.
        if(m_parent.m_subjectType != CESSubjectType.Other)
        {
            m_theSubject.MovementMode = PathController.MoveMode.Follow;

            m_theSubject.ignoreCurveX = false;
            m_theSubject.ignoreCurveY = false;
            m_theSubject.ignoreCurveZ = false;
        }

        m_theSubject.pathGuide = m_splinePathGuide;
        // Init already reset the subject once; this reset reapplies the start direction after the
        // new guide is assigned.
        if (!m_startSplineAtCurrent)
        {
            m_theSubject.ResetPathPercentage(m_reverse);
        }

        m_moving = true;

        DebugTools.EndProfile();
    }

    public override void DoUpdate()
    {
        DebugTools.BeginProfile("CES2ActionTaskFollowSpline.DoUpdate");

        base.DoUpdate();

        if (m_moving)
        {
            m_parent.UpdateSubscriptions();

            if (m_scrubSubscribed)
            {
                m_theSubject.PathPercentage = Mathf.Clamp01(m_scrubPercentage);
            }
            else
            {
                // Example: m_splineSpeed 2 and a curve value of 0.5 at the current percentage,
                // with deltaTime 0.02, give a step of 0.02 forward, or -0.02 when reversed.
                float speed = m_splineSpeedCurve.Evaluate(m_theSubject.PathPercentage) * m_splineSpeed;
                m_theSubject.MoveOnSpline(speed * Time.deltaTime * (m_reverse ? -1 : 1));

                // The end is the far end for the current direction: 1 going forward, 0 going
                // backward.
                bool endOfPath = (!m_reverse && m_theSubject.PathPercentage >= 1f) || (m_reverse && m_theSubject.PathPercentage <= 0f);

                if (m_theSubject.MovementMode == PathController.MoveMode.Follow && endOfPath)
                {
                    switch (m_splineLoopType)
                    {
                        // Once completes the action. Loop resets to the start for the same
                        // direction. PingPong only flips direction, so the next frame moves back
                        // from where the subject stopped.
                        case ActionLoopType.Once: { m_moving = false; m_parent.ActionCompleted = true; break; }
                        case ActionLoopType.Loop: { m_theSubject.ResetPathPercentage(m_reverse); break; }
                        case ActionLoopType.PingPong: { m_reverse = !m_reverse; break; }
                        default: break;
                    }
                }
            }
        }

        DebugTools.EndProfile();
    }

    public override void OnInterrupt()
    {
        m_moving = false;
        m_parent.ActionCompleted = true;
    }
}
