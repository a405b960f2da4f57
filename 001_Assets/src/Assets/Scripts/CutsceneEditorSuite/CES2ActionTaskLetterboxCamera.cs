/*
 * Shows or hides the active camera's letterbox. Init finds the Letterbox under the active camera
 * object. DoWork only sets m_waitForCamera, and the next DoUpdate applies m_showLetterbox and
 * completes the action, so the change lands one update after the action starts. A missing
 * letterbox logs an error and completes the action.
 */
using UnityEngine;

public class CES2ActionTaskLetterboxCamera : CESActionTask
{
    public bool m_showLetterbox = false;

    /// <summary>
    /// Set by DoWork and cleared once the letterbox is applied, so Show runs once per activation.
    /// </summary>
    bool m_waitForCamera = false;
    Letterbox m_letterbox;


    public override ActionTaskType GetTaskType() { return ActionTaskType.LetterboxCamera; }
    public override string GetTaskIconPath() { return "Assets/Gizmos/CES/ces_action_letterbox.png"; }
    public static string GetCategorizedType() { return CES2Object.GetTaskCategoryName(CESTaskCategory.Camera) + "/" + CES2Action.GetTaskTypeName(ActionTaskType.LetterboxCamera); }

    public override void Init(CES2Action parent)
    {
        base.Init(parent);

        CameraManager worldCam = Game.Acquire<CameraManager>();

        if (worldCam != null)
        {
            GameObject camera = worldCam.ActiveCameraObject;

            // Without an active camera, the action is completed during Init itself.
            if (camera == null)
            {
                Logging.LogError("ActiveCamera is null.  Cannot Letterbox!");
                m_parent.ActionCompleted = true;
                return;
            }

            m_letterbox = camera.GetComponentInChildren<Letterbox>();

            if (m_letterbox == null)
            {
                Logging.LogError("Letterbox obj is null");
                return;
            }
        }
    }

    public override void DoUpdate()
    {
        DebugTools.BeginProfile("CES2ActionTaskLetterboxCamera.DoUpdate");

        base.DoUpdate();

        if (m_waitForCamera)
        {
            if (m_letterbox == null)
            {
                Logging.LogError("Letterbox was null");
                m_parent.ActionCompleted = true;
                return;
            }

            m_letterbox.Show(m_showLetterbox);
            m_parent.ActionCompleted = true;

            m_waitForCamera = false;
        }

        DebugTools.EndProfile();
    }

    public override void DoWork()
    {
        DebugTools.BeginProfile("CES2ActionTaskLetterboxCamera.DoWork");

        m_waitForCamera = true;

        if (m_letterbox == null)
        {
            Logging.LogError("Letterbox was null");
            m_parent.ActionCompleted = true;
        }

        DebugTools.EndProfile();
    }
}
