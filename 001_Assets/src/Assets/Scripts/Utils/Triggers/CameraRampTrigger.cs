/*
 * Drives camera offsets and depth-of-field settings from animation curves indexed by an actor's
 * progress through a ramp trigger. SetRamp samples every curve at a 0–1 value into target fields,
 * and Update eases the active camera's DynamicCamera offsets and DepthOfField34 settings toward
 * those targets until all of them match. A static reference to the ramp most recently entered or
 * exited decides whose Update may move the camera, so only one ramp steers it at a time. Entry
 * picks a single tracked object, and that object's exit snaps the targets to the end of the ramp
 * it left by.
 */
using UnityEngine;
using ExtensionMethods;
using static MathUtils;

// CameraRampTrigger ----------------------------------

public class CameraRampTrigger : RampTrigger
{

    /// <summary>
    ///  Camera Interpolation ------------------------------
    /// NOTE: MAKE SURE TO SET MIN OF CURVE TO 0.25 in order to prevent some interpolation issues with regular camera
    /// </summary>
    public AnimationCurve m_focalSizeCurve;
    public AnimationCurve m_apertureCurve;
    public AnimationCurve m_maxBlurSizeCurve;
    public AnimationCurve m_cameraOffsetPositionX;
    public AnimationCurve m_cameraOffsetPositionY;
    public AnimationCurve m_cameraOffsetPositionZ;
    public AnimationCurve m_cameraOffsetRotationX;
    public AnimationCurve m_cameraOffsetRotationY;
    public AnimationCurve m_cameraOffsetRotationZ;
    public AnimationCurve m_cameraOffsetLookatX;
    public AnimationCurve m_cameraOffsetLookatY;
    public AnimationCurve m_cameraOffsetLookatZ;
    public AnimationCurve m_forwardVelocityOffsetMultiplierCurve;

    // Private Data
    private GameObject m_activeTriggeringObject;
    /// <summary>
    /// Targets that SetRamp samples from the curves and Update eases the camera toward; a
    /// depth-of-field target of -1 means no target.
    /// </summary>
    private float m_aperture;
    private float m_focalSize;
    private float m_maxBlurSize;
    private Vector3 m_cameraOffsetPosition;
    private Vector3 m_cameraOffsetRotation;
    private Vector3 m_cameraOffsetLookat;
    private bool m_finalPositionReached;
    /// <summary>
    /// Shared by all ramps: it holds the ramp most recently entered or exited, and that is the only
    /// ramp whose Update moves the camera.
    /// </summary>
    static CameraRampTrigger m_prevCameraRamp;
    /// <summary>
    /// Scratch positions carried between iterations of DrawGizmoCurve, so each key can be joined to
    /// the one before it.
    /// </summary>
    private Vector3 m_prevKeyPos;
    private Vector3 m_keyPos;
    
    //For debugging
    public CameraTriggerOffset m_offsetDebugGizmo;
    public bool m_activePlayerOnly = true;  // if false, then ANY actor entering the volume will cause the camera to ramp
    public float m_smoothingSpeed = 1.0f;
    public bool m_obeyPlayerExtents = true;

    public enum CameraTriggerOffset
    {
        None,
        Position,
        Rotation,
        Lookat,
        FocalSize,
        Aperture
    }

    /// <summary>
    /// Creates a new GameObject named after this type, with the component attached.
    /// </summary>
    public static GameObject InstantiateTrigger()
    {
        GameObject obj = new GameObject((typeof(CameraRampTrigger)).Name);
        obj.AddComponent<CameraRampTrigger>();
        return obj;
    }


    // Public Methods -------------------------------------
    public override void SetRamp(float lerp)
    {
        // Returns without change when the base holds a current triggering object that isn't the
        // tracked one.
        if (m_currentTriggeringObj != null && m_activeTriggeringObject != m_currentTriggeringObj.gameObject)
        {
            return; // Only interpolate objects who are tracked (first person to enter) or the main active player
        }

        // Clamped so that curves are only sampled on their 0–1 span.
        lerp = Mathf.Clamp01(lerp);

        // Set Camera and Effects Parameters from AnimationCurves -----------------------------
        if (m_focalSizeCurve != null && m_focalSizeCurve.length > 1)
        {
            m_focalSize = m_focalSizeCurve.Evaluate(lerp);
        }
        else
        {
            // With fewer than two keys, a depth-of-field curve counts as absent and Update leaves
            // that camera setting alone. The offset curves below accept a single key.
            m_focalSize = -1.0f;
        }

        if (m_apertureCurve != null && m_apertureCurve.length > 1)
        {
            m_aperture = m_apertureCurve.Evaluate(lerp);
        }
        else
        {
            m_aperture = -1.0f;
        }

        if( m_maxBlurSizeCurve != null && m_maxBlurSizeCurve.length > 1 )
        {
            m_maxBlurSize = m_maxBlurSizeCurve.Evaluate(lerp);
        }
        else
        {
            m_maxBlurSize = -1.0f;
        }

        // A curve with one key gives that key's value at every lerp.
        m_cameraOffsetPosition = GetOffsetPosition(lerp);
        m_cameraOffsetLookat = GetOffsetLookat(lerp);
        m_cameraOffsetRotation = GetOffsetRotation(lerp);

        // New targets restart the easing in Update.
        m_finalPositionReached = false;
    }

