/*
 * Frames the active player, the inactive player and any extra registered objects, and moves this
 * camera each frame. Update first gathers the tracked objects, finds their bounding box and
 * centres on it, blending that centre toward weighted points of interest. It then picks a zoom
 * distance from the field of view and the box size, clamps the result against optional splines and
 * applies three layers of offsets before placing and aiming the transform. CheckScreenExtents runs
 * at the end of the frame and raises per-side lock flags when a character nears the padded screen
 * edge. On the next Update those flags freeze an axis of the look-at through two timers, then
 * release it back over a timed blend. Three CameraOffset sets share this state: m_offset is the
 * target, m_extentsOffset is a snapshot held while locked, and m_lerpedOffset is what gets
 * applied.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class DynamicCamera : MonoBehaviour
{
    /// <summary>
    /// Filled lazily by SetupOnScreenList with the girl object and her Deadzone only, so
    /// CalcMinMaxObject always takes the deadzone branch for this entry. The fox entry below is
    /// built the same way.
    /// </summary>
    private OnScreenGameObject m_onScreenGirl;
    private OnScreenGameObject m_onScreenFox;

    /// <summary>
    /// Extra objects kept in frame, appended by AddBoundedObject. SetupOnScreenList drops entries
    /// whose GameObject has become null. GetDistance also checks whether this list is empty before
    /// it applies or caps the vertical zoom override.
    /// </summary>
    public List<OnScreenGameObject> m_keepOnScreen = new List<OnScreenGameObject >();

    /// <summary>
    /// Rebuilt from scratch each frame by SetupOnScreenList: bounded players first, then the kept
    /// objects. CalcMinMaxObject and CheckScreenExtents read it.
    /// </summary>
    private List<OnScreenGameObject > m_dynamicOnScreen = new List<OnScreenGameObject>();

    /// <summary>
    /// Zoom limits given as multiples of m_playerHeight. With the default height 1.5 and a 60
    /// degree field of view, 4 units gives a half-extent of 3 and a minimum distance of 3 /
    /// tan(30°) ≈ 5.2; 8 units gives about 10.4 as the maximum.
    /// </summary>
    public float m_unitHeightsMin = 4.0f;
    public float m_unitHeightsMax = 8.0f;

    /// <summary>
    /// Fraction of Screen.width used as edge padding in pixels on all four sides, vertical
    /// included. At 1920 pixels wide this is 96 pixels. A character crossing this band marks its
    /// side as locked.
    /// </summary>
    public float m_edgeOuter = 0.05f;

    /// <summary>
    /// Larger padding that a character must get back inside before its off-screen state clears. At
    /// 1920 wide it is 134.4 pixels, so the 38-pixel gap between the two bands stops the flags from
    /// flickering.
    /// </summary>
    public float m_edgeInner = 0.07f;

    /// <summary>
    /// LookatPOI overwrites this each call whenever a point-of-interest system exists: it resets it
    /// to false and then copies it from the strongest point. CheckScreenExtents skips all edge
    /// tests while it is true.
    /// </summary>
    public bool m_ignorePlayerExtents = false;

    public bool m_ignorePointsofInterest = false;

    /// <summary>
    /// World height of one unit in the m_unitHeights ranges, multiplied in GetDistance.
    /// </summary>
    public float m_playerHeight = 1.5f;

    public bool m_ignoreRampOffset = false;

    public Vector3 m_cameraOffset = new Vector3(0, 5, 10);
    public Vector3 m_targetPositionOffset = new Vector3(0, 1, 0);

    /// <summary>
    /// When set, the min-Y spline also lifts the look-at point, and not only the camera position.
    /// </summary>
    public bool m_minYSplineLookat = true;

    /// <summary>
    /// Target offsets for this frame; Update writes the final look-at into m_lookat.
    /// </summary>
    public CameraOffset m_offset;
    /// <summary>
    /// Snapshot copied from m_lerpedOffset when an axis locks, held while a lock timer runs, and
    /// used as the start of the release blend.
    /// </summary>
    public CameraOffset m_extentsOffset;
    /// <summary>
    /// Offsets actually applied in Update, chosen by UpdateLerpOffsets from the target, the
    /// snapshot or a blend of the two.
    /// </summary>
    public CameraOffset m_lerpedOffset;

    /// <summary>
    /// Optional spline that sets how close the camera may come in z and, if m_useSplineY is on, its
    /// height. Its UUID is captured in Start so DynamicSetup can find it again by id.
    /// </summary>
    public PathGuide m_cameraSpline;
    private string m_cameraSplineUUID;

    /// <summary>
    /// Optional spline giving a floor for the camera height, resolved by UUID in DynamicSetup like
    /// the camera spline.
    /// </summary>
    public PathGuide m_minYSpline;
    private string m_minYSplineUUID;

    /// <summary>
    /// Smoothed look-at from the previous frame, copied in LateUpdate. Vector3.zero is used as a
    /// marker: Update snaps every look-at to the new target when it sees zero, and DynamicSetup
    /// sets it to zero for that reason.
    /// </summary>
    private Vector3 m_prevLookat = Vector3.zero;
    /// <summary>
    /// Smoothed distance from the previous frame; 0 acts as the same reset marker in Update.
    /// </summary>
    private float m_prevDistance = 10;

    /// <summary>
    /// Zoom height in units asked for by points of interest, set by LookatPOI and used as a floor
    /// on both height limits in GetDistance.
    /// </summary>
    private float m_poiHeights = 0;
    private float m_maxPoiInfluence = 0;

    /// <summary>
    /// Set by LookatPOI when a cover or wind-grab point applies; GetDistance then uses the point's
    /// units as both the minimum and maximum height.
    /// </summary>
    private bool m_minDistanceOverride = false;

    private bool m_follow = true;

    private GameObject m_minObjectX;
    private GameObject m_maxObjectX;
    private GameObject m_minObjectY;
    private GameObject m_maxObjectY;

    /// <summary>
    /// Bounding box of the tracked objects from CalcMinMaxObject. The plain values leave out
    /// tethered deadzones; the Tether values include them and drive zoom in GetDistance.
    /// </summary>
    private float m_minPositionX;
    private float m_maxPositionX;
    private float m_minPositionXTether;
    private float m_maxPositionXTether;
    private float m_minPositionY;
    private float m_maxPositionY;
    private float m_minPositionYTether;
    private float m_maxPositionYTether;

    private float m_lockCamExtentsY = 0;

    /// <summary>
    /// Smoothing rates: each frame the distance moves deltaTime * rate of the way to its target. At
    /// 60 fps and a rate of 2 that is about 3% of the gap per frame.
    /// </summary>
    public float m_zoomLerp = 2.0f;

    public float m_lookatLerp = 2.0f;

    private bool m_pauseCameraRamping = false;

    public bool m_useSplineY = true;

    public bool m_enforceXExtents = true;

    public bool m_enforceYExtents = true;

	/// <summary>
	/// Off-screen state per character and axis, used for hysteresis: events fire only when a state
	/// changes, not on every frame.
	/// </summary>
	private bool m_playerCurrentlyOffscreenX = false;
	private bool m_otherCurrentlyOffscreenX = false;
	private bool m_playerCurrentlyOffscreenY = false;
	private bool m_otherCurrentlyOffscreenY = false;

    private bool m_cameraLockedX = false;
    private bool m_cameraLockedY = false;

    public bool m_zoomOutHorizontal = true;
    public bool m_zoomOutVertical = true;

    /// <summary>
    /// The X and Y timers hold an axis lock for m_lockCameraTime (0.5 s). The transition timer then
    /// blends the offsets back to their targets over 2 s in UpdateLerpOffsets.
    /// </summary>
    private Timer m_lockedCameraTimerX = new Timer();
    private Timer m_lockedCameraTimerY = new Timer();
    private Timer m_lockedTransitionTimer = new Timer();
    private float m_lockCameraTime = 0.5f;

    /// <summary>
    /// Reused buffer that PointOfInterestSystem.GetPointInfluence fills each frame, to avoid
    /// allocating a new list.
    /// </summary>
    private List<PointOfInterest> m_pois = new List<PointOfInterest>();

    public float m_distanceVerticalOffset = 0.05f;

    public bool m_boundGirlPlayer = true;
    public bool m_boundCompanionPlayer = true;

    public bool m_allowMaxOverride = true;

    public bool m_useAnalogMode = true;

    /// <summary>
    /// Edge flags written by CheckScreenExtents. A 1 suffix means the active player and 2 the other
    /// one; Plus is right or up, Minus is left or down. Update reads them to decide when to lock an
    /// axis.
    /// </summary>
    private bool m_lockCamExtentsXPlus1 = false;
    private bool m_lockCamExtentsXMinus1 = false;
    private bool m_lockCamExtentsXPlus2 = false;
    private bool m_lockCamExtentsXMinus2 = false;
    private bool m_lockCamExtentsYPlus1 = false;
    private bool m_lockCamExtentsYMinus1 = false;
    private bool m_lockCamExtentsYPlus2 = false;
    private bool m_lockCamExtentsYMinus2 = false;

    /// <summary>
    /// When true, Update computes the dynamic position, rotation and look-at but leaves the
    /// transform where it was.
    /// </summary>
    private bool m_calcValuesOnly = false;

    /// <summary>
    /// Results of the last Update, exposed through PositionDynamic, RotationDynamic and
    /// LookatDynamic.
    /// </summary>
    private Vector3 m_dynamicPosition;
    private Quaternion m_dynamicRotation;
    private Vector3 m_dynamicLookat;

    /// <summary>
    /// Raw bounding-box centre and the point-of-interest-adjusted point; Update averages the two.
    /// OnDrawGizmos also draws them.
    /// </summary>
    private Vector3 m_lookAtRaw = new Vector3();
    private Vector3 m_lookAtPoi = new Vector3();

    private Vector3 m_lookAtSpline;
    private Vector3 m_lookatOffset;

    /// <summary>
    /// World-space corners of the outer padded, inner padded and unpadded screen rectangles, found
    /// in CheckScreenExtents at the extents depth and drawn by OnDrawGizmos.
    /// </summary>
    private Vector3 m_bottomLeftPadded;
    private Vector3 m_topRightPadded;

    private Vector3 m_bottomLeftScreen;
    private Vector3 m_topRightScreen;

    private Vector3 m_bottomLeftPaddedInner;
    private Vector3 m_topRightPaddedInner;

    /// <summary>
    /// Added to the final position and to the aim point in Update, so a shake moves the camera
    /// without changing the computed look-at.
    /// </summary>
    public Vector3 m_shakePositionOffset = Vector3.zero;
    public Vector3 m_shakeRotationOffset = Vector3.zero;

    /// <summary>
    /// Set in GetDistance to how far the horizontal zoom lies between minimum and maximum distance,
    /// from 0 to 1. Vertical zoom sets it back to 0.
    /// </summary>
    private float m_distanceOffsetAmount;
    private float m_distanceOffsetAmountPrev;

    private Vector3 m_distanceOffset;

    public float m_lockedYOffset = 0;

    /// <summary>
    /// Forces maximum distance and turns off look-at and distance smoothing in Update.
    /// </summary>
    public bool m_screenExtentMode = false;

    public bool OverrideDynamicOffsets { get; set; }

    /// <summary>
    /// Depth-of-field and field-of-view values read from the camera in Start.
    /// </summary>
    public float ApertureDynamic { get; set; }
    public float FocalSizeDynamic { get; set; }
    public float FocalLengthDynamic { get; set; }
    public float DynamicFov { get; set; }

    /// <summary>
    /// Maximum zoom distance, recomputed in every GetDistance call from the field of view and
    /// m_unitHeightsMax.
    /// </summary>
    public float m_distanceMax;

    /// <summary>
    /// Unsmoothed look-at and maximum distance from this frame, which CheckScreenExtents uses to
    /// place its test plane.
    /// </summary>
    private Vector3 m_extentsLookat;
    private float m_extentsDistance;

    /// <summary>
    /// Extra zoom used while the active character falls and the vertical spread exceeds the
    /// maximum. GetDistance lowers it again whenever no extra objects are kept, and while it is
    /// above m_distanceMax Update keeps Y locked.
    /// </summary>
    public float m_distanceMaxOverride = 0;

    /// <summary>
    /// Tether mode: GetDistance doubles the tether spreads, and the point-of-interest sample point
    /// becomes the girl's raw deadzone position.
    /// </summary>
    public bool m_useTether;
    public bool m_overrideTether = false;

    /// <summary>
    /// Smoothed look-at computed in Update, copied into m_prevLookat in LateUpdate.
    /// </summary>
    private Vector3 m_currLerpedLookat;
    public bool m_ignoreYPrediction = false;

    /// <summary>
    /// Cached in InitPlayers. Update retries the cache every frame until both characters are found.
    /// </summary>
    private GameObject m_girl;
    private GameObject m_fox;

    private GirlAnimController m_girlAnim;
    private CharacterAnimBase m_foxAnim;

    private Deadzone m_girlDeadzone;
    private Deadzone m_foxDeadzone;

    private Collider m_girlCollider;
    private Collider m_foxCollider;

    private AspectRatio m_aspectRatio;

    /// <summary>
    /// One full set of camera adjustments. The Lock fields are added on top of the plain ones in
    /// Update, and m_poiInfluence is the point where point-of-interest influence is sampled.
    /// </summary>
    [SerializeField]
    public struct CameraOffset
    {
        public Vector3 m_offsetPosition;
        public Vector3 m_offsetRotation;
        public Vector3 m_offsetLookat;
        public Vector3 m_offsetPositionLock;
        public Vector3 m_offsetRotationLock;
        public Vector3 m_offsetLookatLock;
        public Vector3 m_poiInfluence;
        public Vector3 m_lookat;
    };

    /// <summary>
    /// A tracked object. CalcMinMaxObject uses the deadzone if there is one, else the collider
    /// bounds, else the transform position.
    /// </summary>
    public struct OnScreenGameObject
    {
        public GameObject m_gameObject;
        public Collider m_collider;
        public Deadzone m_deadzone;
        public Transform m_transform;
    }

    protected ConsoleVariable m_showCamDetails;

    /// <summary>
    /// Seeds the previous look-at with the camera's own position, so the zero-marker snap in Update
    /// only happens after DynamicSetup clears it.
    /// </summary>
    void Start()
    {
        m_prevLookat = transform.position;

        // Makes sure each assigned spline has a UniqueObject id and stores it, so DynamicSetup can
        // find the spline again through RestoreSupport later.
        if (m_minYSpline != null)
        {
            var mYu = m_minYSpline.GetComponent<UniqueObject>();
            if (mYu != null)
            {
                if (String.IsNullOrEmpty(mYu.UUID))
                    mYu.GenerateUUID();

                m_minYSplineUUID = mYu.UUID;
            }
        }

        if (m_cameraSpline != null)
        { 
            var cYu = m_cameraSpline.GetComponent<UniqueObject>();
            if (cYu != null)
            {
                if (String.IsNullOrEmpty(cYu.UUID))
                    cYu.GenerateUUID();

                m_cameraSplineUUID = cYu.UUID;
            }
        }	

		// Uses the Component.camera shortcut to the Camera on this GameObject.
		DynamicFov = camera.fieldOfView;

		// Get the initial dof values.
		var dof = GetComponent<DepthOfField34>();
		if ( dof != null )
		{
			ApertureDynamic = DepthOfField34.SmoothnessToAperture(dof.smoothness);
			FocalSizeDynamic = dof.focalSize;
            FocalLengthDynamic = dof.focalZDistance;
		}

        // The letterbox offset comes from the AspectRatio found under the CameraManager's active
        // camera; CheckScreenExtents only warns if it is missing.
        m_aspectRatio = CameraManager.Instance.ActiveCamera.GetComponentInChildren<AspectRatio>();

        m_showCamDetails = new ConsoleVariable("showcamdetails");
    }


    public void OnEnable()
    {
        // Subscribes on enable and unsubscribes on disable, so character-switch events reset the
        // edge state only while the camera is active.
        GameEventManager.Instance.Subscribe(OnGameEvent, EventSourceType.Any);
    }

    public void OnDisable()
    {
        GameEventManager.Instance.Unsubscribe(OnGameEvent);
    }

    /// <summary>
    /// Freezes the look-at x at last frame's value and snapshots the current applied offsets so
    /// UpdateLerpOffsets can hold them. Update calls it when an X edge flag opposes the direction
    /// of movement.
    /// </summary>
    private void LockExtentsX()
    {
        // In compute-only mode, copies the offsets and stops all three timers, so no lock holds
        // and UpdateLerpOffsets falls through to the plain target offsets.
        if (CalculateValuesOnly)
        {
            m_extentsOffset.m_lookat = m_lerpedOffset.m_lookat;
            m_extentsOffset.m_offsetPosition = m_lerpedOffset.m_offsetPosition;
            m_extentsOffset.m_offsetRotation = m_lerpedOffset.m_offsetRotation;
            m_extentsOffset.m_offsetLookat = m_lerpedOffset.m_offsetLookat;
            m_extentsOffset.m_offsetPositionLock = m_lerpedOffset.m_offsetPositionLock;
            m_extentsOffset.m_offsetRotationLock = m_lerpedOffset.m_offsetRotationLock;
            m_extentsOffset.m_offsetLookatLock = m_lerpedOffset.m_offsetLookatLock;

            m_lockedCameraTimerX.StopTiming();
            m_lockedCameraTimerY.StopTiming();
            m_lockedTransitionTimer.StopTiming();
            return;
        }

        m_extentsOffset.m_lookat = m_lerpedOffset.m_lookat;

        // While Y is not also locked, y keeps easing toward the target; when Y is locked, y stays
        // at last frame's value too.
        if (!m_lockedCameraTimerY.IsTiming())
        {
            m_extentsOffset.m_lookat.y = Mathf.Lerp(m_extentsOffset.m_lookat.y, m_offset.m_lookat.y, Time.deltaTime / 5);
        }
        else
        {
            m_extentsOffset.m_lookat.y = m_prevLookat.y;
        }

        // Writing x into both sets makes the Vector3.Lerp in Update from m_prevLookat to
        // m_lerpedOffset.m_lookat produce no x motion this frame.
        m_extentsOffset.m_lookat.x = m_prevLookat.x;
        m_lerpedOffset.m_lookat.x = m_prevLookat.x;

        if (m_lockedCameraTimerX.IsTiming())
        {
            m_lockedCameraTimerX.StartTiming();
            return;
        }

        // Snapshot taken as the lock starts; after the lock ends, the 2-second blend starts from
        // these values.
        m_extentsOffset.m_offsetPosition = m_lerpedOffset.m_offsetPosition;
        m_extentsOffset.m_offsetRotation = m_lerpedOffset.m_offsetRotation;
        m_extentsOffset.m_offsetLookat = m_lerpedOffset.m_offsetLookat;
        m_extentsOffset.m_offsetPositionLock = m_lerpedOffset.m_offsetPositionLock;
        m_extentsOffset.m_offsetRotationLock = m_lerpedOffset.m_offsetRotationLock;
        m_extentsOffset.m_offsetLookatLock = m_lerpedOffset.m_offsetLookatLock;
        m_extentsOffset.m_poiInfluence = m_lerpedOffset.m_poiInfluence;

        m_lockedCameraTimerX.StartTiming();
    }

    /// <summary>
    /// Mirror of LockExtentsX for the vertical axis. Update also calls it every frame while the
    /// fall zoom override is above the maximum distance.
    /// </summary>
    private void LockExtentsY()
    {
        if (CalculateValuesOnly)
        {
            m_extentsOffset.m_lookat = m_lerpedOffset.m_lookat;
            m_extentsOffset.m_offsetPosition = m_lerpedOffset.m_offsetPosition;
            m_extentsOffset.m_offsetRotation = m_lerpedOffset.m_offsetRotation;
            m_extentsOffset.m_offsetLookat = m_lerpedOffset.m_offsetLookat;
            m_extentsOffset.m_offsetPositionLock = m_lerpedOffset.m_offsetPositionLock;
            m_extentsOffset.m_offsetRotationLock = m_lerpedOffset.m_offsetRotationLock;
            m_extentsOffset.m_offsetLookatLock = m_lerpedOffset.m_offsetLookatLock;

            m_lockedCameraTimerX.StopTiming();
            m_lockedCameraTimerY.StopTiming();
            m_lockedTransitionTimer.StopTiming();
            return;
        }

        // While X is not locked, x eases toward the target; otherwise it is held at last frame's
        // value.
        m_extentsOffset.m_lookat = m_lerpedOffset.m_lookat;

        if (!m_lockedCameraTimerX.IsTiming())
        {
            m_extentsOffset.m_lookat.x = Mathf.Lerp(m_extentsOffset.m_lookat.x, m_offset.m_lookat.x, Time.deltaTime * 5);
        }
        else
        {
            m_extentsOffset.m_lookat.x = m_prevLookat.x;
        }

        // Holds y in both sets, so the smoothed look-at in Update gains no vertical motion.
        m_extentsOffset.m_lookat.y = m_prevLookat.y;
        m_lerpedOffset.m_lookat.y = m_prevLookat.y;

        if (m_lockedCameraTimerY.IsTiming())
        {
            m_lockedCameraTimerY.StartTiming();
            return;
        }

        m_extentsOffset.m_offsetPosition = m_lerpedOffset.m_offsetPosition;
        m_extentsOffset.m_offsetRotation = m_lerpedOffset.m_offsetRotation;
        m_extentsOffset.m_offsetLookat = m_lerpedOffset.m_offsetLookat;
        m_extentsOffset.m_offsetPositionLock = m_lerpedOffset.m_offsetPositionLock;
        m_extentsOffset.m_offsetRotationLock = m_lerpedOffset.m_offsetRotationLock;
        m_extentsOffset.m_offsetLookatLock = m_lerpedOffset.m_offsetLookatLock;
        m_extentsOffset.m_poiInfluence = m_lerpedOffset.m_poiInfluence;

        m_lockedCameraTimerY.StartTiming();
    }

    /// <summary>
    /// Chooses what m_lerpedOffset holds this frame. While either lock timer runs it copies the
    /// snapshot. After a lock ends it blends from the snapshot to the target over the transition
    /// timer. Otherwise it copies the target straight across. Update calls it after the lock
    /// checks, because it reads the timers they start.
    /// </summary>
    private void UpdateLerpOffsets()
    {
        if (m_lockedCameraTimerX.IsTiming() || m_lockedCameraTimerY.IsTiming())
        {
            // During the fall zoom override, Y is locked every frame, but y still follows the
            // midpoint of both characters at rate deltaTime * 10 so the pair stays centred
            // vertically.
            if ( m_distanceMaxOverride > m_distanceMax )
            {
                var girl = PlayerManager.GetPlayer(ActorType.Girl);
                var fox = PlayerManager.GetPlayer(ActorType.Companion);

                var avgPos = (girl.transform.position + fox.transform.position) / 2;

                m_extentsOffset.m_lookat.y = Mathf.Lerp(m_lerpedOffset.m_lookat.y, avgPos.y, Time.deltaTime * 10);

                m_lerpedOffset.m_lookat = m_extentsOffset.m_lookat;
            }
            else
            {
                m_lerpedOffset.m_lookat = m_extentsOffset.m_lookat;
            }

            m_lerpedOffset.m_offsetPosition = m_extentsOffset.m_offsetPosition;
            m_lerpedOffset.m_offsetRotation = m_extentsOffset.m_offsetRotation;
            m_lerpedOffset.m_offsetLookat = m_extentsOffset.m_offsetLookat;
            m_lerpedOffset.m_offsetPositionLock = m_extentsOffset.m_offsetPositionLock;
            m_lerpedOffset.m_offsetRotationLock = m_extentsOffset.m_offsetRotationLock;
            m_lerpedOffset.m_offsetLookatLock = m_extentsOffset.m_offsetLookatLock;
            m_lerpedOffset.m_poiInfluence = m_extentsOffset.m_poiInfluence;

            if (m_lockedTransitionTimer.IsTiming())
            {
                m_lockedTransitionTimer.StartTiming();
            }
        }
        else if (m_lockedTransitionTimer.IsTiming())
        {
            // Blend weight is elapsed / 2 seconds. At 0.5 s it is 0.25, a quarter of the way from
            // snapshot to target. Vector3.Lerp clamps past 1, so the weight stops at the target
            // until the timer is stopped.
            float dur = 2;
            m_lerpedOffset.m_offsetPosition = Vector3.Lerp(m_extentsOffset.m_offsetPosition, m_offset.m_offsetPosition, m_lockedTransitionTimer.GetElapsed() / dur);
            m_lerpedOffset.m_offsetRotation = Vector3.Lerp(m_extentsOffset.m_offsetRotation, m_offset.m_offsetRotation, m_lockedTransitionTimer.GetElapsed() / dur);
            m_lerpedOffset.m_offsetLookat = Vector3.Lerp(m_extentsOffset.m_offsetLookat, m_offset.m_offsetLookat, m_lockedTransitionTimer.GetElapsed() / dur);
            m_lerpedOffset.m_offsetPositionLock = Vector3.Lerp(m_extentsOffset.m_offsetPositionLock, m_offset.m_offsetPositionLock, m_lockedTransitionTimer.GetElapsed() / dur);
            m_lerpedOffset.m_offsetRotationLock = Vector3.Lerp(m_extentsOffset.m_offsetRotationLock, m_offset.m_offsetRotationLock, m_lockedTransitionTimer.GetElapsed() / dur);
            m_lerpedOffset.m_offsetLookatLock = Vector3.Lerp(m_extentsOffset.m_offsetLookatLock, m_offset.m_offsetLookatLock, m_lockedTransitionTimer.GetElapsed() / dur);
            m_lerpedOffset.m_lookat = Vector3.Lerp(m_extentsOffset.m_lookat, m_offset.m_lookat, m_lockedTransitionTimer.GetElapsed() / dur);
            m_lerpedOffset.m_poiInfluence = Vector3.Lerp(m_extentsOffset.m_poiInfluence, m_offset.m_poiInfluence, m_lockedTransitionTimer.GetElapsed() / dur);

            if (m_lockedTransitionTimer.IsRunElapsed(dur))
            {
                m_lockedTransitionTimer.StopTiming();
            }
        }
        else
        {
            // No lock and no blend: the applied offsets follow the target directly.
            m_lerpedOffset.m_offsetPosition = m_offset.m_offsetPosition;
            m_lerpedOffset.m_offsetRotation = m_offset.m_offsetRotation;
            m_lerpedOffset.m_offsetLookat = m_offset.m_offsetLookat;
            m_lerpedOffset.m_offsetPositionLock = m_offset.m_offsetPositionLock;
            m_lerpedOffset.m_offsetRotationLock = m_offset.m_offsetRotationLock;
            m_lerpedOffset.m_offsetLookatLock = m_offset.m_offsetLookatLock;
            m_lerpedOffset.m_lookat = m_offset.m_lookat;
            m_lerpedOffset.m_poiInfluence = m_offset.m_poiInfluence;
        }
    }

    /// <summary>
    /// Per-frame pipeline: find the look-at, pick a distance, lock axes from last frame's edge
    /// flags, smooth, clamp to splines, apply offsets, place the camera, then test the screen edges
    /// for the next frame.
    /// </summary>
    public void Update()
    {
        // With following off, nothing is recomputed, so the dynamic values and properties keep
        // their last results.
        if (!m_follow)
            return;

        var player = GameObjectSingleton<GamestateManager>.Instance.GetActivePlayer();

        if (player == null)
            return;

        var other = GameObjectSingleton<GamestateManager>.Instance.GetInactivePlayer();

        // The character cache is filled lazily because the characters may not exist yet when Start
        // runs.
        if (m_girl == null || m_fox == null)
        {
            InitPlayers(GameObjectSingleton<GamestateManager>.Instance.GetPlayer(ActorType.Girl), GameObjectSingleton<GamestateManager>.Instance.GetPlayer(ActorType.Companion));

            if (m_girl == null || m_fox == null)
            {
                Logging.LogError("Could not init camera cache");
                return;
            }
        }

        // Stored as the target look-at; UpdateLerpOffsets passes it into m_lerpedOffset whenever
        // no lock is active.
        Vector3 lookatFinal = this.CalculateFinalLookat(player, other);
        m_offset.m_lookat = lookatFinal;

        // Calculate the desired distance.
        float distance = GetDistance(lookatFinal, player, other); ;
        if (m_screenExtentMode)
        {
            distance = m_distanceMax;
        }

        // Zero marker after a reset: every look-at is snapped to the new target, so the camera
        // does not sweep in from the world origin.
        if (m_prevLookat == Vector3.zero)
        {
            m_prevLookat = lookatFinal;
            m_offset.m_lookat = lookatFinal;
            m_lerpedOffset.m_lookat = lookatFinal;
            m_extentsOffset.m_lookat = lookatFinal;
        }

        if (m_prevDistance == 0)
        {
            m_prevDistance = distance;
        }

        // Enforce extents by locking them.
        if (m_enforceXExtents)
        {
            // Characters pressing opposite edges, for example the active one against the right and
            // the other against the left, means the frame can't move in X without losing one of
            // them, so X locks whichever way the centre moves.
            if (m_lockCamExtentsXPlus1 && m_lockCamExtentsXMinus2 || m_lockCamExtentsXMinus1 && m_lockCamExtentsXPlus2)
            {
                LockExtentsX();
            }

            // The XOR means exactly one character is flagged on that side. If the centre drifts
            // left while someone is at the right edge, following it would push that character
            // off-screen, so X locks instead.
            if (lookatFinal.x < m_prevLookat.x && (m_lockCamExtentsXPlus1 ^ m_lockCamExtentsXPlus2))
            {
                LockExtentsX();
            }
            else if (lookatFinal.x > m_prevLookat.x && (m_lockCamExtentsXMinus1 ^ m_lockCamExtentsXMinus2))
            {
                LockExtentsX();
            }
        }
        else
        {
            m_lockCamExtentsXPlus1 = false;
            m_lockCamExtentsXPlus2 = false;
            m_lockCamExtentsXMinus1 = false;
            m_lockCamExtentsXMinus2 = false;
        }

        // After 0.5 s of lock the X hold ends and the 2-second blend back to the target offsets
        // begins.
        if (m_lockedCameraTimerX.IsTiming() && m_lockedCameraTimerX.IsRunElapsed(m_lockCameraTime))
        {
            m_lockedCameraTimerX.StopTiming();
            m_lockedTransitionTimer.StartTiming();
        }

        if (m_enforceYExtents)
        {
            if (m_lockCamExtentsYPlus1 && m_lockCamExtentsYMinus2 || m_lockCamExtentsYMinus1 && m_lockCamExtentsYPlus2)
            {
                LockExtentsY();
            }

            if (lookatFinal.y < m_prevLookat.y && (m_lockCamExtentsYPlus1 ^ m_lockCamExtentsYPlus2))
            {
                LockExtentsY();
            }
            else if (lookatFinal.y > m_prevLookat.y && (m_lockCamExtentsYMinus1 ^ m_lockCamExtentsYMinus2))
            {
                LockExtentsY();
            }
        }
        else
        {
            m_lockCamExtentsYPlus1 = false;
            m_lockCamExtentsYPlus2 = false;
            m_lockCamExtentsYMinus1 = false;
            m_lockCamExtentsYMinus2 = false;
        }

        if (m_lockedCameraTimerY.IsTiming() && m_lockedCameraTimerY.IsRunElapsed(m_lockCameraTime))
        {
            m_lockedCameraTimerY.StopTiming();
            m_lockedTransitionTimer.StartTiming();
        }

        // Exponential smoothing toward the applied look-at and the target distance. Mathf.Lerp
        // clamps its weight, so a frame longer than 1 / rate seconds (0.5 s at rate 2) snaps
        // straight to the target.
        Vector3 lerpedLookat = Vector3.Lerp(m_prevLookat, m_lerpedOffset.m_lookat, Time.deltaTime * m_lookatLerp);
        float lerpedDistance = Mathf.Lerp(m_prevDistance, distance, Time.deltaTime * m_zoomLerp);

        if (m_screenExtentMode)
        {
            lerpedLookat = lookatFinal;
            lerpedDistance = distance;
        }

        // The unsmoothed look-at and maximum distance are saved for CheckScreenExtents, so edge
        // tests measure the frame as it would be at full zoom-out.
        m_extentsLookat = lookatFinal;
        m_extentsDistance = m_distanceMax;

        // Calculate z-value by -distance
        float z = lerpedLookat.z - lerpedDistance;

        // Calculate the target position.
        Vector3 distancePos = new Vector3(lerpedLookat.x, lerpedLookat.y, z);


        // The camera spline only pushes the camera further back (smaller z), never closer, and can
        // take over its height as well.
        if (m_cameraSpline != null)
        {
            // Calculate the point on the spline
            Vector3 splinePoint = m_cameraSpline.GetSpline().CalculateSplinePointFromPosition(distancePos, false);

            // If the spline point Z is less than the target position, then the z position of the camera need to be updated
            if (splinePoint.z < distancePos.z)
                distancePos.z = splinePoint.z;

            if (m_useSplineY)
                distancePos.y = splinePoint.y;
        }

        // The bool cast uses Unity's object truthiness, so a destroyed spline counts as absent.
        // The spline gives a height floor for the camera and, if enabled, for the look-at.
        if ((bool)m_minYSpline)
        {
            // Calculate the point on the spline
            Vector3 splinePoint = m_minYSpline.GetSpline().CalculateSplinePointFromPosition(distancePos, false);

            // If the target position is below the spline point, then the y position of the camera need to be raised
            if (distancePos.y < splinePoint.y)
            {
                distancePos.y = splinePoint.y;
            }

            if (m_minYSplineLookat && lerpedLookat.y < splinePoint.y)
            {
                lerpedLookat.y = splinePoint.y;
            }
        }


        // While zoomed past the maximum for a fall, Y is locked every frame so the snapshot keeps
        // being refreshed with the midpoint tracking done in UpdateLerpOffsets.
        if (m_distanceMaxOverride > m_distanceMax)
        {
            LockExtentsY();
        }

        UpdateLerpOffsets();

        // Final values are the base plus both offset layers; the Lock layer lets edge-specific
        // offsets stack on top of the normal ones.
        m_dynamicLookat = lerpedLookat + m_lerpedOffset.m_offsetLookat + m_lerpedOffset.m_offsetLookatLock;
        m_dynamicPosition = distancePos + m_lerpedOffset.m_offsetPosition + m_lerpedOffset.m_offsetPositionLock;

        if (!m_calcValuesOnly)
        {
            transform.position = m_dynamicPosition + m_shakePositionOffset;
            transform.LookAt(m_dynamicLookat + m_shakeRotationOffset + m_lerpedOffset.m_offsetLookat + m_lerpedOffset.m_offsetLookatLock);
            // Rotation offsets are Euler degrees applied in local space after LookAt, so they tilt
            // the view relative to the computed aim.
            transform.Rotate(m_lerpedOffset.m_offsetRotation + m_lerpedOffset.m_offsetRotationLock, Space.Self);

            m_dynamicRotation = transform.rotation;
        }
        else
        {
            var oldPos = transform.position;
            var oldRot = transform.rotation;

            transform.position = m_dynamicPosition + m_shakePositionOffset;
            transform.LookAt(m_dynamicLookat + m_shakeRotationOffset + m_lerpedOffset.m_offsetLookat + m_lerpedOffset.m_offsetLookatLock);
            transform.Rotate(m_lerpedOffset.m_offsetRotation + m_lerpedOffset.m_offsetRotationLock, Space.Self);

            m_dynamicRotation = transform.localRotation;

            transform.position = oldPos;
            transform.rotation = oldRot;
        }

        // The depth passed is the z gap between camera and look-at. The edge flags set here only
        // take effect in the next Update.
        CheckScreenExtents(m_dynamicLookat, m_dynamicPosition.z - m_dynamicLookat.z, player, other);

        m_currLerpedLookat = lerpedLookat;
        m_prevDistance = lerpedDistance;
    }

    /// <summary>
    /// Runs after every Update, so between Update and LateUpdate IsCameraMoving can compare this
    /// frame's smoothed look-at with the previous one.
    /// </summary>
    public void LateUpdate()
    {
        m_prevLookat = m_currLerpedLookat;
    }

    /// <summary>
    /// Order matters: the tracked list must be rebuilt before the bounds, and the bounds before the
    /// raw centre that the point-of-interest pass samples around.
    /// </summary>
    private Vector3 CalculateFinalLookat(GameObject player, GameObject other)
    {
        SetupOnScreenList();
        CalcMinMaxObject();

        m_lookAtRaw = GetLookAt(player, other);

        // In tether mode, influence is always sampled at the girl's raw deadzone position,
        // whichever character is active.
        if (m_useTether)
        {
            m_offset.m_poiInfluence = m_girlDeadzone.DeadzoneRawPosition;
        }
        else
        {
            m_offset.m_poiInfluence = m_lookAtRaw;
        }

        // A zero applied influence point, as after ResetOffset, is seeded from the target so the
        // first sample is not taken at the origin.
        if (m_lerpedOffset.m_poiInfluence == Vector3.zero)
        {
            m_lerpedOffset.m_poiInfluence = m_offset.m_poiInfluence;
        }

        CharacterAnimBase animCtrl = player == m_girl ? (CharacterAnimBase)m_girlAnim : (CharacterAnimBase)m_foxAnim;

        m_lookAtPoi = LookatPOI(m_lerpedOffset.m_poiInfluence, animCtrl);

        // Averaging caps point-of-interest pull at half. A raw centre at (0,2,0) with a point
        // result at (4,2,0) gives (2,2,0).
        return (m_lookAtRaw + m_lookAtPoi) / 2.0f;
    }

    /// <summary>
    /// Rebuilds the per-frame tracked list. Each character joins only while its bound flag is set.
    /// With no active player it returns before adding kept objects.
    /// </summary>
    private void SetupOnScreenList()
    {
        m_dynamicOnScreen.Clear();

        var girl = GameObjectSingleton<GamestateManager>.Instance.GetPlayer(ActorType.Girl);

        if (m_onScreenGirl.m_gameObject == null)
        {
            m_onScreenGirl.m_gameObject = m_girl;
            m_onScreenGirl.m_deadzone = m_girlDeadzone;
        }

        var fox = GameObjectSingleton<GamestateManager>.Instance.GetPlayer(ActorType.Companion);

        if (m_onScreenFox.m_gameObject == null)
        {
            m_onScreenFox.m_gameObject = m_fox;
            m_onScreenFox.m_deadzone = m_foxDeadzone;
        }

        var active = GameObjectSingleton<GamestateManager>.Instance.GetActivePlayer();

        if (active != null)
        {
            if (girl == active && m_boundGirlPlayer)
            {
                m_dynamicOnScreen.Add(m_onScreenGirl);
            }
            else if (fox == active && m_boundCompanionPlayer)
            {
                m_dynamicOnScreen.Add(m_onScreenFox);
            }
        }
        else return;

        var inactive = GameObjectSingleton<GamestateManager>.Instance.GetInactivePlayer();

        if (inactive != null)
        {
            if (girl == inactive && m_boundGirlPlayer)
            {
                m_dynamicOnScreen.Add(m_onScreenGirl);
            }
            else if (fox == inactive && m_boundCompanionPlayer)
            {
                m_dynamicOnScreen.Add(m_onScreenFox);
            }
        }

        // Iterates backwards so removing a destroyed entry does not shift the entries still to be
        // visited.
        for (int i = m_keepOnScreen.Count - 1; i >= 0; i--)
        {
            OnScreenGameObject keep = m_keepOnScreen[i];

            if (keep.m_gameObject != null)
            {
                m_dynamicOnScreen.Add(keep);
            }
            else
            {
                m_keepOnScreen.Remove(keep);
            }
        }
    }

    /// <summary>
    /// Centre of the bounding box in x and y, with z the mean of both characters' z and a null
    /// character counting as 0. With an empty tracked list, float.MaxValue + float.MinValue sums to
    /// 0, so x and y come out as 0.
    /// </summary>
    public Vector3 GetLookAt(GameObject player, GameObject other)
    {
        var lookatX = (m_maxPositionX + m_minPositionX) / 2.0f ;
        var lookatY = (m_maxPositionY + m_minPositionY) / 2.0f ;
        var lookatZ = ((player == null ? 0 : player.transform.position.z) + (other == null ? 0 : other.transform.position.z)) / 2.0f ;

        return new Vector3(lookatX, lookatY, lookatZ);
    }

    /// <summary>
    /// Returns the zoom distance and updates m_distanceMax. Distance = half-extent / tan(half FOV):
    /// at 60° and the default limits, the minimum is about 5.2 and the maximum about 10.4, and the
    /// spread between tracked objects chooses a value between them.
    /// </summary>
    public float GetDistance(Vector3 midPoint, GameObject player, GameObject other)
    {
        float vertAngle = (camera.fieldOfView / 2) * Mathf.Deg2Rad;

        // Point-of-interest heights act as a floor on both limits, so a point with 10 units raises
        // the maximum from 8 to 10 units.
        var heightMin = (m_poiHeights > m_unitHeightsMin) ? m_poiHeights : m_unitHeightsMin;
        var heightMax = (m_poiHeights > m_unitHeightsMax) ? m_poiHeights : m_unitHeightsMax;

        if (m_minDistanceOverride)
        {
            heightMin = m_poiHeights;
            heightMax = m_poiHeights;
        }

        var distanceExtentMin = ((m_playerHeight * heightMin) / 2f);
        var distanceExtentMax = ((m_playerHeight * heightMax) / 2f);

        var distanceMin = distanceExtentMin / Mathf.Tan(vertAngle);
        m_distanceMax = distanceExtentMax / Mathf.Tan(vertAngle);

        // Horizontal FOV from the vertical one. At 60° and 16:9, tan(horizontal half-angle) ≈
        // 0.577 * 1.778 ≈ 1.026.
        var horzFOV = 2.0f * Mathf.Atan(Mathf.Tan(vertAngle) * camera.aspect);
        float distance = distanceMin;

        var xWidthTether = Mathf.Abs(m_maxPositionXTether - m_minPositionXTether);
        var distanceHorzTether = Mathf.Abs(xWidthTether / (Mathf.Tan(horzFOV / 2)));

        var yWidthTether = Mathf.Abs(m_maxPositionYTether - m_minPositionYTether);
        // Dividing by tan of the horizontal half-angle and multiplying by aspect reduces to yWidth
        // / tan(vertical half-angle). A 6-unit vertical spread at 60° needs about 10.4.
        var distanceVertTether = Mathf.Abs(yWidthTether / (Mathf.Tan(horzFOV / 2))) * camera.aspect;

        var xWidth = Mathf.Abs(player.transform.position.x - (other == null ? player.transform.position.x : other.transform.position.x));
        var distanceHorz = Mathf.Abs(xWidth / (Mathf.Tan(horzFOV / 2)));

        var yWidth = Mathf.Abs(player.transform.position.y - (other == null ? player.transform.position.y : other.transform.position.y));
        var distanceVert = Mathf.Abs(yWidth / (Mathf.Tan(horzFOV / 2))) * camera.aspect;

        // Kept before tether doubling; the vertical override below is based on this undoubled
        // value.
        var distanceVertOrig = distanceVertTether;

        if ( m_useTether && !m_overrideTether )
        {
            distanceHorzTether *= 2.0f;
            distanceVertTether *= 2.0f;
        }

        // Horizontal zoom. An 8-unit spread needs 8 / 1.026 ≈ 7.8, which lies between 5.2 and
        // 10.4, so distance becomes 7.8 and the offset amount (7.8 − 5.2) / (10.4 − 5.2) ≈ 0.5. A
        // 12-unit spread would clamp to the maximum with an amount of 1.
        if (m_zoomOutHorizontal)
        {
            if (distanceHorzTether > m_distanceMax)
            {
                distance = m_distanceMax;
            }
            else if (distanceHorzTether > distanceMin)
            {
                distance = (distanceHorzTether > distanceMin) ? distanceHorzTether : distanceMin;
            }
            else
            {
                m_cameraLockedX = false;
            }

            m_distanceOffsetAmount = (distance - distanceMin) / (m_distanceMax - distanceMin);
        }

        // The fall override is the vertical spread distance divided by 1.5. With no extra kept
        // objects it is capped at that value every frame, which also clears the tether override.
        float overrideZoomFactor = 1.50f;

        if (m_keepOnScreen.Count == 0)
        {
            if (m_distanceMaxOverride > distanceVertOrig / overrideZoomFactor)
            {
                m_distanceMaxOverride = distanceVertOrig / overrideZoomFactor;
                m_overrideTether = false;
            }
        }

        // Vertical zoom wins over horizontal. Beyond the maximum, a falling or plummet-rising
        // active character sets the override. For example, a spread needing 20.8 gives 13.9, and
        // the larger of that and the maximum is used.
        if (m_zoomOutVertical)
        {
            if (distanceVertTether > m_distanceMax)
            {
                if (m_keepOnScreen.Count == 0)
                {
                    CharacterAnimBase animCtrl = player == m_girl ? (CharacterAnimBase)m_girlAnim : (CharacterAnimBase)m_foxAnim;
                    if (animCtrl.IsFalling || animCtrl.IsInPlummetRise)
                    {
                        m_distanceMaxOverride = distanceVertOrig / overrideZoomFactor;
                    }
                }

                distance = (m_distanceMax > m_distanceMaxOverride) ? m_distanceMax : m_distanceMaxOverride;
                m_distanceOffsetAmount = 0;
            }
            else if (distanceVertTether > distance)
            {
                distance = (distanceVertTether > distanceMin) ? distanceVertTether : distanceMin;
                m_distanceOffsetAmount = 0;
            }
        }

        return distance;
    }

    /// <summary>
    /// Compares the previous and current smoothed look-at. It only reports motion between Update
    /// and LateUpdate, because LateUpdate makes the two equal.
    /// </summary>
    public bool IsCameraMoving(float min = 0.01f)
    {
        return Mathf.Abs((m_prevLookat - m_currLerpedLookat).magnitude) > min;
    }

    /// <summary>
    /// Finds the padded screen rectangles in world space and updates the off-screen state and lock
    /// flags for both characters, firing CameraExtentsReached only when a state changes.
    /// </summary>
    public void CheckScreenExtents(Vector3 midPoint, float distanceMax, GameObject player, GameObject other)
    {
        OnScreenGameObject obj;
        if (other == m_girl)
        {
            obj = m_onScreenGirl;
        }
        else
        {
            obj = m_onScreenFox;
        }

        // If the non-active character is not in the tracked list, because its bound flag is off,
        // every lock flag is cleared and no edges are tested.
        bool found = false;

        for (int i = 0; i < m_dynamicOnScreen.Count; i++)
        {
            if (m_dynamicOnScreen[i].m_gameObject == obj.m_gameObject)
            {
                found = true;
                break;
            }
        }

        if (!found)
        {
            m_lockCamExtentsXPlus1 = false;
            m_lockCamExtentsXPlus2 = false;
            m_lockCamExtentsXMinus1 = false;
            m_lockCamExtentsXMinus2 = false;
            m_lockCamExtentsYPlus1 = false;
            m_lockCamExtentsYPlus2 = false;
            m_lockCamExtentsYMinus1 = false;
            m_lockCamExtentsYMinus2 = false;

            return;
        }

        float distance = m_lookAtRaw.z - distanceMax - m_lerpedOffset.m_offsetPosition.z;
        // Test-plane depth is the extents look-at z plus the larger of the override and the
        // maximum distance, minus the z offset. With look-at z 0, distance 10 and no offset it is
        // 10.
        float xDelta = (m_distanceMaxOverride > m_extentsDistance) ? (m_distanceMaxOverride) : (m_extentsDistance);
        float zOffset = m_lerpedOffset.m_offsetPosition.z;

        float distanceExtents = m_extentsLookat.z - -xDelta - zOffset;

        // In compute-only mode the depth is −z of the camera, which for a camera facing +z is the
        // plane at world z = 0.
        if (CalculateValuesOnly)
        {
            distance = -transform.position.z;
            distanceExtents = -transform.position.z;
        }

        Vector3 midPointExtents = new Vector3(m_lookAtRaw.x, m_lookAtRaw.y, distanceExtents);

        // Viewport extents calculation
        Vector2 letterboxOffset = new Vector2();

        if (m_aspectRatio != null)
        {
            letterboxOffset = m_aspectRatio.LetterboxOffset;
        }
        else
        {
            Logging.LogWarning("AspectRatio component not found.  Letterboxes will not work");
        }

        // Both paddings scale with width only, so the vertical padding in pixels equals the
        // horizontal one.
        var scale = Screen.width * m_edgeOuter;
        var scaleInner = Screen.width * m_edgeInner;

        // ScreenToWorldPoint takes z as the distance in front of the camera. The letterbox offset
        // pulls each corner inward, so bars count as off-screen.
        Vector3 bottomLeft = camera.ScreenToWorldPoint(new Vector3(scale + letterboxOffset.x, scale + letterboxOffset.y, distanceExtents));

        m_bottomLeftPadded = bottomLeft;

        Vector3 bottomLeftInner = camera.ScreenToWorldPoint(new Vector3(scaleInner + letterboxOffset.x, scaleInner + letterboxOffset.y, distanceExtents));

        m_bottomLeftPaddedInner = bottomLeftInner;

        Vector3 bottomLeftScreen = camera.ScreenToWorldPoint(new Vector3(0 + letterboxOffset.x, 0 + letterboxOffset.y, distanceExtents));

        m_bottomLeftScreen = bottomLeftScreen;

        var px = Screen.width;
        var py = Screen.height;

        Vector3 topRight = camera.ScreenToWorldPoint(new Vector3(px - scale - letterboxOffset.x, py - scale - letterboxOffset.y, distanceExtents));

        m_topRightPadded = topRight;

        Vector3 topRightInner = camera.ScreenToWorldPoint(new Vector3(px - scaleInner - letterboxOffset.x, py - scaleInner - letterboxOffset.y, distanceExtents));
 
        m_topRightPaddedInner = topRightInner;

        Vector3 topRightScreen = camera.ScreenToWorldPoint(new Vector3(px - letterboxOffset.x, py - letterboxOffset.y, distanceExtents));

        m_topRightScreen = topRightScreen;


        // Corners are still stored without a second character, because OnDrawGizmos draws them.
        if (other == null)
        {
            return;
        }

        bool outerLeft = false;
        bool outerRight = false;
        bool outerDown = false;
        bool outerUp = false;

        bool otherOuterLeft = false;
        bool otherOuterRight = false;
        bool otherOuterDown = false;
        bool otherOuterUp = false;

        // Point-of-interest data can turn off all edge testing for this frame.
        if (!m_ignorePlayerExtents)
        {
            Collider playerCollider = (player == m_girl) ? m_girlCollider : m_foxCollider;
            Collider otherCollider = (player == m_girl) ? m_foxCollider : m_girlCollider;

            if (m_enforceXExtents)
            {
                // With else-if, a character wider than the padded frame is only ever marked off on
                // the left.
                if (playerCollider.bounds.min.x < m_bottomLeftPadded.x)
                {
                    outerLeft = true;
                }
                else if (playerCollider.bounds.max.x > m_topRightPadded.x)
                {
                    outerRight = true;
                }

                if (otherCollider.bounds.min.x < m_bottomLeftPadded.x)
                {
                    otherOuterLeft = true;
                }
                else if (otherCollider.bounds.max.x > m_topRightPadded.x)
                {
                    otherOuterRight = true;
                }

                // Entering the outer band fires one event with the edge direction and sets the
                // side flag. Leaving requires the collider to lie fully inside the inner rectangle
                // on both sides, and then fires a zero-direction event.
                if (outerLeft || outerRight)
                {
                    if (!m_playerCurrentlyOffscreenX)
                    {
                        if (outerLeft)
                        {
                            // The direction is passed twice, followed by the X flag true and the Y
                            // flag false.
                            GameEventManager.Instance.FireEvent(
                                GameEvent.CameraExtentsReached,
                                this.gameObject,
                                new PlayerExtentsArgs(player, new Vector2(-1.0f, 0.0f), new Vector2(-1f, 0f), true, false)
                                );

                            m_playerCurrentlyOffscreenX = true;
                            m_lockCamExtentsXMinus1 = true;
                            m_lockCamExtentsXPlus1 = false;
                        }
                        else if (outerRight)
                        {
                            GameEventManager.Instance.FireEvent(
                                GameEvent.CameraExtentsReached,
                                this.gameObject,
                                new PlayerExtentsArgs(player, new Vector2(1.0f, 0.0f), new Vector2(1f, 0f), true, false)
                                );

                            m_playerCurrentlyOffscreenX = true;
                            m_lockCamExtentsXPlus1 = true;
                            m_lockCamExtentsXMinus1 = false;
                        }
                    }
                }
                else if (m_playerCurrentlyOffscreenX)
                {
                    if (playerCollider.bounds.min.x > m_bottomLeftPaddedInner.x)
                    {
                        if (playerCollider.bounds.max.x < m_topRightPaddedInner.x)
                        {
                            GameEventManager.Instance.FireEvent(
                                GameEvent.CameraExtentsReached,
                                this.gameObject,
                                new PlayerExtentsArgs(player, new Vector2(0.0f, 0.0f), new Vector2(0f, 0f), false, false)
                                );

                            m_playerCurrentlyOffscreenX = false;
                            m_lockCamExtentsXPlus1 = false;
                            m_lockCamExtentsXMinus1 = false;
                        }
                    }
                }

                // Same enter and exit logic for the non-active character, writing the flags with
                // the 2 suffix.
                if (otherOuterLeft || otherOuterRight)
                {
                    if (!m_otherCurrentlyOffscreenX)
                    {
                        if (otherOuterLeft)
                        {
                            GameEventManager.Instance.FireEvent(
                                GameEvent.CameraExtentsReached,
                                this.gameObject,
                                new PlayerExtentsArgs(other, new Vector2(-1.0f, 0.0f), new Vector2(-1f, 0f), true, false)
                                );

                            m_otherCurrentlyOffscreenX = true;
                            m_lockCamExtentsXMinus2 = true;
                            m_lockCamExtentsXPlus2 = false;
                        }
                        else if (otherOuterRight)
                        {
                            GameEventManager.Instance.FireEvent(
                                GameEvent.CameraExtentsReached,
                                this.gameObject,
                                new PlayerExtentsArgs(other, new Vector2(1.0f, 0.0f), new Vector2(1f, 0f), true, false)
                                );

                            m_otherCurrentlyOffscreenX = true;
                            m_lockCamExtentsXPlus2 = true;
                            m_lockCamExtentsXMinus2 = false;
                        }
                    }
                }
                else if (m_otherCurrentlyOffscreenX)
                {
                    if (otherCollider.bounds.min.x > m_bottomLeftPaddedInner.x)
                    {
                        if (otherCollider.bounds.max.x < m_topRightPaddedInner.x)
                        {
                            GameEventManager.Instance.FireEvent(
                                GameEvent.CameraExtentsReached,
                                this.gameObject,
                                new PlayerExtentsArgs(other, new Vector2(0.0f, 0.0f), new Vector2(0f, 0f), false, false)
                                );

                            m_otherCurrentlyOffscreenX = false;
                            m_lockCamExtentsXPlus2 = false;
                            m_lockCamExtentsXMinus2 = false;
                        }
                    }
                }
            }
            
            // Vertical mirror of the X tests, with Minus for the bottom edge and Plus for the top;
            // events set the Y flag instead of X.
            if (m_enforceYExtents)
            {
                if (playerCollider.bounds.min.y < m_bottomLeftPadded.y)
                {
                    outerDown = true;
                }
                else if (playerCollider.bounds.max.y > m_topRightPadded.y)
                {
                    outerUp = true;
                }

                if (otherCollider.bounds.min.y < m_bottomLeftPadded.y)
                {
                    otherOuterDown = true;
                }
                else if (otherCollider.bounds.max.y > m_topRightPadded.y)
                {
                    otherOuterUp = true;
                }

                if (outerUp || outerDown)
                {
                    if (!m_playerCurrentlyOffscreenY)
                    {
                        if (outerDown)
                        {
                            GameEventManager.Instance.FireEvent(
                                GameEvent.CameraExtentsReached,
                                this.gameObject,
                                new PlayerExtentsArgs(player, new Vector2(0.0f, -1.0f), new Vector2(0f, -1f), false, true)
                                );

                            m_playerCurrentlyOffscreenY = true;
                            m_lockCamExtentsYMinus1 = true;
                            m_lockCamExtentsYPlus1 = false;
                        }
                        else if (outerUp)
                        {
                            GameEventManager.Instance.FireEvent(
                                GameEvent.CameraExtentsReached,
                                this.gameObject,
                                new PlayerExtentsArgs(player, new Vector2(0.0f, 1.0f), new Vector2(0f, 1f), false, true)
                                );

                            m_playerCurrentlyOffscreenY = true;
                            m_lockCamExtentsYPlus1 = true;
                            m_lockCamExtentsYMinus1 = false;
                        }
                    }
                }
                else if (m_playerCurrentlyOffscreenY)
                {
                    if (playerCollider.bounds.min.y > m_bottomLeftPaddedInner.y)
                    {
                        if (playerCollider.bounds.max.y < m_topRightPaddedInner.y)
                        {
                            GameEventManager.Instance.FireEvent(
                                GameEvent.CameraExtentsReached,
                                this.gameObject,
                                new PlayerExtentsArgs(player, new Vector2(0.0f, 0.0f), new Vector2(0f, 0f), false, false)
                                );

                            m_playerCurrentlyOffscreenY = false;
                            m_lockCamExtentsYPlus1 = false;
                            m_lockCamExtentsYMinus1 = false;
                        }
                    }
                }

                // Vertical enter and exit for the non-active character, using the Y 2 flags.
                if (otherOuterUp || otherOuterDown)
                {
                    if (!m_otherCurrentlyOffscreenY)
                    {
                        if (otherOuterDown)
                        {
                            GameEventManager.Instance.FireEvent(
                                GameEvent.CameraExtentsReached,
                                this.gameObject,
                                new PlayerExtentsArgs(other, new Vector2(0.0f, -1.0f), new Vector2(0f, -1f), false, true)
                                );

                            m_otherCurrentlyOffscreenY = true;
                            m_lockCamExtentsYMinus2 = true;
                            m_lockCamExtentsYPlus2 = false;
                        }
                        else if (otherOuterUp)
                        {
                            GameEventManager.Instance.FireEvent(
                                GameEvent.CameraExtentsReached,
                                this.gameObject,
                                new PlayerExtentsArgs(other, new Vector2(0.0f, 1.0f), new Vector2(0f, 1f), false, true)
                                );

                            m_otherCurrentlyOffscreenY = true;
                            m_lockCamExtentsYPlus2 = true;
                            m_lockCamExtentsYMinus2 = false;
                        }
                    }
                }
                else if (m_otherCurrentlyOffscreenY)
                {
                    if (otherCollider.bounds.min.y > m_bottomLeftPaddedInner.y)
                    {
                        if (otherCollider.bounds.max.y < m_topRightPaddedInner.y)
                        {
                            GameEventManager.Instance.FireEvent(
                                GameEvent.CameraExtentsReached,
                                this.gameObject,
                                new PlayerExtentsArgs(other, new Vector2(0.0f, 0.0f), new Vector2(0f, 0f), false, false)
                                );

                            m_lockCamExtentsYPlus2 = false;
                            m_lockCamExtentsYMinus2 = false;
                            m_otherCurrentlyOffscreenY = false;
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Recomputes the bounding box of the tracked list, starting from opposite float extremes so
    /// the first object sets every bound.
    /// </summary>
    private void CalcMinMaxObject()
    {
        m_minPositionX = float.MaxValue;
        m_maxPositionX = float.MinValue;
        m_minPositionY = float.MaxValue;
        m_maxPositionY = float.MinValue;

        m_maxPositionXTether = float.MinValue;
        m_maxPositionYTether = float.MinValue;
        m_minPositionXTether = float.MaxValue;
        m_minPositionYTether = float.MaxValue;

        for (int i = 0; i < m_dynamicOnScreen.Count; i++)
        {
            OnScreenGameObject obj = m_dynamicOnScreen[i];

            if (obj.m_deadzone != null)
            {
                Deadzone deadzone = obj.m_deadzone;

                // A tethered deadzone widens only the Tether bounds, so it affects zoom but not
                // the centre the look-at is taken from; m_overrideTether turns this off.
                bool useTether = false;

                if (deadzone.m_useTether && !m_overrideTether)
                {
                    useTether = true;
                }

                Vector3 deadPos = deadzone.DeadzonePosition;

                CharacterAnimBase animCtrl = obj.m_gameObject == m_girl ? (CharacterAnimBase)m_girlAnim : (CharacterAnimBase)m_foxAnim;

                // The Min and Max objects are recorded from the Tether comparisons for deadzones.
                if (deadPos.x < m_minPositionXTether)
                {
                    m_minPositionXTether = deadPos.x;
                    m_minObjectX = obj.m_gameObject;
                }

                if (deadPos.x < m_minPositionX && !useTether)
                {
                    m_minPositionX = deadPos.x;
                }

                if (deadPos.x > m_maxPositionXTether)
                {
                    m_maxPositionXTether = deadPos.x;
                    m_maxObjectX = obj.m_gameObject;
                }

                if (deadPos.x > m_maxPositionX && !useTether)
                {
                    m_maxPositionX = deadPos.x;
                }

                if (deadPos.y < m_minPositionYTether)
                {
                    m_minPositionYTether = deadPos.y;
                    m_minObjectY = obj.m_gameObject;
                }

                if (deadPos.y < m_minPositionY && !useTether)
                {
                    m_minPositionY = deadPos.y;
                }

                if (deadPos.y > m_maxPositionYTether)
                {
                    m_maxPositionYTether = deadPos.y;
                    m_maxObjectY = obj.m_gameObject;
                }
            

                if (deadPos.y > m_maxPositionY && !useTether)
                {
                    m_maxPositionY = deadPos.y;
                }
            }
            else if (obj.m_collider != null)
            {
                // Colliders use their bounds, so a large object reaches further than its pivot;
                // each new extreme sets both the plain and the Tether value.
                Collider col = obj.m_collider;

                if (col.bounds.min.x < m_minPositionX)
                {
                    m_minPositionX = col.bounds.min.x;
                    m_minObjectX = obj.m_gameObject;
                    m_minPositionXTether = m_minPositionX;
                }

                if (col.bounds.max.x > m_maxPositionX)
                {
                    m_maxPositionX = col.bounds.max.x;
                    m_maxObjectX = obj.m_gameObject;
                    m_maxPositionXTether = m_maxPositionX;
                }

                if (col.bounds.min.y < m_minPositionY)
                {
                    m_minPositionY = col.bounds.min.y;
                    m_minObjectY = obj.m_gameObject;
                    m_minPositionYTether = m_minPositionY;
                }

                if (col.bounds.max.y > m_maxPositionY)
                {
                    m_maxPositionY = col.bounds.max.y;
                    m_maxObjectY = obj.m_gameObject;
                    m_maxPositionYTether = m_maxPositionY;
                }
            }
            else if (obj.m_transform != null)
            {
                // Transform-only objects count as single points.
                Transform trans = obj.m_transform;

                if (trans.position.x < m_minPositionX)
                {
                    m_minPositionX = trans.position.x;
                    m_minObjectX = obj.m_gameObject;
                    m_minPositionXTether = m_minPositionX;
                }

                if (trans.position.x > m_maxPositionX)
                {
                    m_maxPositionX = trans.position.x;
                    m_maxObjectX = obj.m_gameObject;
                    m_maxPositionXTether = m_maxPositionX;
                }

                if (trans.position.y < m_minPositionY)
                {
                    m_minPositionY = trans.position.y;
                    m_minObjectY = obj.m_gameObject;
                    m_minPositionYTether = m_minPositionY;
                }

                if (trans.position.y > m_maxPositionY)
                {
                    m_maxPositionY = trans.position.y;
                    m_maxObjectY = obj.m_gameObject;
                    m_maxPositionYTether = m_maxPositionY;
                }
            }
        }
    }

    /// <summary>
    /// The two characters are toggled through their bound flags rather than listed; any other
    /// object is appended with its collider, deadzone and transform, and adding it twice gives two
    /// entries.
    /// </summary>
    public void AddBoundedObject(GameObject go)
    {
        if (go == PlayerManager.GetPlayer(ActorType.Girl))
        {
            m_boundGirlPlayer = true;
        }
        else if (go == PlayerManager.GetPlayer(ActorType.Companion))
        {
            m_boundCompanionPlayer = true;
        }
        else
        {
            OnScreenGameObject obj = new OnScreenGameObject();
            obj.m_gameObject = go;
            obj.m_collider = go.collider;
            obj.m_deadzone = go.GetComponent<Deadzone>();
            obj.m_transform = go.transform;
            m_keepOnScreen.Add(obj);
        }
    }

    /// <summary>
    /// Characters are unbound by flag. For other objects the loop looks for the entry whose
    /// GameObject matches go, and one entry is removed per call.
    /// </summary>
    public void RemoveBoundedObject(GameObject go)
    {
        if (go == PlayerManager.GetPlayer(ActorType.Girl))
        {
            m_boundGirlPlayer = false;
        }
        else if (go == PlayerManager.GetPlayer(ActorType.Companion))
        {
            m_boundCompanionPlayer = false;
        }
        else if (m_keepOnScreen.Count > 0)
        {
            OnScreenGameObject obj = m_keepOnScreen[0];

            for (int i = 0; i < m_keepOnScreen.Count; i++)
            {
                if (m_keepOnScreen[i].m_gameObject == go)
                {
                    obj = m_keepOnScreen[i];
                    break;
                }
            }

            m_keepOnScreen.Remove(obj);
        }
    }

    /// <summary>
    /// Moves the look-at toward points of interest that apply, and sets zoom heights, the
    /// minimum-distance override and edge ignoring as side effects. Without a point system it
    /// returns the input and leaves last frame's values in place.
    /// </summary>
    public Vector3 LookatPOI(Vector3 initialLookat, CharacterAnimBase animCtrl)
    {
        var pois = Game.Acquire<PointOfInterestSystem>();

        if ( pois == null )
            return initialLookat;

        m_pois.Clear();

        // Reset every call, so these values only last while a point keeps applying.
        m_maxPoiInfluence = 0f;
        m_poiHeights = 0.0f;
        m_minDistanceOverride = false;
        m_ignorePlayerExtents = false;

        float smoothingFactor = 1f;

        if (!m_ignorePointsofInterest)
        {
            m_pois.Clear();

            if (pois.GetPointInfluence(initialLookat, m_pois) && m_pois != null && m_pois.Count > 0)
			{
                Vector3 newLookat = initialLookat;

                for (int i = 0; i < m_pois.Count; i++)
                {
                    PointOfInterest poi = m_pois[i];

                    // State filters: a point is skipped unless the active character's slide, fall
                    // and dangle states match what it requires.
                    if ( poi.m_mustBeSliding && !animCtrl.IsInSlideState() )
                    {
                        continue;
                    }

                    if (poi.m_mustBeNotSliding && animCtrl.IsInSlideState() )
                    {
                        continue;
                    }

                    if ( poi.m_mustBeFalling && !animCtrl.IsFalling )
                    {
                        continue;
                    }

                    if ( poi.m_mustBeNotFalling && animCtrl.IsFalling )
                    {
                        continue;
                    }

                    if ( poi.m_mustBeHangingFromTop && ( !animCtrl.IsInDangleState() || !animCtrl.EnteredDangleFromAbove ) )
                    {
                        continue;
                    }

                    if ( poi.m_mustBeHangingFromBottom && ( !animCtrl.IsInDangleState() || animCtrl.EnteredDangleFromAbove ) )
                    {
                        continue;
                    }

                    // Cover and wind-grab points apply only to the girl and force the
                    // minimum-distance override; for the companion they are always skipped.
                    if ( animCtrl == m_girlAnim )
                    {
                        if ( poi.m_mustBeCovering )
                        {
                            if (!m_girlAnim.IsInCoverState())
                            {
                                continue;
                            }

                            m_minDistanceOverride = true;
                        }

                        if ( poi.m_mustBeWindGrabbing )
                        {
                            if ( !m_girlAnim.IsInWindGrabState())
                            {
                                continue;
                            }

                            m_minDistanceOverride = true;
                        }
                    }
                    else
                    {
                        if (poi.m_mustBeCovering)
                        {
                            continue;
                        }

                        if ( poi.m_mustBeWindGrabbing )
                        {
                            continue;
                        }
                    }

                    Vector3 focusPos = poi.GetFocusPosition();

                    float percent = poi.GetPercentage(initialLookat);

                    // The point with the highest influence decides whether edges are ignored.
                    if (percent > m_maxPoiInfluence)
                    {
                        m_maxPoiInfluence = percent;
                        m_ignorePlayerExtents = poi.m_ignorePlayerExtents;
                    }

                    // Pulls are applied one after another, so order matters. From x 0, a point at
                    // 10 with 0.3 moves it to 3; a next point at 0 with 0.5 brings it to 1.5.
                    if (poi.m_affectX)
                    {
                        newLookat.x = Mathf.Lerp(newLookat.x, focusPos.x, Mathf.Clamp(percent, 0, 1));
                    }
                    

                    if (poi.m_affectY)
                    {
                        newLookat.y = Mathf.Lerp(newLookat.y, focusPos.y, Mathf.Clamp(percent, 0, 1));
                    }

                    // Zoom units scale with influence: 8 units at 0.5 gives 4. Once the override
                    // is on, each later applying point sets its raw units instead of the largest.
                    float heightInfluenceMax = Mathf.Lerp(0, poi.m_zoomExtentUnits, Mathf.Clamp(percent, 0, 1));

                    if (m_minDistanceOverride)
                    {
                        m_poiHeights = poi.m_zoomExtentUnits;
                    }
                    else if (heightInfluenceMax > m_poiHeights)
                    {
                        m_poiHeights = heightInfluenceMax;
                    }

                    if (percent > 0)
                    {
                        smoothingFactor = poi.m_smoothingFactor;
                    }
                }

                // Only x and y change; z keeps the input value.
                initialLookat.x = newLookat.x;
                initialLookat.y = newLookat.y;
            }
        }

        return initialLookat;
    }

    /// <summary>
    /// Zeroes every field, which also arms the zero-marker checks in Update and
    /// CalculateFinalLookat.
    /// </summary>
    private void ResetOffset(ref CameraOffset co )
    {
        co.m_lookat = Vector3.zero;

        co.m_offsetLookat = Vector3.zero;
        co.m_offsetLookatLock = Vector3.zero;
        co.m_offsetPosition = Vector3.zero;
        co.m_offsetPositionLock = Vector3.zero;
        co.m_offsetRotation = Vector3.zero;
        co.m_offsetRotationLock = Vector3.zero;
        co.m_poiInfluence = Vector3.zero;
    }

    /// <summary>
    /// The references are stored even when null, so Update sees the gap, logs and retries.
    /// Components are only fetched when both characters exist.
    /// </summary>
    public void InitPlayers(GameObject girl, GameObject fox)
    {
        m_girl = girl;
        m_fox = fox;

        if (girl == null || fox == null)
            return;

        m_girlAnim = girl.GetComponent<GirlAnimController>();
        m_foxAnim = fox.GetComponent<CharacterAnimBase>();

        m_girlDeadzone = girl.GetComponent<Deadzone>();
        m_foxDeadzone = fox.GetComponent<Deadzone>();

        m_girlCollider = girl.transform.collider;
        m_foxCollider = fox.transform.collider;
    }

    /// <summary>
    /// Returns the camera to a fresh state. The zero markers make the next Update snap instead of
    /// blend, all locks and timers are cleared, and the splines are found again by UUID from
    /// RestoreSupport.
    /// </summary>
    public void DynamicSetup()
    {
        ResetOffset(ref m_offset);
        ResetOffset(ref m_extentsOffset);
        ResetOffset(ref m_lerpedOffset);
        
        m_prevLookat = Vector3.zero;
        m_currLerpedLookat = Vector3.zero;

        m_prevDistance = 0;

        m_lockedTransitionTimer.StopTiming();
        m_lockedCameraTimerX.StopTiming();
        m_lockedCameraTimerY.StopTiming();

        if (!String.IsNullOrEmpty(m_minYSplineUUID))
        {
            GameObject minYSplineUUID = RestoreSupport.GetUniqueGameObject(m_minYSplineUUID);

            if (minYSplineUUID != null)
            {
                m_minYSpline = minYSplineUUID.GetComponent<PathGuide>();
            }
            else
            {
                Logging.LogError("[UUID] ID: " + m_minYSplineUUID + " can not be found in restore support.");
            }
        }

        if (!String.IsNullOrEmpty(m_cameraSplineUUID))
        {
            GameObject camSplineUUID = RestoreSupport.GetUniqueGameObject(m_cameraSplineUUID);

            if (camSplineUUID != null)
            {
                m_cameraSpline = camSplineUUID.GetComponent<PathGuide>();
            }
            else
            {
                Logging.LogError("[UUID] ID: " + m_cameraSplineUUID + " can not be found in restore support.");
            }
        }

        // Writes the fields directly rather than through the properties, so no reset events fire
        // here.
        m_enforceXExtents = true;
        m_enforceYExtents = true;
        m_lockCamExtentsYPlus1 = false;
        m_lockCamExtentsYPlus2 = false;
        m_lockCamExtentsYMinus1 = false;
        m_lockCamExtentsYMinus2 = false;
        m_lockCamExtentsXPlus1 = false;
        m_lockCamExtentsXPlus2 = false;
        m_lockCamExtentsXMinus1 = false;
        m_lockCamExtentsXMinus2 = false;
    }

    public bool ExtentsLocked
    {
        get
        {
            return m_pauseCameraRamping;
        }
        set
        {
            m_pauseCameraRamping = value;
        }
    }

    /// <summary>
    /// Resets only when the game state reports at least one character; the snap itself happens in
    /// the next Update.
    /// </summary>
    public void MoveToPlayer()
    {
        GameObject[] players;
        GameObjectSingleton<GamestateManager>.Instance.GetPlayers(out players);

        if (players.Length < 1)
        {
            return;
        }

        DynamicSetup();
    }

    public bool EnforceXExtents
    {
        get { 
            return m_enforceXExtents; 
        }
        // Turning enforcement off clears the X lock flags and fires zero-direction events for both
        // characters, so listeners drop their edge state. Turning it on fires nothing.
        set { 
            m_enforceXExtents = value;

            if (!m_enforceXExtents)
            {
                m_lockCamExtentsXPlus1 = false;
                m_lockCamExtentsXPlus2 = false;
                m_lockCamExtentsXMinus1 = false;
                m_lockCamExtentsXMinus2 = false;

                GameObject activePlayer = GameObjectSingleton<GamestateManager>.Instance.GetActivePlayer();

                GameEventManager.Instance.FireEvent(
                          GameEvent.CameraExtentsReached,
                          this.gameObject,
                          new PlayerExtentsArgs(activePlayer, new Vector2(0f, 0f), new Vector2(0f, 0f), false, false)
                          );

                GameObject inActivePlayer = GameObjectSingleton<GamestateManager>.Instance.GetInactivePlayer();

               if ( inActivePlayer != null )
                {
                    GameEventManager.Instance.FireEvent(
                                  GameEvent.CameraExtentsReached,
                                  this.gameObject,
                                  new PlayerExtentsArgs(inActivePlayer, new Vector2(0f, 0f), new Vector2(0f, 0f), false, false)
                                  );
                }

            }
        }
    }

    public bool EnforceYExtents
    {
        get { 
            return m_enforceYExtents; 
        }
        // Vertical counterpart: clears the Y lock flags and fires the same zero-direction events
        // when turned off.
        set
        {
            m_enforceYExtents = value;

            if (!m_enforceYExtents)
            {
                m_lockCamExtentsYPlus1 = false;
                m_lockCamExtentsYPlus2 = false;
                m_lockCamExtentsYMinus1 = false;
                m_lockCamExtentsYMinus2 = false;

                GameObject activePlayer = GameObjectSingleton<GamestateManager>.Instance.GetActivePlayer();

                GameEventManager.Instance.FireEvent(
                          GameEvent.CameraExtentsReached,
                          this.gameObject,
                          new PlayerExtentsArgs(activePlayer, new Vector2(0f, 0f), new Vector2(0f, 0f), false, false)
                          );

                GameObject inActivePlayer = GameObjectSingleton<GamestateManager>.Instance.GetInactivePlayer();

                if (inActivePlayer != null)
                {
                    GameEventManager.Instance.FireEvent(
                                  GameEvent.CameraExtentsReached,
                                  this.gameObject,
                                  new PlayerExtentsArgs(inActivePlayer, new Vector2(0f, 0f), new Vector2(0f, 0f), false, false)
                                  );
                }
            }
        }
    }

    /// <summary>
    /// Write-only; with false, Update returns at once.
    /// </summary>
    public bool Follow 
    { set { m_follow = value; } }

    /// <summary>
    /// Also read by LockExtentsX/Y, CheckScreenExtents and DrawCameraOffsets, which change their
    /// behaviour in compute-only mode.
    /// </summary>
    public bool CalculateValuesOnly
    {
        set { m_calcValuesOnly = value; }
        get { return m_calcValuesOnly; }
    }

    public Vector3 PositionDynamic
    {
        get { return m_dynamicPosition; }
    }

    public Quaternion RotationDynamic
    {
        get { return m_dynamicRotation; }
    }

    public Vector3 LookatDynamic
    {
        get { return m_dynamicLookat; }
    }

    public Vector3 CenterCameraWorld
    {
        get
        {
            return camera.ScreenToWorldPoint(new Vector3(Screen.width / 2, Screen.height / 2, 0));
        }
    }

    /// <summary>
    /// Reports the lock flags for the given character: the 1 set if it is active, otherwise the 2
    /// set. With only XPlus1 set, args gets (1,0) and an X flag of true, and the method returns
    /// true.
    /// </summary>
    public bool CameraExtentsViolated(CharacterAnimBase anim, ref PlayerExtentsArgs args)
    {
        GameObject active = GameObjectSingleton<GamestateManager>.Instance.GetActivePlayer();

        PlayerExtentsArgs violatedArgs;

        if (active == anim.gameObject)
        {
            Vector2 leftRight = new Vector2(0f, 0f);
            leftRight.x = m_lockCamExtentsXPlus1 ? 1 : (m_lockCamExtentsXMinus1 ? -1 : 0);
            leftRight.y = m_lockCamExtentsYPlus1 ? 1 : (m_lockCamExtentsYMinus1 ? -1 : 0);

            violatedArgs = new PlayerExtentsArgs(anim.gameObject, leftRight, leftRight, m_lockCamExtentsXPlus1 || m_lockCamExtentsXMinus1, m_lockCamExtentsYPlus1 || m_lockCamExtentsYMinus1);
            args = violatedArgs;

            return m_lockCamExtentsXPlus1 || m_lockCamExtentsXMinus1 || m_lockCamExtentsYPlus1 || m_lockCamExtentsYMinus1;
        }
        else
        {
            Vector2 leftRight = new Vector2(0f, 0f);
            leftRight.x = m_lockCamExtentsXPlus2 ? 1 : (m_lockCamExtentsXMinus2 ? -1 : 0);
            leftRight.y = m_lockCamExtentsYPlus2 ? 1 : (m_lockCamExtentsYMinus2 ? -1 : 0);

            violatedArgs = new PlayerExtentsArgs(anim.gameObject, leftRight, leftRight, m_lockCamExtentsXPlus2 || m_lockCamExtentsXMinus2, m_lockCamExtentsYPlus2 || m_lockCamExtentsYMinus2);
            args = violatedArgs;
            return m_lockCamExtentsXPlus2 || m_lockCamExtentsXMinus2 || m_lockCamExtentsYPlus2 || m_lockCamExtentsYMinus2;
        }
    }

    private bool AnyExtentViolated()
    {
        return m_lockCamExtentsXPlus1 || m_lockCamExtentsXMinus1 || m_lockCamExtentsYPlus1 || m_lockCamExtentsYMinus1 ||
            m_lockCamExtentsXPlus2 || m_lockCamExtentsXMinus2 || m_lockCamExtentsYPlus2 || m_lockCamExtentsYMinus2;
    }

    /// <summary>
    /// A change of active character swaps which character the 1 and 2 flags mean, so all flags and
    /// off-screen states are cleared and zero events are fired for both characters before the next
    /// edge test.
    /// </summary>
    private void OnGameEvent(GameEvent evt, GameObject obj, GameEventArgs args)
    {
        switch (evt)
        {
            case GameEvent.GirlIsActivePlayer:
            case GameEvent.CompanionIsActivePlayer:

                GameObject activePlayer = GameObjectSingleton<GamestateManager>.Instance.GetActivePlayer();

                if (activePlayer == null)
                {
                    return;
                }
                // reset the extents on a switch
                GameEventManager.Instance.FireEvent(
                                          GameEvent.CameraExtentsReached,
                                          this.gameObject,
                                          new PlayerExtentsArgs(activePlayer, new Vector2(0f, 0f), new Vector2(0f, 0f), false, false)
                                          );

                GameObject inActivePlayer = GameObjectSingleton<GamestateManager>.Instance.GetInactivePlayer();

                if (inActivePlayer != null )
                {
                    GameEventManager.Instance.FireEvent(
                                  GameEvent.CameraExtentsReached,
                                  this.gameObject,
                                  new PlayerExtentsArgs(inActivePlayer, new Vector2(0f, 0f), new Vector2(0f, 0f), false, false)
                                  );
                }
        
                m_lockCamExtentsYPlus1 = false;
                m_lockCamExtentsYPlus2 = false;
                m_lockCamExtentsYMinus1 = false;
                m_lockCamExtentsYMinus2 = false;
                m_lockCamExtentsXPlus1 = false;
                m_lockCamExtentsXPlus2 = false;
                m_lockCamExtentsXMinus1 = false;
                m_lockCamExtentsXMinus2 = false;


                m_otherCurrentlyOffscreenX = false;
                m_otherCurrentlyOffscreenY = false;
                m_playerCurrentlyOffscreenX = false;
                m_playerCurrentlyOffscreenY = false;
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// Draws a title and eight offset rows of 18 pixels each and returns the y below them: starting
    /// at 10 it returns 172. Black text marks compute-only mode and green the highlighted set.
    /// </summary>
    private float DrawCameraOffsets(string title, CameraOffset os, float y, bool highlight)
    {
        if ( CalculateValuesOnly )
        {
            GUI.color = Color.black;
        }
        else if ( highlight )
        {
            GUI.color = Color.green;
        }
        else
        {
            GUI.color = Color.white;
        }

        GUIStyle redStyle = new GUIStyle();
        redStyle.normal.textColor = Color.red;

        float wide = 400;
        float height = 18.0f;
        float xOfs = 10;

        GUI.Label(new Rect(xOfs, y, wide, height), title);
        y += height;
        GUI.Label(new Rect(xOfs, y, wide, height), "OffsetPosition: " + os.m_offsetPosition);
        y += height;
        GUI.Label(new Rect(xOfs, y, wide, height), "OffsetLookat: " + os.m_offsetLookat);
        y += height;
        GUI.Label(new Rect(xOfs, y, wide, height), "OffsetRotation: " + os.m_offsetRotation);
        y += height;
        GUI.Label(new Rect(xOfs, y, wide, height), "OffsetPosition (CES): " + os.m_offsetPositionLock);
        y += height;
        GUI.Label(new Rect(xOfs, y, wide, height), "OffsetLookat (CES): " + os.m_offsetLookatLock);
        y += height;
        GUI.Label(new Rect(xOfs, y, wide, height), "OffsetRotation (CES): " + os.m_offsetRotationLock);
        y += height;
        GUI.Label(new Rect(xOfs, y, wide, height), "POI Influence Point: " + os.m_poiInfluence);
        y += height;
        GUI.Label(new Rect(xOfs, y, wide, height), "Lookat: " + os.m_lookat);
        y += height;

        return y;
    }

    /// <summary>
    /// Editor debug view: red is the raw centre, blue the point-of-interest pull, yellow the final
    /// look-at, and the rectangles are drawn at the look-at depth.
    /// </summary>
    void OnDrawGizmos()
    {
        if (!gameObject.activeSelf)
        {
            return;
        }

        if (Camera.current.orthographic)
        {
            return;
        }

        Gizmos.color = Color.red;
        Gizmos.DrawSphere(m_lookAtRaw, 0.1f);
        Gizmos.color = Color.green;

        // The point-of-interest sample and the resulting point are only drawn while some point
        // applied.
        if (m_maxPoiInfluence > 0)
        {
            Gizmos.color = Color.blue;
            Gizmos.DrawSphere(m_lerpedOffset.m_poiInfluence, 0.14f);
            Gizmos.DrawLine(m_lerpedOffset.m_poiInfluence, m_lookAtPoi);
            Gizmos.DrawSphere(m_lookAtPoi, 0.07f);
        }

        if ( m_lerpedOffset.m_offsetPosition != Vector3.zero )
        {
            Gizmos.color = Color.red;
            Gizmos.DrawSphere(m_lerpedOffset.m_lookat, 0.14f);
            Gizmos.DrawLine(m_lerpedOffset.m_lookat, m_lerpedOffset.m_lookat + m_lerpedOffset.m_offsetPosition);
            Gizmos.DrawSphere(m_lerpedOffset.m_lookat + m_lerpedOffset.m_offsetPosition, 0.07f);
        }
        
        if ( m_lerpedOffset.m_offsetLookat != Vector3.zero )
        {
            Gizmos.color = Color.cyan;
            Gizmos.DrawSphere(m_lerpedOffset.m_lookat, 0.14f);
            Gizmos.DrawLine(m_lerpedOffset.m_lookat, m_lerpedOffset.m_lookat + m_lerpedOffset.m_offsetLookat);
            Gizmos.DrawSphere(m_lerpedOffset.m_lookat + m_lerpedOffset.m_offsetLookat, 0.07f);
        }
        
        if ( m_lerpedOffset.m_offsetRotation != Vector3.zero )
        {
            Gizmos.color = Color.green;
            Gizmos.DrawSphere(m_lerpedOffset.m_lookat, 0.14f);
            Gizmos.DrawLine(m_lerpedOffset.m_lookat, m_lerpedOffset.m_lookat + m_lerpedOffset.m_offsetRotation);
            Gizmos.DrawSphere(m_lerpedOffset.m_lookat + m_lerpedOffset.m_offsetRotation, 0.07f);
        }

        Gizmos.color = Color.yellow;
        Gizmos.DrawSphere(m_dynamicLookat, 0.16f);

        Gizmos.color = Color.white;

        // The white sphere shows the raw centre moved by the x and y of the position offset.
        Vector3 panOffsetPos = m_lerpedOffset.m_offsetPosition;
        panOffsetPos.z = 0.0f;
        Gizmos.DrawSphere(panOffsetPos + m_lookAtRaw, 0.18f);

        float zDistanceTotal = m_dynamicLookat.z;

        // The outer padded rectangle is drawn as magenta bottom and right sides with red top and
        // left sides, and the inner rectangle in yellow.
        Gizmos.color = Color.magenta;
        Gizmos.DrawLine(new Vector3(m_bottomLeftPadded.x, m_bottomLeftPadded.y, zDistanceTotal),
            new Vector3(m_topRightPadded.x, m_bottomLeftPadded.y, zDistanceTotal));
        Gizmos.DrawLine(new Vector3(m_topRightPadded.x, m_bottomLeftPadded.y, zDistanceTotal),
            new Vector3(m_topRightPadded.x, m_topRightPadded.y, zDistanceTotal));

        Gizmos.color = Color.yellow;
        Gizmos.DrawLine(new Vector3(m_bottomLeftPaddedInner.x, m_bottomLeftPaddedInner.y, zDistanceTotal),
            new Vector3(m_topRightPaddedInner.x, m_bottomLeftPaddedInner.y, zDistanceTotal));
        Gizmos.DrawLine(new Vector3(m_topRightPaddedInner.x, m_bottomLeftPaddedInner.y, zDistanceTotal),
            new Vector3(m_topRightPaddedInner.x, m_topRightPaddedInner.y, zDistanceTotal));

        Gizmos.color = Color.red;
        Gizmos.DrawLine(new Vector3(m_topRightPadded.x, m_topRightPadded.y, zDistanceTotal),
            new Vector3(m_bottomLeftPadded.x, m_topRightPadded.y, zDistanceTotal));
        Gizmos.DrawLine(new Vector3(m_bottomLeftPadded.x, m_topRightPadded.y, zDistanceTotal),
            new Vector3(m_bottomLeftPadded.x, m_bottomLeftPadded.y, zDistanceTotal));

        Gizmos.color = Color.yellow;
        Gizmos.DrawLine(new Vector3(m_topRightPaddedInner.x, m_topRightPaddedInner.y, zDistanceTotal),
            new Vector3(m_bottomLeftPaddedInner.x, m_topRightPaddedInner.y, zDistanceTotal));
        Gizmos.DrawLine(new Vector3(m_bottomLeftPaddedInner.x, m_topRightPaddedInner.y, zDistanceTotal),
            new Vector3(m_bottomLeftPaddedInner.x, m_bottomLeftPaddedInner.y, zDistanceTotal));

        // The unpadded screen rectangle: cyan bottom and right sides, blue top and left sides.
        Gizmos.color = Color.cyan;
        Gizmos.DrawLine(new Vector3(m_bottomLeftScreen.x, m_bottomLeftScreen.y, zDistanceTotal),
            new Vector3(m_topRightScreen.x, m_bottomLeftScreen.y, zDistanceTotal));
        Gizmos.DrawLine(new Vector3(m_topRightScreen.x, m_bottomLeftScreen.y, zDistanceTotal),
            new Vector3(m_topRightScreen.x, m_topRightScreen.y, zDistanceTotal));

        Gizmos.color = Color.blue;
        Gizmos.DrawLine(new Vector3(m_topRightScreen.x, m_topRightScreen.y, zDistanceTotal),
            new Vector3(m_bottomLeftScreen.x, m_topRightScreen.y, zDistanceTotal));
        Gizmos.DrawLine(new Vector3(m_bottomLeftScreen.x, m_topRightScreen.y, zDistanceTotal),
            new Vector3(m_bottomLeftScreen.x, m_bottomLeftScreen.y, zDistanceTotal));
    }
}
