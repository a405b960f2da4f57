/*
 * Asks the active camera's CameraTransitionController to move into a target-locked state aimed at
 * a subject, and completes when that controller raises its transition-finished event. Init
 * resolves the subject and the controller. DoWork retries the subject lookup if it came up empty,
 * fills a CameraInfo from the offsets and lerp speed, subscribes to the finish event and starts
 * the transition. OnTransitionFinished removes its own handler and marks the parent completed.
 */
using UnityEngine;
using System.Collections.Generic;

public class CES2ActionTaskLockCamera : CESActionTask
{
    public GameObject           m_cameraTargetLockSubject = null;
    public bool                 m_lookAtOnly = false;
    /// <summary>
    /// This is copied into the CameraInfo's lerp speed.
    /// </summary>
    public float                m_cameraLockLerpSpeed = 3.0f;
    /// <summary>
    /// This is passed to TransitionTo along with the camera setup.
    /// </summary>
    public AnimationCurve       m_cameraLockLerpCurve;
    public Vector3              m_cameraLockPositionOffset = Vector3.zero;
    public Vector3              m_cameraLockLookatOffset = Vector3.zero;

    GameObject m_theSubject = null;
    CameraTransitionController m_transition;

    public override ActionTaskType GetTaskType() { return ActionTaskType.LockTargetCamera; }
    public override string     GetTaskIconPath() { return "Assets/Gizmos/CES/ces_action_camera_lock.png"; }
    public static string GetCategorizedType()
    {
        return (CES2Object.GetTaskCategoryName(CESTaskCategory.Camera) + "/" + CES2Action.GetTaskTypeName(ActionTaskType.LockTargetCamera));
    }

    public override void AddReferences(CES2Object theObject, ref List<CESReferenceObject> referenceList)
    {
        m_cameraTargetLockSubject = theObject.ValidateCESMapping("m_cameraTargetLockSubject", m_cameraTargetLockSubject);
        if (m_cameraTargetLockSubject)
        {
            referenceList.Add(new CESReferenceObject(m_cameraTargetLockSubject, CESObjectType.Action));
        }
    }
    public override void Init(CES2Action parent)
    {
        base.Init(parent);

        // With the Other subject type, the assigned scene object is used; any other type looks up
        // the matching player.
        if (m_parent.m_subjectType == CESSubjectType.Other)
        {
            m_theSubject = m_cameraTargetLockSubject;
        }
        else
        {
            m_theSubject = PlayerManager.GetPlayer(m_parent.m_subjectType);
        }

        // The controller is taken from whichever camera is active at Init time, and DoWork uses
        // that same controller later.
        Camera cam = CameraManager.Instance.ActiveCamera;
        m_transition = cam.GetComponent<CameraTransitionController>();
    }

    public override void DoWork()
    {
        DebugTools.BeginProfile("CES2ActionTaskLockCamera.DoWork");

        // Without a controller, the action logs an error and completes at once instead of waiting
        // for an event that cannot arrive.
        if (m_transition == null)
        {
            Logging.LogError("CameraTransitionManager was null");
            m_parent.ActionCompleted = true;
            return;
        }

        // Second attempt at resolving the subject, following the same Other-versus-player rule as
        // Init.
        if (m_theSubject == null)
        {
            m_cameraTargetLockSubject = m_parent.ValidateCESMapping("m_cameraTargetLockSubject", m_cameraTargetLockSubject);
            if (m_parent.m_subjectType == CESSubjectType.Other)
            {
                m_theSubject = m_cameraTargetLockSubject;
            }
            else
            {
                m_theSubject = PlayerManager.GetPlayer(m_parent.m_subjectType);
            }
        }

        // If the subject is still missing, the action logs an error naming itself and its system,
        // then completes.
        if (m_theSubject == null)
        {
            Logging.LogError("Could not get subject in " + m_parent.m_name + " (CES " + m_parent.System.name + ")");
            m_parent.ActionCompleted = true;
            DebugTools.EndProfile();
            return;
        }

        MIVIRO.CameraInfo c = new MIVIRO.CameraInfo();
        c.m_lookat = m_theSubject.transform;
        c.m_offsetPosition = m_cameraLockPositionOffset;
        c.m_offsetLookat = m_cameraLockLookatOffset;
        c.m_lerpSpeed = m_cameraLockLerpSpeed;
        c.m_state = CameraState.LockedToTarget;
        // The handler is attached before TransitionTo so that a finish event raised during the
        // call is still caught.
        m_transition.TransitionFinishedOccurred += this.OnTransitionFinished;
        m_transition.TransitionTo(c, m_cameraLockLerpCurve);

        DebugTools.EndProfile();
    }

    public void OnTransitionFinished()
    {
        // Detaching first means later transitions on the same controller do not complete this
        // action again, and handlers do not pile up across repeated runs.
        m_transition.TransitionFinishedOccurred -= this.OnTransitionFinished;
        m_parent.ActionCompleted = true;
    }
}