    protected override void OnTriggerEnter(Collider other)
    {
        base.OnTriggerEnter(other);
        if (m_skippedActor)
        {
            return;
        }

        // Only the first qualifying object is tracked. Later entries are ignored until that object
        // exits and the field is cleared.
        if (m_activeTriggeringObject == null)
        {
            if (m_activePlayerOnly)
            {
                // When tracking is restricted to the active player, any other object that enters
                // leaves nothing tracked.
                if (GameObjectSingleton<GamestateManager>.Instance.GetActivePlayer() == other.gameObject)
                {
                    m_activeTriggeringObject = other.gameObject;
                }
                else
                {
                    return;
                }
            }
            else
            {
                m_activeTriggeringObject = other.gameObject;
            }

            // The comparison runs only when control passes from a different ramp, before this ramp
            // claims the shared reference below.
            if (this != m_prevCameraRamp)
            {
                // Make sure old ramp and new ramp match up nicely (assume new ramp is this)
                TestTriggerMatchup(other);
            }

            // Claiming the shared reference lets this ramp's Update drive the camera.
            m_prevCameraRamp = this;
        }
    }

    protected override void OnTriggerExit(Collider other)
    {
        base.OnTriggerExit(other);

        if (m_skippedActor)
        {
            return;
        }

        //Reset our triggered object only once the reference object whom triggered us has exited
        if (m_activeTriggeringObject == other.gameObject)
        {
            // Reached only for the tracked object; other objects leaving don't touch the targets.
            Collider collider = GetComponent<Collider>();
            switch(m_axis)
            {
                case Axis.X:
                    // Picks the end the object left by. Leaving past the lower edge gives 0 and
                    // the other side gives 1, swapped when m_reverseDirection is set. For example,
                    // on X, other.bounds.min.x of 2 against a collider minimum of 3, with no
                    // reverse, gives SetRamp(0).
                    if ((other.bounds.min.x < collider.bounds.min.x) != m_reverseDirection)
                    {
                        SetRamp(0);
                    }
                    else
                    {
                        SetRamp(1);
                    }
                    break;
                case Axis.Y:
                    if ((other.bounds.min.y < collider.bounds.min.y) != m_reverseDirection)
                    {
                        SetRamp(0);
                    }
                    else
                    {
                        SetRamp(1);
                    }
                    break;
                case Axis.Z:
                    // A Z-axis ramp leaves the targets as they were.
                    Logging.LogError("Z based CameraRamp not supported");
                    break;
            }

            m_prevCameraRamp = this;
            // Cleared only after SetRamp, because SetRamp's guard compares against this field and
            // would block the call whenever the base still holds a current triggering object.
            m_activeTriggeringObject = null;
        }
    }

    private void TestTriggerMatchup(Collider other)
    {
        if (m_prevCameraRamp == null)
        {
            return;
        }

        // Default to object entering the new ramp
        float prevLerp = 0.0f;
        float thisLerp = 0.0f;

        // Determine if object entered at 0.0 or 1.0
        Collider collider = GetComponent<Collider>();
        // Decides which ends to compare. If the entering object's lower x edge is below this
        // trigger's, the previous ramp is read at 1 and this one at 0; otherwise the previous ramp
        // is read at 0 and this one at 1.
        if (other.bounds.min.x < collider.bounds.min.x)
        {
            // Entering from behind/left
            prevLerp = 1.0f;
        }
        else
        {
            // Entering from forward/right
            thisLerp = 1.0f;
        }

        // Test position continuity
        Vector3 newPosition = GetOffsetPosition(thisLerp);
        Vector3 prevPosition = m_prevCameraRamp.GetOffsetPosition(prevLerp);

        if (newPosition != Vector3.zero && prevPosition != Vector3.zero && newPosition != prevPosition)
        {
        }

        // Test lookat continuity
        Vector3 newLookat = GetOffsetLookat(thisLerp);
        Vector3 prevLookat = m_prevCameraRamp.GetOffsetLookat(prevLerp);

        if (newLookat != Vector3.zero && prevLookat != Vector3.zero && newLookat != prevLookat)
        {
        }

        // Test rotation continuity
        Vector3 newRotation = GetOffsetRotation(thisLerp);
        Vector3 prevRotation = m_prevCameraRamp.GetOffsetRotation(prevLerp);

        if (newRotation != Vector3.zero && prevRotation != Vector3.zero && newRotation != prevRotation)
        {
        }
    }

