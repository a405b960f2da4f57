/*
 * Positions and turns this camera every frame using one of five follow modes, which Update picks
 * from m_followMode. Swap and MidPoint ease the camera toward a look-at point built from the
 * active player or from the midpoint of two players, then bend it toward nearby points of
 * interest. The Zoom modes ease toward one actor. Dynamic frames both players using a velocity
 * lead, point-of-interest pull, and a distance from DynamicDistance, which can pin the camera's x
 * and fire CameraExtentsReached events when a player leaves the frame. The m_prev* fields carry
 * smoothing from frame to frame, and DynamicSetup must reseed them before Dynamic mode starts
 * cleanly.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using static MathUtils;

public class CameraBehavior : MonoBehaviour 
{
	/// <summary>
	/// Lets one actor type replace m_targetPositionOffset in UpdateSwap. Only the y and z of
	/// m_targetOffset are read, because the look-at x is recomputed afterwards.
	/// </summary>
	[System.Serializable]
	public class CustomTargetSettings
	{
		public ActorType m_actorType = ActorType.Girl;
		public Vector3 m_targetOffset = new Vector3(0, 1, 0);
	}

	/// <summary>
	/// Update switches on this value each frame. MoveToPlayer reseeds the dynamic state only in
	/// Dynamic mode.
	/// </summary>
	public enum CameraFollowMode 
	{
		Swap,
		MidPoint,
		ZoomGirl,
		ZoomFox,
		Dynamic,
	};
	
	/// <summary>
	/// Taken in Start from this GameObject. Update and OnDrawGizmos do nothing while it is null.
	/// </summary>
	private Camera m_cam;
	/// <summary>
	/// Optional. When it has a spline, the spline point's z is added to the target z in Swap and
	/// MidPoint. The first point of the spline's last segment may carry a CameraModifier, which
	/// runs against this behavior every frame.
	/// </summary>
	public PathGuide m_pathGuide;
	
	/// <summary>
	/// In Swap, chooses between pitching toward the player's head and easing back to a level
	/// forward view. ApplyMods can override it, and RevertMods at the end of UpdateMidPoint
	/// restores it.
	/// </summary>
	public bool m_pitchToTarget;
	
	/// <summary>
	/// Per-axis lerp factors, multiplied by Time.deltaTime. At 60 fps, x uses 10 × 0.0167 ≈ 0.17 of
	/// the remaining gap per frame. Mathf.Lerp clamps t to 1, so any product above 1 snaps straight
	/// to the target.
	/// </summary>
	public Vector3 m_lerpSpeed = new Vector3(10f, 1f, 10f);
	public float m_lookAheadPercentage = 15f;
	
	/// <summary>
	/// Swap and MidPoint add its y and z to the look-at target. Dynamic and MoveToPlayer add the
	/// whole vector to the camera position. Its x also shifts the locked x in DynamicDistance.
	/// </summary>
	public Vector3 m_targetPositionOffset = new Vector3(0, 1, 0);
	/// <summary>
	/// Added to the point Dynamic mode passes to LookAt.
	/// </summary>
	public Vector3 m_targetRotationOffset = new Vector3(-1, 0, 0);
	/// <summary>
	/// Slerp factor per second for the rotation in Swap, MidPoint and the Zoom modes.
	/// </summary>
	public float m_pitchSpeed = 1f;
	/// <summary>
	/// Height above the active player's pivot that Swap pitches toward when m_pitchToTarget is set.
	/// </summary>
	public float m_lookHeight = 1f;
	
	public Texture m_debugTexture;
	/// <summary>
	/// Not only a debug value. Swap and MidPoint cast a ray through screen x = width × (1 − value)
	/// at mid height. For example, 0.65 on a 1920-pixel screen gives x = 672. The angle between
	/// that ray, flattened, and the camera forward sets the sideways look-ahead.
	/// </summary>
	public float m_debugBoxWidthPercentage = 0.65f;
	public float m_debugBoxHeightPercentage = 0.85f;
	
	/// <summary>
	/// When false, Update and UpdateDynamic return at once. DynamicDistance also skips the
	/// player-extent test, because it reads Follow.
	/// </summary>
	public bool m_follow = true;

	/// <summary>
	/// When set, MidPoint pulls the target z back by the clamped secondary offset.
	/// </summary>
	public bool m_applyOffset = false;
	
	/// <summary>
	/// Together with m_nearZ, bounds that secondary offset. With the defaults it stays within [-2,
	/// 6].
	/// </summary>
	public float m_farZ = 6;
	public float m_nearZ = -2;
	
	public bool m_enablePointsOfInterest = true;

	/// <summary>
	/// Other scripts may overwrite this. The value captured in Start is kept for
	/// RestoreInitialFollowMode.
	/// </summary>
	public CameraFollowMode m_followMode;
	// this is needed as a member Vs a local because it gets overwritten by other scripts.
	// Use RestoreInitialFollowMode() to set m_followMode back to m_followInitialMode
	private CameraFollowMode m_followInitialMode;
	/// <summary>
	/// Divides the distance easing rate when Dynamic mode is not zooming out for a point of
	/// interest. Larger values make distance changes slower.
	/// </summary>
	public float m_smoothingFactor = 1.5f;

	/// <summary>
	/// Units of horizontal lead per unit of smoothed x velocity, scaled by
	/// m_forwardVelocitiyMultiplierRamp. For example, vx = 2 with ramp 1 moves the look target 2.4
	/// units ahead.
	/// </summary>
	public float m_forwardVelocitiyMultiplier = 1.2f;
	/// <summary>
	/// Framed height in multiples of the player height that DynamicDistance receives (1.5). The
	/// default 3 frames 4.5 units at the nearest distance. m_unitHeightsMax gives the furthest
	/// distance.
	/// </summary>
	public float m_unitHeightsMin = 3f;
	public float m_unitHeightsMax = 5f;
	/// <summary>
	/// Pixel inset from each side of the screen. A player whose bounds center lies past it counts
	/// as offscreen.
	/// </summary>
	public float m_edgePixels = 100f;

	/// <summary>
	/// Added twice to the framed height in DynamicDistance, so letterbox bars do not cover the
	/// players.
	/// </summary>
	public float m_letterboxHeight = 0f;

	// These offsets are for designer tweaking of the camera. They are added to the current camera position and rotation.
	public Vector3 m_cameraOffsetRotation;
	public Vector3 m_cameraOffsetPosition;
	/// <summary>
	/// Added to the Dynamic look-at point. It is also subtracted when DynamicSetup or
	/// DynamicDistance computes the locked x.
	/// </summary>
	public Vector3 m_cameraOffsetLookat;

	/// <summary>
	/// A lead offset that Dynamic mode eases in when moving right, eases in with x mirrored when
	/// moving left, and eases out otherwise. m_velocityCameraOffsetSmoothing divides the easing
	/// rate.
	/// </summary>
	public Vector3 m_velocityCameraOffsetPosition;
	public Vector3 m_velocityCameraOffsetRotation;
	public float   m_velocityCameraOffsetSmoothing = 1;

	/// <summary>
	/// Optional floor. Dynamic mode never lets the camera y fall below this spline's point near the
	/// desired position.
	/// </summary>
	public BezierCurve m_minCameraSpline;

	/// <summary>
	/// Previous-frame values that Dynamic mode eases from. DynamicSetup seeds m_prevDistance and
	/// m_prevLookAt.
	/// </summary>
	private Vector3 m_prevVelocityCameraOffsetPosition;
	private Vector3 m_prevVelocity;
	private float m_prevDistance;
	private Vector3 m_prevLookAt;
	/// <summary>
	/// Largest point-of-interest zoom extent this frame. UpdateDynamic resets it each frame, and
	/// DynamicDistance reads it.
	/// </summary>
	private float m_poiHeights;
	/// <summary>
	/// Highest curve value among the points of interest applied this frame. DynamicDistance
	/// compares it against the framed height.
	/// </summary>
	private float m_maxPoiInfluence;

	/// <summary>
	/// Copied from the most influential point of interest. When true, DynamicDistance skips the
	/// player-span test.
	/// </summary>
	private bool m_ignorePlayerExtents;
	/// <summary>
	/// Zero means unlocked. Any other value is the x that Dynamic mode pins its look target to,
	/// with velocity lead off.
	/// </summary>
	private float m_lockCamExtentsX;
	/// <summary>
	/// Remembers the last reported onscreen/offscreen state, so CameraExtentsReached fires only on
	/// transitions.
	/// </summary>
	private bool m_playerCurrentlyOffscreen;
	/// <summary>
	/// True while DynamicDistance is lengthening or has locked the view. ExtentsLocked exposes it.
	/// </summary>
	private bool m_pauseCameraRamping;
	/// <summary>
	/// Lets DynamicDistance notice a player swap and report both players onscreen again.
	/// </summary>
	private GameObject m_prevActivePlayer;
	/// <summary>
	/// Set when a cover or wind-grab point of interest applies. DynamicDistance then frames exactly
	/// m_poiHeights and ignores the min and max values.
	/// </summary>
	private bool m_minDistanceOverride;

	public List<CustomTargetSettings> m_customTargetSettings = new List<CustomTargetSettings>();
	
	/// <summary>
	/// Holds the pitch setting to restore after ApplyMods.
	/// </summary>
	private bool m_mod_pitchToTarget_Save = false;
	
	/// <summary>
	/// Swap's eased look-at. Its z is pinned to the player's z.
	/// </summary>
	private Vector3 m_lookAtPosition = new Vector3();
	
	/// <summary>
	/// Scales the horizontal lead in Dynamic mode. 1 keeps m_forwardVelocitiyMultiplier as set.
	/// </summary>
	public float m_forwardVelocitiyMultiplierRamp = 1f;
	
	public float m_velocityLookatMultiplier = 0f;
	
	/// <summary>
	/// Added to the Dynamic camera position and look-at. Both offsets are zero unless another
	/// script sets them.
	/// </summary>
	public Vector3 m_shakePositionOffset;
	public Vector3 m_shakeRotationOffset;

	/// <summary>
	/// When set, Dynamic mode computes its pose into DynamicPosition and DynamicRotation and puts
	/// the transform back unchanged.
	/// </summary>
	private bool m_calcValuesOnly;
	private Vector3 m_dynamicPosition;
	private Quaternion m_dynamicRotation;
	public Vector3 DynamicPosition { get { return m_dynamicPosition; } }
	public Quaternion DynamicRotation { get { return m_dynamicRotation; } }
	public bool CalculateValuesOnly { set { m_calcValuesOnly = value; } }
	private PointOfInterestSystem m_poiSystem;

	private bool m_overrideDynamicOffsets;

	/// <summary>
	/// Reused buffer. It is cleared before each point-of-interest query, so results do not pile up
	/// across frames.
	/// </summary>
	private List<PointOfInterest> m_pois = new List<PointOfInterest>();

	//
	// UNITY FUNCTION IMPLEMENTATIONS
	//

	void Start()
	{
		m_cam = gameObject.GetComponent<Camera>();
		// Seeds the restore value in case RevertMods runs before ApplyMods has ever been called.
		m_mod_pitchToTarget_Save = m_pitchToTarget;
		
		m_followInitialMode = m_followMode;
		
		// Swap and MidPoint use this system without a null check when points of interest are
		// enabled, so it must exist by the first frame.
		m_poiSystem = Game.Acquire<PointOfInterestSystem>();
	}

	/// <summary>
	///  Simple method that sets the current CameraFollowMode back to the
	///  mode it was set to when this script was first loaded.
	/// </summary>
	public void RestoreInitialFollowMode()
	{
		m_followMode = m_followInitialMode;
	}
	
	void Update()
	{
		if(m_cam == null)
			return;
		
		if(!m_follow)
			return;

		switch(m_followMode)
		{
			case CameraFollowMode.Swap:
				UpdateSwap();
				break;
			case CameraFollowMode.MidPoint:
				UpdateMidPoint();
				break;
			case CameraFollowMode.ZoomFox:
				ZoomToPlayer(ActorType.Companion);
				break;
			case CameraFollowMode.ZoomGirl:
				ZoomToPlayer(ActorType.Girl);
				break;
			case CameraFollowMode.Dynamic:
				UpdateDynamic();
				break;
		}
	}
	
	//
	// SWAP CAMERA BEHAVIOR
	//
	
	void UpdateSwap()
	{
		// Updates the camera to track the active player.
		GameObject activePlayer = GamestateManager.Instance.GetActivePlayer();
		// With no active player, the camera holds its last pose.
		if(activePlayer == null)
			return;
		
		Vector3 lookAtPosition = activePlayer.transform.position;

		bool hasCustomTarget = false;
		// Each setting whose actor is the active player adds its offset, so duplicate entries for
		// one actor stack.
		if (m_customTargetSettings.Count > 0)
		{
			foreach (CustomTargetSettings setting in m_customTargetSettings)
			{
				GameObject cachedActor = PlayerManager.GetPlayer(setting.m_actorType);
				if (cachedActor && cachedActor == activePlayer)
				{
					lookAtPosition.y += setting.m_targetOffset.y;
					lookAtPosition.z += setting.m_targetOffset.z;
					hasCustomTarget = true;
				}
			}
		}

		// just handle the default target
		if (!hasCustomTarget)
		{
			// The default offset applies only when no custom setting matched.
			lookAtPosition.y += m_targetPositionOffset.y;
			lookAtPosition.z += m_targetPositionOffset.z;
		}
		
		// A ray through the left part of the screen at mid height. Flattening it against the
		// camera's up axis gives a ground-plane direction to measure against forward.
		Ray rightVector = m_cam.ScreenPointToRay(new Vector3(Screen.width * (1f- m_debugBoxWidthPercentage),
		                                                     Screen.height * 0.5f,
		                                                     0));
		
		// Crossing up with the ray gives a horizontal normal. Crossing that normal with up gives
		// the ray's direction projected into the plane of the camera's up axis.
		Vector3 crossCameraCenterAndGround = Vector3.Cross(transform.up,rightVector.direction);
		crossCameraCenterAndGround.Normalize();
		
		Vector3 rayToGround = Vector3.Cross(crossCameraCenterAndGround,transform.up);
		rayToGround.Normalize();
		
		// The dot product is clamped before Acos, so rounding never produces NaN.
		float angle = Mathf.Acos(Mathf.Clamp(Vector3.Dot(transform.forward,rayToGround), -1f, 1f));
		
		float distanceToPlayer = Mathf.Abs(activePlayer.transform.position.z-transform.position.z);
		// The sideways look-ahead is tan(angle) × z distance. For example, 20° and 10 units give
		// ≈3.64 units.
		float displacement = Mathf.Tan(angle) * distanceToPlayer;
		
		// Offsets the player position by the displacement along the vector MathUtils derives from
		// up and the player's forward. Only its x is used.
		Vector3 desiredLookDirection = activePlayer.transform.position + ( MathUtils.VectorUtils.CalculateAxisAlignedForwardVector (Vector3.up, activePlayer.transform.forward) * displacement);
		
		lookAtPosition.x = desiredLookDirection.x;
		
		// POI STUFF
		float poiSmoothingFactor = 1f;
		if(m_enablePointsOfInterest)
		{
			m_pois.Clear();
			// Distances are measured from the active player, not from the look-at point.
			if(m_poiSystem.GetPointInfluence (activePlayer.transform.position, m_pois))
			{
				Vector3 newLookat = lookAtPosition;
				foreach (PointOfInterest poi in m_pois)
				{
					Vector3 focusPosition = poi.GetFocusPosition();
					Vector3 distanceVec = poi.transform.position - activePlayer.transform.position;

					float distance = 0f;
					if(poi.m_horizontalDistance)
					  distance = VectorUtils.HorizontalDistance(activePlayer.transform.position, poi.transform.position);
					else
					{
						distance = distanceVec.magnitude;
					}
					
					// Influence comes from the curve at 1 − distance / outer radius. At distance 3
					// inside a radius of 12, the curve is sampled at 0.75. At the edge it is
					// sampled at 0, and beyond the edge at negative values.
					float poiInfluence = poi.m_lerpCurve.Evaluate (1f - distance / poi.m_outerRadius);
					
					// Points of interest blend in list order, each starting from the previous
					// result. affectX and affectY then lerp that axis again. With influence 0.5, x
					// ends 75% of the way to the focus instead of 50%.
					newLookat = Vector3.Lerp(newLookat, focusPosition, Mathf.Clamp (poiInfluence, 0f, 1f));
					if(poi.m_affectX)
					  newLookat.x = Mathf.Lerp(newLookat.x, focusPosition.x, Mathf.Clamp (poiInfluence, 0f, 1f));
					
					if(poi.m_affectY)
					  newLookat.y = Mathf.Lerp(newLookat.y, focusPosition.y, Mathf.Clamp (poiInfluence, 0f, 1f));
					
					// The last point of interest in the list decides the smoothing, whatever its
					// influence.
					poiSmoothingFactor = poi.m_smoothingFactor;
				}

				// Only x and y come from the points of interest. Z stays on the player-based
				// value.
				lookAtPosition.x = newLookat.x;
				lookAtPosition.y = newLookat.y;
			}
		}
		
		// Eased by deltaTime × the point-of-interest smoothing. The z is then forced to the
		// player's z.
		m_lookAtPosition = Vector3.Lerp (m_lookAtPosition, lookAtPosition, Time.deltaTime * poiSmoothingFactor);
		m_lookAtPosition.z = activePlayer.transform.position.z;

		DebugTools.DrawWireSphere(m_lookAtPosition, 0.25f, 16, Color.yellow);
		
		// Calculate pathguide offset
		if(m_pathGuide != null && m_pathGuide.GetSpline() != null) 
		{
			// The spline point is looked up from the camera's own position.
			Vector3 splinePoint = m_pathGuide.GetSpline().CalculateSplinePointFromPosition(transform.position, false);
			
			// ask the latest segment for any camera modifiers it might have
			BezierSegment lastSegment = m_pathGuide.GetSpline().GetLastSegment();
			if(lastSegment != null)
			{
				CameraModifier m = lastSegment.m_points[0].GetComponent<CameraModifier>();
				if(m)
					m.DoWork(this);
			}

			// Adding the spline z after the points of interest keeps them from changing the
			// distance along the path.
			lookAtPosition.z += splinePoint.z;
		}
		
		Vector3 nextPosition;
		// Each axis eases separately, so vertical tracking can lag while x and z stay tight with
		// the default speeds.
		nextPosition.x = Mathf.Lerp(transform.position.x, lookAtPosition.x, Time.deltaTime * m_lerpSpeed.x);
		nextPosition.y = Mathf.Lerp(transform.position.y, lookAtPosition.y, Time.deltaTime * m_lerpSpeed.y);
		nextPosition.z = Mathf.Lerp(transform.position.z, lookAtPosition.z, Time.deltaTime * m_lerpSpeed.z);
		
		transform.position = nextPosition;
		
		if(m_pitchToTarget)
		{
			// Builds an aim from the eased position toward a point m_lookHeight above the player.
			// The rotation comes from Quaternion.LookRotation using the two derived vectors,
			// slerped by m_pitchSpeed.
			Vector3 target = activePlayer.transform.position + (Vector3.up * m_lookHeight);
			Vector3 newForward = target-nextPosition;
			newForward.Normalize();
			Vector3 newRight = Vector3.Cross(newForward, Vector3.right);
			newRight.Normalize();
			Vector3 newUp = Vector3.Cross(Vector3.right, newRight);
			transform.rotation = Quaternion.Slerp(transform.rotation, Quaternion.LookRotation(newUp, newRight), Time.deltaTime * m_pitchSpeed);
		}
		else
		{
			// Without pitch, the rotation eases back to world forward with world up.
			transform.rotation = Quaternion.Slerp(transform.rotation, Quaternion.LookRotation(Vector3.forward, Vector3.up), Time.deltaTime * m_pitchSpeed);
		}
	}
	
	//
	// 2 PLAYER MIDDLE CAMERA BEHAVIOR
	//
	
	public void MoveToPlayer()
	{
		GameObject[] players;
		GamestateManager.Instance.GetPlayers(out players);

		// No players means nothing to snap to.
		if(players.Length < 1)
			return;

		// Snaps to the first player with no easing.
		transform.position = players[0].transform.position + m_targetPositionOffset;
		
		// Dynamic mode keeps eased state, so a teleport must reseed it, or the camera would drift
		// from the old spot.
		if(m_followMode == CameraFollowMode.Dynamic)
			DynamicSetup();
	}

	void UpdateMidPoint()
	{
		// Get both player objects
		GameObject[] players;
		GamestateManager.Instance.GetPlayers(out players);
		
		// Needs exactly two players. With any other count, the camera holds.
		if(players.Length != 2)
			return;
		
		// Find the midpoint between the players
		Vector3 midPoint = Vector3.Lerp(players[0].transform.position, players[1].transform.position, 0.5f) ;

		Vector3 updatedMidPoint = midPoint;

		bool hasCustomTarget = false;

		// just handle the default target
		if (!hasCustomTarget)
		{
			updatedMidPoint.y += m_targetPositionOffset.y;
			updatedMidPoint.z += m_targetPositionOffset.z;
		}

		updatedMidPoint.x = midPoint.x;
		
		// Calculate pathguide offset
		if(m_pathGuide != null && m_pathGuide.GetSpline() != null) 
		{
			Vector3 splinePoint = m_pathGuide.GetSpline().CalculateSplinePointFromPosition(transform.position, false);
			
			// ask the latest segment for any camera modifiers it might have
			BezierSegment lastSegment = m_pathGuide.GetSpline().GetLastSegment();
			if(lastSegment != null)
			{
				CameraModifier m = lastSegment.m_points[0].GetComponent<CameraModifier>();
				if(m)
					m.DoWork(this);
			}
			
			updatedMidPoint.z += splinePoint.z;
		}

		// Same ground-projected ray as Swap, but with the width percentage clamped to [0, 1].
		Ray rightVector = m_cam.ScreenPointToRay(new Vector3(Screen.width * (1f- Mathf.Clamp(m_debugBoxWidthPercentage, 0f, 1f)),
		                                                     Screen.height * 0.5f,
		                                                     0));
		Vector3 crossCameraCenterAndGround = Vector3.Cross(transform.up,rightVector.direction);
		crossCameraCenterAndGround.Normalize();
		Vector3 rayToGround = Vector3.Cross(crossCameraCenterAndGround,transform.up);
		rayToGround.Normalize();
		
		// Find the distance between the midpoint and the camera position.
		float midpointToCameraDistance = Vector3.Distance(m_cam.transform.position, midPoint);

		// Project the mid point onto the ground from the camera...
		float angle = Mathf.Acos(Mathf.Clamp(Vector3.Dot(transform.forward,rayToGround), -1f, 1f));
		
		// Get the displacement in the x axis from the camera forward ray to the projected point on the ground.
		float displacement = Mathf.Tan(angle);
		// The sideways offset at the midpoint's distance. For example, tan(20°) × 10 ≈ 3.64.
		float horiziontalToMidpointOffset = midpointToCameraDistance * displacement;
		
		// Spin up a vector to the player that is the camera's up vector and the magnitude is the offset.
		Vector3 playerPosition = players[0].transform.position;
		playerPosition.y += m_targetPositionOffset.y;
		Vector3 playerToMidpointOffsetVector = playerPosition - midPoint;
		float horizontalPlayerToMidpointOffset = horiziontalToMidpointOffset;
		
		// The point that distance straight ahead of the camera, shifted right by that offset.
		Vector3 intersectionPoint = m_cam.transform.position + (m_cam.transform.forward * midpointToCameraDistance) + (m_cam.transform.right * horiziontalToMidpointOffset);
		Vector3 projectionPlaneRight = m_cam.transform.right * (playerToMidpointOffsetVector.magnitude - horizontalPlayerToMidpointOffset);

		// theta = π/2 − angle, so tan(theta) is the cotangent of the ray angle. For example, 20°
		// gives theta 70° and a factor of about 2.75.
		float theta = Mathf.PI - (Mathf.PI / 2f + angle);
		float secondaryIntersectionDisplacement = Mathf.Tan(theta);
		
		// The part of the player-to-midpoint span beyond the sideways offset, turned into forward
		// distance by that factor. A negative remainder gives a negative offset.
		float secondaryHorizontalOffset = (playerToMidpointOffsetVector.magnitude - horizontalPlayerToMidpointOffset) * secondaryIntersectionDisplacement;

		Vector3 desiredPosition = intersectionPoint + projectionPlaneRight + (m_cam.transform.forward * (secondaryHorizontalOffset));
		
		DebugTools.DrawWireSphere(desiredPosition, 0.25f, 16, Color.yellow);

		// The clamp keeps the z pull-back inside the designer range, whatever the geometry yields.
		float newForwardZ = Mathf.Clamp(secondaryHorizontalOffset, m_nearZ, m_farZ);
		
		if(m_applyOffset)
			updatedMidPoint.z -= newForwardZ;
		
		// POI STUFF
		if(m_enablePointsOfInterest)
		{
			m_pois.Clear();
			// Points of interest are measured from the active player, even though the target is
			// the midpoint.
			GameObject activePlayer = GamestateManager.Instance.GetActivePlayer();
			if(m_poiSystem.GetPointInfluence(activePlayer.transform.position, m_pois))
			{
				Vector3 newLookat = updatedMidPoint;
				foreach (PointOfInterest poi in m_pois)
				{
					Vector3 focusPosition = poi.GetFocusPosition();
					Vector3 distanceVec = poi.transform.position - activePlayer.transform.position;
					
					float distance = 0f;
					if(poi.m_horizontalDistance)
						distance = VectorUtils.HorizontalDistance(activePlayer.transform.position, poi.transform.position);
					else
					{
						distance = distanceVec.magnitude;
					}
					
					float poiInfluence = poi.m_lerpCurve.Evaluate (1f - distance / poi.m_outerRadius);
					
					newLookat = Vector3.Lerp(newLookat, focusPosition, Mathf.Clamp (poiInfluence, 0f, 1f));
					if(poi.m_affectX)
						newLookat.x = Mathf.Lerp(newLookat.x, focusPosition.x, Mathf.Clamp (poiInfluence, 0f, 1f));
					
					if(poi.m_affectY)
						newLookat.y = Mathf.Lerp(newLookat.y, focusPosition.y, Mathf.Clamp (poiInfluence, 0f, 1f));
				}
				
				updatedMidPoint.x = newLookat.x;
				updatedMidPoint.y = newLookat.y;
			}
		}

		Vector3 nextPosition;
		nextPosition.x = Mathf.Lerp(transform.position.x, updatedMidPoint.x, Time.deltaTime * m_lerpSpeed.x);
		nextPosition.y = Mathf.Lerp(transform.position.y, updatedMidPoint.y, Time.deltaTime * m_lerpSpeed.y);
		nextPosition.z = Mathf.Lerp(transform.position.z, updatedMidPoint.z, Time.deltaTime * m_lerpSpeed.z);
		
		transform.position = nextPosition;
		// MidPoint always eases to a level forward view and ignores m_pitchToTarget.
		transform.rotation = Quaternion.Slerp(transform.rotation, Quaternion.LookRotation(Vector3.forward, Vector3.up), Time.deltaTime * m_pitchSpeed);

		// Z is reset only for the debug sphere. The camera has already moved.
		updatedMidPoint.z = midPoint.z;
		DebugTools.DrawWireSphere(updatedMidPoint, 0.25f, 16, Color.green);
		
		// Any ApplyMods change is undone at the end of each MidPoint update, so it lasts for one
		// frame of this mode.
		RevertMods();
	}

	//
	// ZOOM TO PLAYER CAMERA BEHAVIOR
	//

	public void ZoomToPlayer(ActorType type)
	{
		Vector3 playerPosition = PlayerManager.GetPlayerPosition(type);

		// Searches the scene every frame. When a SplineCamera exists, the target is lifted 0.5 and
		// pulled back along z by its m_failStateZoomout.
		SplineCamera cameraSpline = FindObjectOfType(typeof(SplineCamera)) as SplineCamera;
		if(cameraSpline != null)
		{
			playerPosition = new Vector3(playerPosition.x, playerPosition.y + 0.5f, playerPosition.z - cameraSpline.m_failStateZoomout);
		}
		
		Vector3 nextPosition;
		// The same per-axis easing as the other modes, so the zoom arrives gradually.
		nextPosition.x = Mathf.Lerp(transform.position.x, playerPosition.x, Time.deltaTime * m_lerpSpeed.x);
		nextPosition.y = Mathf.Lerp(transform.position.y, playerPosition.y, Time.deltaTime * m_lerpSpeed.y);
		nextPosition.z = Mathf.Lerp(transform.position.z, playerPosition.z, Time.deltaTime * m_lerpSpeed.z);
		
		transform.position = nextPosition;

		transform.rotation = Quaternion.Slerp(transform.rotation, Quaternion.LookRotation(Vector3.forward, Vector3.up), Time.deltaTime * m_pitchSpeed);

		DebugTools.DrawWireSphere(playerPosition, 0.25f, 16, Color.green);
	}

	//
	//  UTILITY
	//

	public void ApplyMods(bool pitchToTarget)
	{
		// Saves the value in effect first. Two calls before a revert save the first mod's value,
		// so the original is lost.
		m_mod_pitchToTarget_Save = m_pitchToTarget;
		m_pitchToTarget = pitchToTarget;
	}
	
	private void RevertMods()
	{
		m_pitchToTarget = m_mod_pitchToTarget_Save;
	}
	
	public bool Follow
	{
		get{return m_follow;}
		set{m_follow = value;}
	}
	
	//
	// DEBUG
	//
	
	void OnGUITwoPlayer()
	{
	}
	
	/// <summary>
	/// Gizmos need m_cam from Start, so nothing is drawn in edit mode. Only Swap and MidPoint have
	/// drawings.
	/// </summary>
	void OnDrawGizmos()
	{
		if(m_cam == null)
			return;
		
		switch(m_followMode)
		{
		case CameraFollowMode.Swap:
			OnDrawGizmosSwap();
			break;
		case CameraFollowMode.MidPoint:
			OnDrawGizmosMidPoint();
			break;
		}
	}
	
	void OnDrawGizmosSwap()
	{
		Ray rightVector = m_cam.ScreenPointToRay(new Vector3(Screen.width * (1f- Mathf.Clamp(m_debugBoxWidthPercentage, 0f, 1f)),
		                                                     Screen.height * 0.5f,
		                                                     0));
		
		Vector3 crossCameraCenterAndGround = Vector3.Cross(transform.up,rightVector.direction);
		crossCameraCenterAndGround.Normalize();
		
		Vector3 rayToGround = Vector3.Cross(crossCameraCenterAndGround,transform.up);
		rayToGround.Normalize();
		
		// Red shows the ground-projected screen ray that Swap measures its look-ahead angle from.
		Debug.DrawRay (transform.position,rayToGround * 10f, Color.red);
		
		// Find the forward pointing vector parallel to the ray to the ground
		Vector3 parallelTransformForward = MathUtils.VectorUtils.CalculateMirroredVector(rayToGround, transform.forward, transform.up);
		// Drawn negated, 10 units long, next to the red ray for comparison.
		Debug.DrawRay(transform.position, -parallelTransformForward * 10f, Color.green);
	}
	
	/// <summary>
	/// Repeats UpdateMidPoint's geometry as debug rays. Here the target y offset is added to the
	/// midpoint before the distance is measured.
	/// </summary>
	void OnDrawGizmosMidPoint()
	{
		// Get both player objects
		GameObject[] players;
		GamestateManager.Instance.GetPlayers(out players);
		
		if(players.Length != 2)
			return;
		
		// Find the midpoint between the players
		Vector3 midPoint = Vector3.Lerp(players[0].transform.position, players[1].transform.position, 0.5f);
		midPoint.y += m_targetPositionOffset.y;

		Ray rightVector = m_cam.ScreenPointToRay(new Vector3(Screen.width * (1f- Mathf.Clamp(m_debugBoxWidthPercentage, 0f, 1f)),
		                                                     Screen.height * 0.5f,
		                                                     0));
		
		Vector3 crossCameraCenterAndGround = Vector3.Cross(transform.up,rightVector.direction);
		crossCameraCenterAndGround.Normalize();
		
		Vector3 rayToGround = Vector3.Cross(crossCameraCenterAndGround,transform.up);
		rayToGround.Normalize();
		
		Debug.DrawRay (transform.position,rayToGround * 10f, Color.blue);
		
		// Find the forward pointing vector parallel to the ray to the ground
		Vector3 parellelGroundForwardVector = VectorUtils.CalculateMirroredVector(rayToGround, transform.forward, transform.up);
		
		Debug.DrawRay(transform.position, -parellelGroundForwardVector * 10f, Color.blue);
		
		Debug.DrawLine(m_cam.transform.position,midPoint,Color.yellow);
		float midpointToCameraDistance = Vector3.Distance(m_cam.transform.position, midPoint);
		Debug.DrawRay(m_cam.transform.position,m_cam.transform.forward * midpointToCameraDistance,Color.blue);
		
		// Project this onto the ground...
		float angle = Mathf.Acos(Mathf.Clamp(Vector3.Dot(transform.forward,rayToGround), -1f, 1f));
		
		float secondaryIntersectionDisplacement = Mathf.Tan(angle);
		float horiziontalToMidpointOffset = midpointToCameraDistance * secondaryIntersectionDisplacement;

		Vector3 playerPosition = players[0].transform.position;
		playerPosition.y += m_targetPositionOffset.y;
		
		// Spin up a vector to the player that is the camera's up vector and the magnitude is the offset.
		Vector3 playerToMidpointOffsetVector = playerPosition - midPoint;
		float horizontalPlayerToMidpointOffset = horiziontalToMidpointOffset;
		
		Vector3 intersectionPoint = m_cam.transform.position + (m_cam.transform.forward * midpointToCameraDistance) + (m_cam.transform.right * horiziontalToMidpointOffset);
		Vector3 projectionPlaneRight = m_cam.transform.right * (playerToMidpointOffsetVector.magnitude - horizontalPlayerToMidpointOffset);
		Debug.DrawRay(intersectionPoint, projectionPlaneRight, Color.magenta);
		
		float theta = Mathf.PI - (Mathf.PI / 2f + angle);
		float secondaryIntersectionDisplacement2 = Mathf.Tan(theta);
		
		float secondaryHorizontalOffset = (playerToMidpointOffsetVector.magnitude - horizontalPlayerToMidpointOffset) * secondaryIntersectionDisplacement2;
		
		Debug.DrawRay(intersectionPoint + projectionPlaneRight, m_cam.transform.forward * secondaryHorizontalOffset, Color.green);
		
		Debug.DrawRay(m_cam.transform.position + m_cam.transform.forward * midpointToCameraDistance, m_cam.transform.right * horiziontalToMidpointOffset, Color.blue);
		Debug.DrawRay(m_cam.transform.position + m_cam.transform.forward * midpointToCameraDistance, -m_cam.transform.right * horiziontalToMidpointOffset, Color.blue);
	}
	
	
	/// <summary>
	/// Per-frame framing for Dynamic mode. Both the Update switch and DynamicSetup call it, so it
	/// repeats the m_follow check.
	/// </summary>
	public void UpdateDynamic()
	{
		if(!m_follow)
			return;
		
		GameObject activePlayer = GamestateManager.Instance.GetActivePlayer();
		// A collider is required, because its height and bounds drive the framing.
		if(activePlayer == null || activePlayer.transform.collider == null)
			return;

		// The animator, capsule and VelocityAggregate are fetched without null checks, so the
		// active player must carry all three.
		CharacterAnimBase activeAnim = activePlayer.GetComponent<CharacterAnimBase>();
		CapsuleCollider activeCollider = activePlayer.GetComponent<CapsuleCollider>();
		float activeHeightOverTwo = activeCollider.height / 2f;
		Vector3 activePlayerVelocity = activePlayer.GetComponent<VelocityAggregate>().GetVelocity();
		
		// Velocity eases toward the measured value by deltaTime. The smoothed value is stored
		// before point-of-interest or lock zeroing.
		Vector3 newVelocity = Vector3.Lerp(m_prevVelocity, activePlayerVelocity, Time.deltaTime);
		m_prevVelocity = newVelocity;
		
		// A dead zone on the raw x: any speed within ±0.1 drops the x lead at once, in both the
		// stored and the working value.
		if(activePlayerVelocity.x <= 0.1f && activePlayerVelocity.x >= -0.1)
		{
			m_prevVelocity.x = 0f;
			newVelocity.x = 0f;
		}
		
		GameObject inactivePlayer = GamestateManager.Instance.GetInactivePlayer();
		
		Vector3 midPoint;
		if(inactivePlayer != null)
		{
			Vector3 leftPlayer;
			Vector3 rightPlayer;
			// "left" holds the larger x. The formula below is symmetric, so the midpoint is (a +
			// b) / 2 either way. For example, x = 4 and x = 0 give 2.
			if(inactivePlayer.transform.position.x > activePlayer.transform.position.x)
			{
				leftPlayer = inactivePlayer.transform.position;
				rightPlayer = activePlayer.transform.position;
			}
			else
			{
				leftPlayer = activePlayer.transform.position;
				rightPlayer = inactivePlayer.transform.position;
			}
			midPoint = new Vector3((leftPlayer.x - rightPlayer.x) / 2f + rightPlayer.x,(leftPlayer.y - rightPlayer.y) / 2f + rightPlayer.y,(leftPlayer.z - rightPlayer.z) / 2f + rightPlayer.z);
		}
		else
		{
			// Alone, the active player is the framing center.
			midPoint = activePlayer.transform.position;	
		}
		
		// The look target sits half the active collider's height above the midpoint.
		Vector3 lookHeight = new Vector3(midPoint.x, midPoint.y + activeCollider.height / 2f, midPoint.z);

		// dynamically lerp to a height in between active and inactive players when possible
		if(inactivePlayer != null)
		{
			PartnerAI partnerAI = inactivePlayer.GetComponent<PartnerAI>();
			// Outside the automaton state, y is the average of both players' raised heights. For
			// example, feet at 0 and 2 with a half height of 0.9 give 0.9 and 2.9, so 1.9. Both
			// use the active collider's half height.
			if(partnerAI != null && !partnerAI.IsInAutomatonState())
			{
				float height1 = activePlayer.transform.position.y + activeHeightOverTwo;
				float height2 = inactivePlayer.transform.position.y + activeHeightOverTwo;

				float lower = height1 < height2 ? height1 : height2;
				float greater  = lower == height1 ? height2 : height1;

				lookHeight.y = (greater- lower) / 2f  + lower;
			}
		}

		// POI STUFF
		m_maxPoiInfluence = 0f;
		m_poiHeights = 0f;
		m_minDistanceOverride = false;
		m_ignorePlayerExtents = false;
		float poiSmoothingFactor = 1f;
		
		if(m_enablePointsOfInterest)
		{
			m_pois.Clear();
			// Dynamic mode measures points of interest from the midpoint, unlike Swap.
			if(m_poiSystem.GetPointInfluence(midPoint, m_pois))
			{

				if (m_pois != null && m_pois.Count > 0)
				{
					Vector3 newLookat = lookHeight;
					foreach (PointOfInterest poi in m_pois)
					{
						// Each state filter skips a point of interest that does not match the
						// active player's animation state.
						if (poi.m_mustBeSliding && !activeAnim.IsInSlideState())
						{
							continue;
						}
						if (poi.m_mustBeNotSliding && activeAnim.IsInSlideState())
						{
							continue;
						}
						if (poi.m_mustBeFalling && !activeAnim.IsFalling)
						{
							continue;
						}
						if (poi.m_mustBeNotFalling && activeAnim.IsFalling)
						{
							continue;
						}
						if (poi.m_mustBeHangingFromTop && (! activeAnim.IsInDangleState() || ! activeAnim.EnteredDangleFromAbove))
						{
							continue;
						}
						if (poi.m_mustBeHangingFromBottom && (! activeAnim.IsInDangleState() || activeAnim.EnteredDangleFromAbove))
						{
							continue;
						}

						// Cover and wind-grab filters apply only to the Girl actor. This cast
						// assumes her animator is a GirlAnimController.
						if (activePlayer == PlayerManager.GetPlayer (ActorType.Girl))
						{
							GirlAnimController animController = (GirlAnimController)activeAnim;

							if (poi.m_mustBeCovering)
							{
								if (! animController.IsInCoverState())
								{
									continue;
								}
								m_minDistanceOverride = true;
							}
							if (poi.m_mustBeWindGrabbing)
							{
								if (! animController.IsInWindGrabState())
								{
									continue;
								}
								m_minDistanceOverride = true;
							}
						}
						else
						{
							// For any other actor, points of interest that require these states
							// never apply.
							if (poi.m_mustBeCovering) continue;
							if (poi.m_mustBeWindGrabbing) continue;
						}

						Vector3 focusPosition = poi.GetFocusPosition();
						Vector3 distanceVec = poi.transform.position - midPoint;
						
						float distance = 0f;
						if(poi.m_horizontalDistance)
							distance = VectorUtils.HorizontalDistance(midPoint, poi.transform.position);
						else
						{
							distance = distanceVec.magnitude;
						}
						
						float poiInfluence = poi.m_lerpCurve.Evaluate (1f - distance / poi.m_outerRadius);
						
						// The strongest point of interest decides m_ignorePlayerExtents, whatever
						// its list position.
						if(poiInfluence > m_maxPoiInfluence)
						{
							m_maxPoiInfluence = poiInfluence;
							
							m_ignorePlayerExtents = poi.m_ignorePlayerExtents;
						}
						
						newLookat = Vector3.Lerp(newLookat, focusPosition, Mathf.Clamp (poiInfluence, 0f, 1f));
						if(poi.m_affectX)
							newLookat.x = Mathf.Lerp(newLookat.x, focusPosition.x, Mathf.Clamp (poiInfluence, 0f, 1f));
						
						if(poi.m_affectY)
							newLookat.y = Mathf.Lerp(newLookat.y, focusPosition.y, Mathf.Clamp (poiInfluence, 0f, 1f));
						
						// The zoom scales with clamped influence. For example, an extent of 8 at
						// influence 0.5 gives 4.
						float poiHeight = Mathf.Lerp (0, poi.m_zoomExtentUnits, Mathf.Clamp(poiInfluence, 0f, 1f));
						
						// Once an override is set this frame, every later point of interest writes
						// its full extent, replacing the maximum.
						if (m_minDistanceOverride)
						{
							m_poiHeights = poi.m_zoomExtentUnits;
						}
						else
						{
							if (poiHeight > m_poiHeights)
							{
								m_poiHeights = poiHeight;
							}
						}
						
						// Any point of interest with positive influence sets the smoothing and
						// removes the velocity lead, so it steers alone.
						if(poiInfluence > 0f)
						{
							poiSmoothingFactor = poi.m_smoothingFactor;
							newVelocity = Vector3.zero;
						}
					}
					
					lookHeight.x = newLookat.x;
					lookHeight.y = newLookat.y;
				}
			}
		}
		
		// A locked x removes the horizontal and vertical velocity lead and pins the target x.
		if(m_lockCamExtentsX != 0f)
		{
			newVelocity.x = 0f;
			newVelocity.y = 0f;

			lookHeight.x = m_lockCamExtentsX;
		}

		// Starts from last frame's look-at and moves x by the velocity for this frame. This
		// working point then eases toward lookHeight.
		Vector3 lookAtPosition = new Vector3(m_prevLookAt.x + newVelocity.x * Time.deltaTime, m_prevLookAt.y, m_prevLookAt.z);
		
		float currentDelta = poiSmoothingFactor;


		// The x lead is not scaled by deltaTime, unlike the y terms below. It is an offset of the
		// target, not a step.
		lookHeight.x += m_forwardVelocitiyMultiplier * newVelocity.x * m_forwardVelocitiyMultiplierRamp;
		
		// apply velocity to the lookat, but skip these if it's in jump state.
		if(!activeAnim.IsJumping && !activeAnim.IsInJumpFallState())
		{
			lookHeight.y += m_forwardVelocitiyMultiplier * newVelocity.y * Time.deltaTime;
			lookAtPosition.y += m_forwardVelocitiyMultiplier * newVelocity.y * Time.deltaTime;
		}

		lookAtPosition = Vector3.Lerp(lookAtPosition, lookHeight, Time.deltaTime * currentDelta);
		m_prevLookAt = lookAtPosition;

		// The player-height argument is 1.5. This call also updates the x lock, the ramp pause and
		// the offscreen events before the lock is read below.
		float newDistance = DynamicDistance(1.5f);
		float desiredDistance = 0f;

		// Zooming out for a point of interest eases at 5 × deltaTime. Otherwise the rate is
		// deltaTime / m_smoothingFactor. At 60 fps with the defaults, that is 0.083 versus 0.011
		// per frame.
		if (m_poiHeights > m_prevDistance)
		{
			desiredDistance = Mathf.Lerp(m_prevDistance, newDistance, Time.deltaTime * 5f * currentDelta);
		}
		else
		{
			desiredDistance = Mathf.Lerp(m_prevDistance, newDistance, Time.deltaTime / m_smoothingFactor * currentDelta);
		}
		m_prevDistance = desiredDistance;

		Vector3 newCameraOffset = Vector3.zero;
		// m_prevVelocity still holds this frame's smoothed value from before any zeroing. So,
		// without point-of-interest or lock zeroing, the ±0.8 tests pass whenever x is non-zero.
		if(newVelocity.x > 0f && newVelocity.x > m_prevVelocity.x - 0.8f && m_lockCamExtentsX == 0f)
		{
			newCameraOffset = Vector3.Lerp(m_prevVelocityCameraOffsetPosition, m_velocityCameraOffsetPosition, Time.deltaTime / m_velocityCameraOffsetSmoothing);
		}
		else if(newVelocity.x < 0f && newVelocity.x < m_prevVelocity.x + 0.8f && m_lockCamExtentsX == 0f)
		{
			newCameraOffset = Vector3.Lerp(m_prevVelocityCameraOffsetPosition, new Vector3(-m_velocityCameraOffsetPosition.x, 
			                                                                               m_velocityCameraOffsetPosition.y, 
			                                                                               m_velocityCameraOffsetPosition.z), Time.deltaTime / m_velocityCameraOffsetSmoothing);
		}
		else if(m_lockCamExtentsX == 0f)
		{ // if either velocity.x is 0 or prevPosition and currentPosition are 0... then what is prevVelocity
			// Decays three times slower than it eases in.
			newCameraOffset = Vector3.Lerp(m_prevVelocityCameraOffsetPosition, Vector3.zero, Time.deltaTime / (m_velocityCameraOffsetSmoothing * 3f));
		}
		else
		{
			// While locked, the offset decays at a plain deltaTime rate.
			newCameraOffset = Vector3.Lerp(m_prevVelocityCameraOffsetPosition, Vector3.zero, Time.deltaTime);
		}
		
		// The camera sits straight back along −z from the look-at by the eased distance.
		Vector3 desiredPosition = new Vector3(lookAtPosition.x, lookAtPosition.y, lookAtPosition.z - desiredDistance);
		Vector3 desiredPositionWithCameraOffset = desiredPosition + m_cameraOffsetPosition + newCameraOffset + m_shakePositionOffset + m_targetPositionOffset;
		
		// The look-at is raised with the camera, so the view angle is not tilted by the clamp.
		if(m_minCameraSpline)
		{
			Vector3 minSplinePoint = m_minCameraSpline.CalculateSplinePointFromPosition(desiredPositionWithCameraOffset, false);
			if(desiredPositionWithCameraOffset.y < minSplinePoint.y)
			{
				desiredPositionWithCameraOffset.y = minSplinePoint.y;
				lookAtPosition.y = minSplinePoint.y;
			}
		}
		
		// Uses the transform to build the LookAt and Rotate pose, reads it back, and restores the
		// old pose.
		if (m_calcValuesOnly)
		{
			Vector3 prevPos = transform.position;
			Quaternion prevRot = transform.rotation;
			transform.position = desiredPositionWithCameraOffset;
			transform.LookAt(lookAtPosition + m_cameraOffsetLookat + m_shakeRotationOffset + m_targetRotationOffset);
			transform.Rotate(m_cameraOffsetRotation);

			m_dynamicPosition = transform.position;
			m_dynamicRotation = transform.rotation;

			transform.position = prevPos;
			transform.rotation = prevRot;
		}
		else
		{
			transform.position = desiredPositionWithCameraOffset;
			transform.LookAt(lookAtPosition + m_cameraOffsetLookat + m_shakeRotationOffset + m_targetRotationOffset);
			transform.Rotate(m_cameraOffsetRotation);
		}
		
		// Stored after any zeroing, so the next frame's velocity easing starts from the value
		// actually used.
		m_prevVelocityCameraOffsetPosition = newCameraOffset;
		m_prevVelocity = newVelocity;

	}
	
	/// <summary>
	/// Returns how far back along z to place the camera. It is the nearest fit for the framed
	/// height, unless the players' horizontal span or a point of interest calls for more. Along the
	/// way it sets m_lockCamExtentsX and m_pauseCameraRamping and fires CameraExtentsReached
	/// events.
	/// </summary>
	public float DynamicDistance(float playerHeight)
	{
		CameraManager man = Game.Acquire<CameraManager>();
		
		// Without an active camera, the distance is 0, so the camera sits on its look-at in z.
		if(man == null)
			return 0f;
		
		GameObject camObj = man.ActiveCameraObject;
		if(camObj == null)
			return 0f;
		Camera cam = camObj.GetComponent<Camera>();
		
		if(cam == null)
			return 0f;
		
		// The framing uses the active camera's field of view, which may not be this component's
		// camera.
		float fovOverTwo = (cam.fieldOfView / 2.0f) * Mathf.Deg2Rad;
		float unitsHigh;
		// unitsHigh and unitsHighMax become max(m_poiHeights, min) and max(m_poiHeights, max).
		if (m_poiHeights > m_unitHeightsMin)
		{
			unitsHigh = m_poiHeights;
		}
		else
		{
			unitsHigh = m_unitHeightsMin;
		}
		float unitsHighMax;
		if (m_poiHeights > m_unitHeightsMax)
		{
			unitsHighMax = m_poiHeights;
		}
		else
		{
			unitsHighMax = m_unitHeightsMax;
		}
		if (m_minDistanceOverride)
		{
			unitsHigh = m_poiHeights;
			unitsHighMax = m_poiHeights;
		}
		
		// For example, player height 1.5, 3 units and no letterbox give a half height of 2.25. At
		// a 60° field of view, tan 30° ≈ 0.577, so the nearest point ≈ 3.9. A 5-unit max gives a
		// furthest point ≈ 6.5.
		float heightOverTwo = (((playerHeight * unitsHigh) + m_letterboxHeight * 2) / 2f);
		float heightOverTwoMax = (((playerHeight * unitsHighMax) + m_letterboxHeight * 2) / 2f);
		
		float nearestPoint = heightOverTwo / Mathf.Tan(fovOverTwo);
		float furthestPoint = heightOverTwoMax / Mathf.Tan(fovOverTwo);
		
		// Converts the vertical field of view to a horizontal one. For example, 60° at 16:9 gives
		// ≈ 91.5°.
		float newCurrentFOV = 2 * Mathf.Atan(Mathf.Tan(fovOverTwo) * cam.aspect);
		
		// extents!
		GameObject activePlayer = GamestateManager.Instance.GetActivePlayer();
		GameObject inactivePlayer = GamestateManager.Instance.GetInactivePlayer();
		
		// The span checks need both players and the partner's collider. Otherwise the method falls
		// through to the nearest distance.
		if(inactivePlayer != null && activePlayer != null && inactivePlayer.transform.collider != null)
		{
			bool inAutomatonState=false;
			PartnerAI partnerAIScript=inactivePlayer.GetComponent<PartnerAI>();
			if(partnerAIScript!=null)
			{
				inAutomatonState= partnerAIScript.IsInAutomatonState();
			}
			// While the partner is in the automaton state, the span is ignored and any lock is
			// cleared.
			if(!inAutomatonState)
			{
				Vector3 left;
				Vector3 right;
				//Right and left will change based on who is in which position
				if(inactivePlayer.transform.position.x > activePlayer.transform.position.x)
				{
					left = inactivePlayer.transform.position;
					right = activePlayer.transform.position;
				}
				else
				{
					left = activePlayer.transform.position;
					right = inactivePlayer.transform.position;
				}
				
				Vector3 halfWayPoint = new Vector3((left.x - right.x) / 2f + right.x,
				                                   (left.y - right.y) / 2f + right.y,
				                                   (left.z - right.z) / 2f + right.z);
				
				// After a swap, both players are reported onscreen, so the new active player does
				// not inherit the old offscreen state.
				if (m_prevActivePlayer != activePlayer)
				{
					if (m_playerCurrentlyOffscreen == true)
					{
						GameEventManager.Instance.FireEvent(GameEvent.CameraExtentsReached, gameObject, new PlayerExtentsArgs (activePlayer, new Vector2(0f, 0f), new Vector2( 0f, 0f), false, false));
						GameEventManager.Instance.FireEvent(GameEvent.CameraExtentsReached, gameObject, new PlayerExtentsArgs (inactivePlayer, new Vector2(0f, 0f), new Vector2( 0f, 0f), false, false));
						m_playerCurrentlyOffscreen = false;
					}
				}
				m_prevActivePlayer = activePlayer;
				
				Vector3 activeBounds = new Vector3(activePlayer.transform.collider.bounds.center.x, activePlayer.transform.collider.bounds.center.y, activePlayer.transform.collider.bounds.center.z);
				Vector3 inactiveBounds = new Vector3(inactivePlayer.transform.collider.bounds.center.x, inactivePlayer.transform.collider.bounds.center.y, inactivePlayer.transform.collider.bounds.center.z);
				
				float newZ = 0f;
				if(!m_ignorePlayerExtents && Follow)
				{
					// The span runs from the left player's min x to the right player's max x. The
					// distance to fit it is span / tan(horizontal FOV / 2). For example, 6 units
					// at 91.5° ≈ 5.84.
					if(activeBounds.x > inactiveBounds.x)
					{
						float inactiveMax = Mathf.Abs(activePlayer.transform.collider.bounds.max.x - inactivePlayer.transform.collider.bounds.min.x);
						newZ = Mathf.Abs(inactiveMax / Mathf.Tan(newCurrentFOV / 2f));
						// Wider than the furthest distance can show: lock x to the halfway point,
						// adjusted by the look-at and target offsets. Then go on to the offscreen
						// test.
						if(newZ > furthestPoint)
						{
							m_lockCamExtentsX = halfWayPoint.x - m_cameraOffsetLookat.x + m_targetPositionOffset.x;

							m_pauseCameraRamping = true;
						}
						else
						{
							// Between the nearest and furthest distances: unlock and return the
							// span distance.
							if(newZ <= furthestPoint && newZ > nearestPoint)
							{
								m_lockCamExtentsX = 0f;
								if (!m_pauseCameraRamping)
								{
									m_pauseCameraRamping = true;
								}
								
								return newZ > nearestPoint ? newZ : nearestPoint;
							}
							else
							{
								// Closer than the nearest distance: unlock, and let the framed
								// height decide.
								m_lockCamExtentsX = 0f;
							}
						}
					}
					if(activeBounds.x < inactiveBounds.x)
					{
						// The mirror case, with the active player on the left.
						float inactiveMax = Mathf.Abs(activePlayer.transform.collider.bounds.min.x - inactivePlayer.transform.collider.bounds.max.x);
						newZ = Mathf.Abs(inactiveMax / Mathf.Tan(newCurrentFOV / 2f));
						
						if(newZ > furthestPoint)
						{
							// lock horizontal delta lookat
							m_lockCamExtentsX = halfWayPoint.x - m_cameraOffsetLookat.x + m_targetPositionOffset.x;

							m_pauseCameraRamping = true;
						}
						else
						{
							if(newZ <= furthestPoint && newZ > nearestPoint)
							{
								m_lockCamExtentsX = 0f;
								if (!m_pauseCameraRamping)
								{
									m_pauseCameraRamping = true;
								}
								
								return newZ > nearestPoint ? newZ : nearestPoint;
							}
							else
							{
								m_lockCamExtentsX = 0f;
							}
						}
					}
				}
				
				// The screen-edge test runs only while locked, or when the peak influence exceeds
				// the framed height. Its result is the furthest distance.
				if(m_lockCamExtentsX != 0f || m_maxPoiInfluence > unitsHigh)
				{
					bool offscreenLeft = false;
					bool offscreenRight = false;
					
					float tempEdgePixels = m_edgePixels;
					// this is obviously the limiter on offscreen motion.
					Vector3 prevCamPosition = cam.transform.position;
					// Moves the camera to the locked x at the furthest distance, so edge points
					// can be read in world space.
					cam.transform.position = new Vector3(m_lockCamExtentsX, cam.transform.position.y, halfWayPoint.z - furthestPoint);
					// The depth passed is halfway z minus camera z, which equals furthestPoint, so
					// the edge points lie in the players' plane.
					Vector3 left2 = cam.ScreenToWorldPoint(new Vector3(tempEdgePixels, Screen.height / 2, halfWayPoint.z - cam.transform.position.z));
					Vector3 right2 = cam.ScreenToWorldPoint(new Vector3(Screen.width-tempEdgePixels, Screen.height / 2, halfWayPoint.z - cam.transform.position.z));
					// The probe position is undone here only in calc-only mode.
					if (m_calcValuesOnly)
						cam.transform.position = prevCamPosition;
					// Offscreen-left counts only while locked. Offscreen-right has no lock
					// condition.
					if(activeBounds.x < left2.x && m_lockCamExtentsX != 0f)
					{
						offscreenLeft = true;
					}
					else if(activeBounds.x > right2.x)
					{
						offscreenRight = true;
					}
					
					if(offscreenLeft || offscreenRight)
					{
						// Events fire once per transition. The active player gets the outward
						// direction, and the partner gets the opposite one.
						if(!m_playerCurrentlyOffscreen)
						{
							// Left or right is reported only when the partner is on the other
							// side.
							if(offscreenLeft && inactiveBounds.x > activeBounds.x)
							{
								Logging.Log ("Offscreen left event fired!");
								GameEventManager.Instance.FireEvent(GameEvent.CameraExtentsReached, gameObject, new PlayerExtentsArgs (activePlayer, new Vector2(-1f, 0f), new Vector2( -1f, 0f), true, false));
								GameEventManager.Instance.FireEvent(GameEvent.CameraExtentsReached, gameObject, new PlayerExtentsArgs (inactivePlayer, new Vector2(1f, 0f), new Vector2( 1f, 0f), true, false));
							}
							if(offscreenRight && inactiveBounds.x < activeBounds.x)
							{
								Logging.Log ("Offscreen right event fired!");
								GameEventManager.Instance.FireEvent(GameEvent.CameraExtentsReached, gameObject, new PlayerExtentsArgs (activePlayer, new Vector2(1f, 0f), new Vector2( 1f, 0f), false, true));
								GameEventManager.Instance.FireEvent(GameEvent.CameraExtentsReached, gameObject, new PlayerExtentsArgs (inactivePlayer, new Vector2(-1f, 0f), new Vector2( -1f, 0f), false, true));
							}
							m_playerCurrentlyOffscreen = true;
						}
					}
					else
					{
						// Both players are reported back onscreen once the active player is inside
						// the edges again.
						if(m_playerCurrentlyOffscreen)
						{
							Logging.Log ("Onscreen event fired!");
							GameEventManager.Instance.FireEvent(GameEvent.CameraExtentsReached, gameObject, new PlayerExtentsArgs (activePlayer, new Vector2(0f, 0f), new Vector2( 0f, 0f), false, false));
							GameEventManager.Instance.FireEvent(GameEvent.CameraExtentsReached, gameObject, new PlayerExtentsArgs (inactivePlayer, new Vector2(0f, 0f), new Vector2( 0f, 0f), false, false));
							m_playerCurrentlyOffscreen = false;
						}
					}
					
					return furthestPoint;
				}
			}
			else
			{
				m_lockCamExtentsX = 0f;
			}
		}
		// player is no longer offscreen
		if(m_playerCurrentlyOffscreen)
		{
			Logging.Log ("Onscreen event fired!");
			GameEventManager.Instance.FireEvent(GameEvent.CameraExtentsReached, gameObject, new PlayerExtentsArgs (activePlayer, new Vector2(0f, 0f), new Vector2( 0f, 0f), false, false));
			GameEventManager.Instance.FireEvent(GameEvent.CameraExtentsReached, gameObject, new PlayerExtentsArgs (inactivePlayer, new Vector2(0f, 0f), new Vector2( 0f, 0f), false, false));
			m_playerCurrentlyOffscreen = false;
		}
		
		// The ramp pause clears only on this nearest-distance path. The span path sets it, and the
		// locked path leaves it unchanged.
		m_pauseCameraRamping = false;
		return nearestPoint;
	}

	/// <summary>
	/// Snaps Dynamic mode to its framing with no easing. It clears player velocities, seeds
	/// m_prevDistance and m_prevLookAt, unlocks x, and sets designer offsets from the nearest ramp
	/// trigger behind the players. It then runs one UpdateDynamic so the first frame already
	/// matches.
	/// </summary>
	public void DynamicSetup()
	{
		
		GameObject activePlayer = GamestateManager.Instance.GetActivePlayer();
		GameObject inactivePlayer = GamestateManager.Instance.GetInactivePlayer();
		
		Vector3 midPoint = Vector3.zero;
		if(activePlayer != null)
		{
			// Cleared velocities mean the first frame adds no lead.
			VelocityAggregate activeAggregate = activePlayer.GetComponent<VelocityAggregate>();
			if(activeAggregate != null)
				activeAggregate.ClearVelocity();

			midPoint = activePlayer.transform.position;
		}
		
		if(inactivePlayer != null)
		{
			VelocityAggregate inactiveAggregate = inactivePlayer.GetComponent<VelocityAggregate>();
			if(inactiveAggregate != null)
				inactiveAggregate.ClearVelocity();

			
			Vector3 left;
			Vector3 right;
			if(activePlayer != null)
			{
				//Right and left will change based on who is in which position
				if (inactivePlayer.transform.position.x > activePlayer.transform.position.x)
				{
					left = inactivePlayer.transform.position;
					right = activePlayer.transform.position;
				}
				else
				{
					left = activePlayer.transform.position;
					right = inactivePlayer.transform.position;
				}
			}
			else
			{
				// With only the inactive player present, both sides are that player, so the
				// midpoint is its position.
				left = inactivePlayer.transform.position;
				right = inactivePlayer.transform.position;
			}

			midPoint = new Vector3((left.x - right.x) / 2f + right.x, (left.y - right.y) / 2f + right.y, (left.z - right.z) / 2f + right.z);
		}
		
		Vector3 lookHeight = midPoint;
		// The look target is raised 0.75 above the midpoint. The camera is then placed straight
		// back by the computed distance.
		Vector3 cameraPosition = new Vector3(lookHeight.x, lookHeight.y + 0.75f, lookHeight.z);
		
		float newDistance = DynamicDistance(1.5f);
		
		transform.position = new Vector3(cameraPosition.x, cameraPosition.y, cameraPosition.z - newDistance);
		transform.LookAt(cameraPosition);
		
		// Seeding these makes the next UpdateDynamic ease from the snapped pose, not from stale
		// values.
		m_prevDistance = newDistance;
		m_prevLookAt = cameraPosition;
		
		m_lockCamExtentsX = 0f;
		
		// Offsets reset to zero, so a missing ramp trigger leaves none in place.
		m_cameraOffsetPosition = Vector3.zero;
		m_cameraOffsetLookat = Vector3.zero;
		m_cameraOffsetRotation = Vector3.zero;
		
		// Picks the trigger with the largest right bound that still lies left of the midpoint,
		// which is the last one already passed.
		CameraRampTrigger[] rampTriggers = FindObjectsOfType(typeof(CameraRampTrigger)) as CameraRampTrigger[];
		CameraRampTrigger bestMatch = null;
		foreach (CameraRampTrigger ramp in rampTriggers)
		{
			if(ramp.collider.bounds.max.x < midPoint.x)
			{
				if(bestMatch == null || ramp.collider.bounds.max.x > bestMatch.collider.bounds.max.x)
				{
					bestMatch = ramp;
				}
			}
		}	
		
		if(bestMatch != null)
		{
			Logging.Log ("Setting to camera ramp offset in " + bestMatch.gameObject.name);
			// Each curve is evaluated at its last key's time, giving its settled value. A null
			// curve or one with fewer than two keys gives 0.
			float cameraOffsetPositionX = (bestMatch.m_cameraOffsetPositionX == null || bestMatch.m_cameraOffsetPositionX.keys.Length < 2) ? 0f : bestMatch.m_cameraOffsetPositionX.Evaluate(bestMatch.m_cameraOffsetPositionX.keys[bestMatch.m_cameraOffsetPositionX.keys.Length - 1].time);
			float cameraOffsetPositionY = (bestMatch.m_cameraOffsetPositionY == null || bestMatch.m_cameraOffsetPositionY.keys.Length < 2) ? 0f : bestMatch.m_cameraOffsetPositionY.Evaluate(bestMatch.m_cameraOffsetPositionY.keys[bestMatch.m_cameraOffsetPositionY.keys.Length - 1].time);
			float cameraOffsetPositionZ = (bestMatch.m_cameraOffsetPositionZ == null || bestMatch.m_cameraOffsetPositionZ.keys.Length < 2) ? 0f : bestMatch.m_cameraOffsetPositionZ.Evaluate(bestMatch.m_cameraOffsetPositionZ.keys[bestMatch.m_cameraOffsetPositionZ.keys.Length - 1].time);
			m_cameraOffsetPosition = new Vector3(cameraOffsetPositionX, cameraOffsetPositionY, cameraOffsetPositionZ);
			
			float cameraOffsetRotationX = (bestMatch.m_cameraOffsetRotationX == null || bestMatch.m_cameraOffsetRotationX.keys.Length < 2) ? 0f : bestMatch.m_cameraOffsetRotationX.Evaluate(bestMatch.m_cameraOffsetRotationX.keys[bestMatch.m_cameraOffsetRotationX.keys.Length - 1].time);
			float cameraOffsetRotationY = (bestMatch.m_cameraOffsetRotationY == null || bestMatch.m_cameraOffsetRotationY.keys.Length < 2) ? 0f : bestMatch.m_cameraOffsetRotationY.Evaluate(bestMatch.m_cameraOffsetRotationY.keys[bestMatch.m_cameraOffsetRotationY.keys.Length - 1].time);
			float cameraOffsetRotationZ = (bestMatch.m_cameraOffsetRotationZ == null || bestMatch.m_cameraOffsetRotationZ.keys.Length < 2) ? 0f : bestMatch.m_cameraOffsetRotationZ.Evaluate(bestMatch.m_cameraOffsetRotationZ.keys[bestMatch.m_cameraOffsetRotationZ.keys.Length - 1].time);
			m_cameraOffsetRotation = new Vector3(cameraOffsetRotationX, cameraOffsetRotationY, cameraOffsetRotationZ);
			
			float cameraOffsetLookatX = (bestMatch.m_cameraOffsetLookatX == null || bestMatch.m_cameraOffsetLookatX.keys.Length < 2) ? 0f : bestMatch.m_cameraOffsetLookatX.Evaluate(bestMatch.m_cameraOffsetLookatX.keys[bestMatch.m_cameraOffsetLookatX.keys.Length - 1].time);
			float cameraOffsetLookatY = (bestMatch.m_cameraOffsetLookatY == null || bestMatch.m_cameraOffsetLookatY.keys.Length < 2) ? 0f : bestMatch.m_cameraOffsetLookatY.Evaluate(bestMatch.m_cameraOffsetLookatY.keys[bestMatch.m_cameraOffsetLookatY.keys.Length - 1].time);
			float cameraOffsetLookatZ = (bestMatch.m_cameraOffsetLookatZ == null || bestMatch.m_cameraOffsetLookatZ.keys.Length < 2) ? 0f : bestMatch.m_cameraOffsetLookatZ.Evaluate(bestMatch.m_cameraOffsetLookatZ.keys[bestMatch.m_cameraOffsetLookatZ.keys.Length - 1].time);
			m_cameraOffsetLookat = new Vector3(cameraOffsetLookatX, cameraOffsetLookatY, cameraOffsetLookatZ);

			// −1 means "leave depth of field alone". It is kept unless a curve with at least two
			// keys provides its last key's value.
			float focalSize = -1;
			float aperture = -1;

			if (bestMatch.m_focalSizeCurve != null && bestMatch.m_focalSizeCurve.keys.Length > 1)
			{
				focalSize = bestMatch.m_focalSizeCurve.keys[bestMatch.m_focalSizeCurve.keys.Length - 1].value;
			}

			if (bestMatch.m_apertureCurve != null && bestMatch.m_apertureCurve.keys.Length > 1)
			{
				aperture = bestMatch.m_apertureCurve.keys[bestMatch.m_apertureCurve.keys.Length - 1].value;
			}

			// Applies to every DepthOfField34 in the scene, with aperture converted through
			// ApertureToSmoothness.
			DepthOfField34[] dofs = FindObjectsOfType(typeof(DepthOfField34)) as DepthOfField34[];

			foreach (DepthOfField34 dof in dofs)
			{
				if (aperture != -1)
				{
					dof.smoothness = DepthOfField34.ApertureToSmoothness(aperture);
				}

				if (focalSize != -1)
				{
					dof.focalSize = focalSize;
				}
			}


		}

		UpdateDynamic();
	}

	public bool OverrideDynamicOffsets
	{
		get { return m_overrideDynamicOffsets; }
		set { m_overrideDynamicOffsets = value; }
	}
	
	/// <summary>
	/// Reports m_pauseCameraRamping. It is true while DynamicDistance is lengthening for the span
	/// or has locked x, and false once it returns the nearest distance.
	/// </summary>
	public bool ExtentsLocked { get{ return m_pauseCameraRamping; } }
}
