/*
 * Blends the active camera to a target camera's pose, field of view and depth-of-field settings,
 * and completes when the transition controller reports that it has finished. Init caches the
 * target's DepthOfField34 and the active camera's transition controller and AspectRatio. DoWork
 * builds a CameraInfo from these and starts the transition. TransitionFinished then unsubscribes
 * and completes the action.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class CES2ActionTaskLerpCamera : CESActionTask
{
    public Camera m_lerpToCamera = null;
    public AnimationCurve m_cameraLerpCurve = null;
    public bool m_disableDOF = false;

    GameObject m_focalObject;
    /// <summary>
    /// Optional; without it, the depth-of-field fields of the CameraInfo are not filled.
    /// </summary>
    DepthOfField34 m_dof;
    CameraTransitionController m_camTransition;
    AspectRatio m_aspectRatio;


    public override ActionTaskType GetTaskType() { return ActionTaskType.LerpToCamera; }
    public override string GetTaskIconPath() { return "Assets/Gizmos/CES/ces_action_camera_lerp.png"; }

    public override void Init(CES2Action parent)
    {
        base.Init(parent);

        if (m_lerpToCamera != null)
            m_dof = m_lerpToCamera.GetComponent<DepthOfField34>();

        // Components are taken from whichever camera is active at Init, not at DoWork.
        Camera primaryCamera = CameraManager.Instance.ActiveCamera;

        m_camTransition = primaryCamera.GetComponent<CameraTransitionController>();
        m_aspectRatio = primaryCamera.GetComponentInChildren<AspectRatio>();
    }

    public static string GetCategorizedType() { return CES2Object.GetTaskCategoryName(CESTaskCategory.Camera) + "/" + CES2Action.GetTaskTypeName(ActionTaskType.LerpToCamera); }

    public override void AddReferences(CES2Object theObject, ref List<CESReferenceObject> referenceList)
    {
        m_lerpToCamera = theObject.ValidateCESMapping<Camera>("m_lerpToCamera", m_lerpToCamera);
        if (m_lerpToCamera)
        {
            referenceList.Add(new CESReferenceObject(m_lerpToCamera.gameObject, CESObjectType.Action));
        }
    }

    public override void DoWork()
    {
        DebugTools.BeginProfile("CES2ActionTaskLerpCamera.DoWork");

        if (m_lerpToCamera == null)
        {
            Logging.LogError("LerpToCamera Error: Camera is NULL in Action "+m_parent.m_name + " ( CES "+m_parent.System.name+")");
            m_parent.ActionCompleted = true;
            DebugTools.EndProfile();
            return;
        }

        if (m_camTransition == null)
        {
            Logging.LogError("CameraTransitionManager was null");
            m_parent.ActionCompleted = true;
            DebugTools.EndProfile();
            return;
        }

        MIVIRO.CameraInfo ci = new MIVIRO.CameraInfo();
        // The target's field of view goes through the active camera's AspectRatio conversion
        // rather than being copied raw.
        ci.m_fov = m_aspectRatio.ConvertFov(m_lerpToCamera.fieldOfView);
        ci.m_transform = m_lerpToCamera.transform;
        ci.m_state = CameraState.LockedToPosition;

        if(m_dof != null)
        {
            ci.m_aperture = DepthOfField34.SmoothnessToAperture(m_dof.smoothness);
            ci.m_focalSize = m_dof.focalSize;
            ci.m_focalLength = m_dof.focalZDistance;
            ci.m_focusTarget = m_dof.objectFocus;
        }

        // Subscribed just before the transition starts. TransitionFinished removes the handler, so
        // a single finish completes this action once.
        m_camTransition.TransitionFinishedOccurred += TransitionFinished;

        m_camTransition.TransitionTo(ci, m_cameraLerpCurve);

        DebugTools.EndProfile();
    }

    public void TransitionFinished()
    {
        m_camTransition.TransitionFinishedOccurred -= TransitionFinished;

        m_parent.ActionCompleted = true;
    }
}