    /// <summary>
    /// Returns zero when none of the three curves has a key. Otherwise, an axis whose curve is null
    /// or empty contributes 0. GetOffsetLookat and GetOffsetRotation below follow the same rule.
    /// </summary>
    private Vector3 GetOffsetPosition(float lerp)
    {
        if (m_cameraOffsetPositionX != null && m_cameraOffsetPositionX.length > 0 ||
            m_cameraOffsetPositionY != null && m_cameraOffsetPositionY.length > 0 ||
            m_cameraOffsetPositionZ != null && m_cameraOffsetPositionZ.length > 0)
        {
            float x = (m_cameraOffsetPositionX == null || m_cameraOffsetPositionX.length == 0) ? 0 : m_cameraOffsetPositionX.Evaluate(lerp);
            float y = (m_cameraOffsetPositionY == null || m_cameraOffsetPositionY.length == 0) ? 0 : m_cameraOffsetPositionY.Evaluate(lerp);
            float z = (m_cameraOffsetPositionZ == null || m_cameraOffsetPositionZ.length == 0) ? 0 : m_cameraOffsetPositionZ.Evaluate(lerp);

            return new Vector3(x, y, z);
        }

        return Vector3.zero;
    }
    private Vector3 GetOffsetLookat(float lerp)
    {
        if (m_cameraOffsetLookatX != null && m_cameraOffsetLookatX.length > 0 ||
            m_cameraOffsetLookatY != null && m_cameraOffsetLookatY.length > 0 ||
            m_cameraOffsetLookatZ != null && m_cameraOffsetLookatZ.length > 0)
        {
            float x = (m_cameraOffsetLookatX == null || m_cameraOffsetLookatX.length == 0) ? 0 : m_cameraOffsetLookatX.Evaluate(lerp);
            float y = (m_cameraOffsetLookatY == null || m_cameraOffsetLookatY.length == 0) ? 0 : m_cameraOffsetLookatY.Evaluate(lerp);
            float z = (m_cameraOffsetLookatZ == null || m_cameraOffsetLookatZ.length == 0) ? 0 : m_cameraOffsetLookatZ.Evaluate(lerp);

            return new Vector3(x, y, z);
        }

        return Vector3.zero;
    }
    private Vector3 GetOffsetRotation(float lerp)
    {
        if (m_cameraOffsetRotationX != null && m_cameraOffsetRotationX.length > 0 ||
            m_cameraOffsetRotationY != null && m_cameraOffsetRotationY.length > 0 ||
            m_cameraOffsetRotationZ != null && m_cameraOffsetRotationZ.length > 0)
        {
            float x = (m_cameraOffsetRotationX == null || m_cameraOffsetRotationX.length == 0) ? 0 : m_cameraOffsetRotationX.Evaluate(lerp);
            float y = (m_cameraOffsetRotationY == null || m_cameraOffsetRotationY.length == 0) ? 0 : m_cameraOffsetRotationY.Evaluate(lerp);
            float z =( m_cameraOffsetRotationZ == null || m_cameraOffsetRotationZ.length == 0) ? 0 : m_cameraOffsetRotationZ.Evaluate(lerp);

            return new Vector3(x, y, z);
        }

        return Vector3.zero;
    }


    protected override void Update()
    {
        base.Update();

        // Only the ramp holding the shared reference acts. It stops once every value has arrived
        // and starts again when SetRamp sets new targets.
        if (m_prevCameraRamp == this && ! m_finalPositionReached)
        {
            GameObject cameraObject = CameraManager.Instance.ActiveCameraObject;
            if (cameraObject == null)
            {
                return;
            }

            DynamicCamera cameraScript = cameraObject.GetComponent<DynamicCamera>();
            if (cameraScript == null)
            {
                return;
            }

            //If player has free extents, do NOT adjust
            if (m_obeyPlayerExtents && cameraScript.ExtentsLocked)
            {
                // With m_obeyPlayerExtents set, locked extents leave the camera untouched this
                // frame.
                return;
            }

            // Within 0.01, an offset snaps to its target and counts as done. Otherwise it moves
            // Time.deltaTime / m_smoothingSpeed of the remaining distance, so 0.016 / 1 covers
            // 1.6% per frame and the motion eases in rather than running at a fixed speed.
            bool finalPosition = false;
            bool finalRotation = false;
            bool finalLookat = false;
            bool finalAperture = false;
            bool finalFocalLength = false;
            bool finalMaxBlur = false;

            // Smoothen camera positioning
            if (cameraScript.m_offset.m_offsetPosition.Within(m_cameraOffsetPosition, 0.01f))
            {
                cameraScript.m_offset.m_offsetPosition = m_cameraOffsetPosition;
                finalPosition = true;
            }
            else
            {
                cameraScript.m_offset.m_offsetPosition = Vector3.Lerp(cameraScript.m_offset.m_offsetPosition, m_cameraOffsetPosition, Time.deltaTime / m_smoothingSpeed);
            }

            if (cameraScript.m_offset.m_offsetLookat.Within(m_cameraOffsetLookat, 0.01f))
            {
                cameraScript.m_offset.m_offsetLookat = m_cameraOffsetLookat;
                finalLookat = true;
            }
            else
            {
                cameraScript.m_offset.m_offsetLookat = Vector3.Lerp(cameraScript.m_offset.m_offsetLookat, m_cameraOffsetLookat, Time.deltaTime / m_smoothingSpeed);
            }

            if (cameraScript.m_offset.m_offsetRotation.Within(m_cameraOffsetRotation, 0.01f))
            {
                cameraScript.m_offset.m_offsetRotation = m_cameraOffsetRotation;
                finalRotation = true;
            }
            else
            {
                cameraScript.m_offset.m_offsetRotation = Vector3.Lerp(cameraScript.m_offset.m_offsetRotation, m_cameraOffsetRotation, Time.deltaTime / m_smoothingSpeed);
            }


            // Set Camera Values
            // Round number placing to match (identically) with anim curve values
            DepthOfField34 dofEffect = cameraObject.GetComponent<DepthOfField34>();
            // A depth-of-field value counts as done when it matches its target to two decimals:
            // with a factor of 100, 0.254 and 0.249 both round to 25. A -1 target or a missing
            // DepthOfField34 counts as done at once.
            if (dofEffect != null && m_aperture != -1.0f)
            {
                float ROUNDING_FACTOR = 100.0f;
                // The test uses the value from before this frame's step, in aperture units
                // converted from smoothness. The lerp itself runs on smoothness toward the
                // converted target.
                finalAperture = (int)(Mathf.Round(DepthOfField34.SmoothnessToAperture(dofEffect.smoothness) * ROUNDING_FACTOR)) == (int)Mathf.Round(m_aperture * ROUNDING_FACTOR);
                dofEffect.smoothness = Mathf.Lerp(dofEffect.smoothness, DepthOfField34.ApertureToSmoothness(m_aperture), Time.deltaTime / m_smoothingSpeed);
            }
            else
            {
                finalAperture = true;
            }

            if (dofEffect != null && m_focalSize != -1.0f)
            {
                float ROUNDING_FACTOR = 100.0f;
                finalFocalLength = (int)(Mathf.Round(dofEffect.focalSize * ROUNDING_FACTOR)) == (int)(Mathf.Round(m_focalSize * ROUNDING_FACTOR));
                dofEffect.focalSize = Mathf.Lerp(dofEffect.focalSize, m_focalSize, Time.deltaTime / m_smoothingSpeed);
            }
            else
            {
                finalFocalLength = true;
            }

            if (dofEffect != null && m_maxBlurSize != -1.0f )
            {
                float ROUNDING_FACTOR = 100.0f;
                finalMaxBlur = (int)(Mathf.Round(dofEffect.maxBlurSpread * ROUNDING_FACTOR)) == (int)(Mathf.Round(m_maxBlurSize * ROUNDING_FACTOR));
                dofEffect.maxBlurSpread = Mathf.Lerp(dofEffect.maxBlurSpread, m_maxBlurSize, Time.deltaTime / m_smoothingSpeed);
            }
            else
            {
                finalMaxBlur = true;
            }

            // The ramp goes idle only when all six checks pass in the same frame.
            if (finalPosition &&
                finalRotation &&
                finalLookat &&
                finalFocalLength &&
                finalAperture &&
                finalMaxBlur)
            {
                m_finalPositionReached = true;
            }
        }
    }

    /// <summary>
    /// Plots the curve chosen by m_offsetDebugGizmo in the scene view; focal size and aperture are
    /// plotted as heights.
    /// </summary>
    public override void OnDrawGizmos()
    {
        base.OnDrawGizmos();

        if (m_offsetDebugGizmo == CameraTriggerOffset.Position)
        {
            if (m_cameraOffsetPositionX != null)
            {
                DrawGizmoCurve(m_cameraOffsetPositionX, TriggerBase.Axis.X);
            }
            if (m_cameraOffsetPositionY != null)
            {
                DrawGizmoCurve(m_cameraOffsetPositionY, TriggerBase.Axis.Y);
            }
            if (m_cameraOffsetPositionZ != null)
            {
                DrawGizmoCurve(m_cameraOffsetPositionZ, TriggerBase.Axis.Z);
            }
        }

        if (m_offsetDebugGizmo == CameraTriggerOffset.Rotation)
        {
            if (m_cameraOffsetRotationX != null)
            {
                DrawGizmoCurve(m_cameraOffsetRotationX, TriggerBase.Axis.X);
            }
            if (m_cameraOffsetRotationY != null)
            {
                DrawGizmoCurve(m_cameraOffsetRotationY, TriggerBase.Axis.Y);
            }
            if (m_cameraOffsetRotationZ != null)
            {
                DrawGizmoCurve(m_cameraOffsetRotationZ, TriggerBase.Axis.Z);
            }
        }

        if (m_offsetDebugGizmo == CameraTriggerOffset.Lookat)
        {
            if (m_cameraOffsetLookatX != null)
            {
                DrawGizmoCurve(m_cameraOffsetLookatX, TriggerBase.Axis.X);
            }
            if (m_cameraOffsetLookatY != null)
            {
                DrawGizmoCurve(m_cameraOffsetLookatY, TriggerBase.Axis.Y);
            }
            if (m_cameraOffsetLookatZ != null)
            {
                DrawGizmoCurve(m_cameraOffsetLookatZ, TriggerBase.Axis.Z);
            }
        }

        if (m_offsetDebugGizmo == CameraTriggerOffset.FocalSize && m_focalSizeCurve != null)
        {
            DrawGizmoCurve(m_focalSizeCurve, TriggerBase.Axis.Y);
        }

        if (m_offsetDebugGizmo == CameraTriggerOffset.Aperture && m_apertureCurve != null)
        {
            DrawGizmoCurve(m_apertureCurve, TriggerBase.Axis.Y);
        }
    }

    /// <summary>
    /// Places each key at the world x that GetPercentagePosition gives for its time. X-axis curves
    /// show the value as a grey level at a fixed height, Y-axis curves as height above the trigger,
    /// and Z-axis curves as depth. Consecutive keys are joined by lines.
    /// </summary>
    private void DrawGizmoCurve(AnimationCurve curve, TriggerBase.Axis axis)
    {
        for (int i = 0; i < curve.length; i++)
        {
            Keyframe key = curve.keys[i];

            if (axis == TriggerBase.Axis.X)
            {
                float x = GetPercentagePosition(key.time);
                float y = this.transform.position.y + 0.5f;
                float z = this.transform.position.z;

                Gizmos.color = new Color(key.value, key.value, key.value);
                m_keyPos = new Vector3(x, y, z);
            }
            else if (axis == TriggerBase.Axis.Y)
            {
                float x = GetPercentagePosition(key.time);
                float y = this.transform.position.y + key.value;
                float z = this.transform.position.z;

                Gizmos.color = Color.green;
                m_keyPos = new Vector3(x, y, z);
            }
            else if (axis == TriggerBase.Axis.Z)
            {
                float x = GetPercentagePosition(key.time);
                float y = this.transform.position.y + 0.5f;
                float z = this.transform.position.z + key.value;

                Gizmos.color = Color.red;
                m_keyPos = new Vector3(x, y, z);
            }

            Gizmos.DrawSphere(m_keyPos, 0.15f);

            if (i > 0)
            {
                Gizmos.DrawLine(m_keyPos, m_prevKeyPos);
            }
            m_prevKeyPos = m_keyPos;
        }
    }
}
