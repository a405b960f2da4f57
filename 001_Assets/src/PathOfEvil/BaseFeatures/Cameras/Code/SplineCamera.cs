using UnityEngine;

/// <summary>
/// Slides to the nearest point on the PathGuide's spline. It can override axes to track a target,
/// shift ahead of it, and pitch to face it.
/// </summary>
public class SplineCamera : MonoBehaviour
{
	public PathGuide pathGuide = null;
	public Transform target = null;
	public bool followTargetX = false;
	public bool followTargetY = false;
	public bool followTargetZ = false;
	public float m_targetOffsetY = 0.0f;
	public bool orientToTargetOnX = false;
	public bool m_lookAhead = false;
	public float m_lookHeight = 0.0f;

	Camera m_cam = null;
	float m_lastTimeMod = 0.0f;
	bool m_modsActive = false;
	float m_mod_lookAheadPercentage = 0.0f;
	float m_mod_lookHeight = 0.0f;
	float m_mod_lerp = 1.0f;
	
	public Texture m_debugTexture;
	
	
	public float speed = 10.0f;
	public float orientSpeed = 1.0f;
	public float m_lookAheadPercentage = 35.0f;
	public float m_debugBoxWidthPercentage = 0.85f;
	public float m_debugBoxHeightPercentage = 0.85f;
	public float m_failStateZoomout = 10.0f;

	// Use this for initialization
	void Start ()
	{
		m_cam = gameObject.GetComponent<Camera>();
	}
	
	// Update is called once per frame
	void Update()
	{
		// A missing camera, guide, spline or target skips the frame without moving.
		if(m_cam == null)
			return;
		
		if(pathGuide == null)
			return;
		
		if(pathGuide.GetSpline() == null)
			return;
		
		if(target == null)
			return;
		

		float lookAheadPercentage = m_lookAheadPercentage;
		float lookHeight = m_lookHeight;
		float lerpSpeed = speed;

		if(m_modsActive)
		{
			// Mods expire 0.1 s after the last ApplyMods but still apply on this frame.
			if(Time.time > m_lastTimeMod + 0.1f)
				m_modsActive = false;

			lookAheadPercentage = m_mod_lookAheadPercentage;
			lookHeight = m_mod_lookHeight;
			lerpSpeed = m_mod_lerp;
		}
		

		// Find the closest point on the spline.
		Vector3 newPosition = pathGuide.GetSpline().CalculateSplinePointFromPosition(this.transform.position, false);

		
		
		// Override x or y if target is tracked.
		if(followTargetX)
		{
			newPosition.x = target.position.x;
		}
		if(followTargetY)
		{
			newPosition.y = target.position.y;
		}
		
		// The offset is added after Y tracking, so it applies whether or not Y follows the target.
		newPosition.y += m_targetOffsetY;
		
		if(followTargetZ)
		{
			newPosition.z = target.position.z;
		}
		
		// Look ahead
		if(m_lookAhead)
		{
			// keep the camera ahead by a certain percentage of the screen
			Ray lookAheadRay = m_cam.ScreenPointToRay(new Vector3(Screen.width * (lookAheadPercentage * 0.01f), Screen.height * 0.5f, 0.0f));

			Vector3 inFrontOfTargetCrossector = Vector3.Cross(this.transform.up, lookAheadRay.direction);
			inFrontOfTargetCrossector.Normalize();
			Vector3 inFrontOfTargetForward = Vector3.Cross(inFrontOfTargetCrossector, this.transform.up);
			inFrontOfTargetForward.Normalize();

			Debug.DrawRay(transform.position, inFrontOfTargetForward * 10.0f, Color.red);

			// get a ray cast toward the positive x axis, so lookAhead factors the X part of the right vectors
			
			Vector3 lookAheadTargetForward = inFrontOfTargetForward - 2.0f * this.transform.forward * Vector3.Dot(this.transform.forward, inFrontOfTargetForward);
			lookAheadTargetForward.Normalize();

			Vector3 lookAheadTargetCrossector = Vector3.Cross(this.transform.up, lookAheadTargetForward);
			lookAheadTargetCrossector.Normalize();
			lookAheadTargetForward = Vector3.Cross(lookAheadTargetCrossector, this.transform.up);
			lookAheadTargetForward.Normalize();

			Debug.DrawRay(transform.position, -lookAheadTargetForward * 10.0f, Color.green);

			// The dot is clamped because float error can push it outside [-1, 1], where Acos
			// returns NaN.
			float lookAheadAngle = Mathf.Acos(Mathf.Clamp(Vector3.Dot(transform.forward, inFrontOfTargetForward), -1.0f, 1.0f));

			float targetCrossDistanceFromCam = Mathf.Abs(target.position.z - transform.position.z);

			// Distance ahead is tan(angle) times the Z depth to the target. Example: 30° and depth
			// 10 give about 5.77 units along target.forward.
			float lookAheadDistance = Mathf.Tan(lookAheadAngle) * targetCrossDistanceFromCam;
			Vector3 lookAheadPosition = target.position + target.forward * lookAheadDistance;

			// create a circle of the given radius at Z position of the target to show the look ahead point
			newPosition.x = lookAheadPosition.x;
			lookAheadPosition = newPosition;
			lookAheadPosition.z = target.position.z;
			DebugTools.DrawCircle(lookAheadPosition, 0.25f, 16, Color.red); // a circle in the xy plane
			DebugTools.DrawCircleOnZ(lookAheadPosition, 0.25f, 16, Color.red); // a circle perpendicular to the z axis
			
			
		}
		
		// Smoothing depends on frame rate. Example: lerpSpeed 10 at 60 fps closes 1/6 of the gap
		// per frame.
		Vector3 pos = Vector3.Lerp(this.transform.position, newPosition, Time.deltaTime * lerpSpeed);
		transform.position = pos;
							
		
		// Orient to target.
		if(orientToTargetOnX)
		{
			Vector3 lookTarget = target.transform.position + Vector3.up * lookHeight;
			Vector3 lookDir = lookTarget - pos;
			lookDir.Normalize();
			
			// Both axes are built perpendicular to world right, so the rotation only pitches about
			// X, with no yaw or roll.
			Vector3 xc = Vector3.Cross(lookDir, Vector3.right);
			xc.Normalize();
			Vector3 zc = Vector3.Cross(Vector3.right, xc);
			
			transform.rotation = Quaternion.Slerp(transform.rotation, Quaternion.LookRotation(zc, xc), Time.deltaTime * orientSpeed);
		}
	}

	/// <summary>
	/// Applies gameplay mods to camera so it can adjust if paramaters are changed from a different script.
	/// </summary>
	/// <param name='lookAhead'>
	/// Look ahead mod percentage
	/// </param>
	/// <param name='lookHeight'>
	/// Look height mod units
	/// </param>
	/// <param name='lerp'>
	/// Lerp Speed mod
	/// </param>
	public void ApplyMods(float lookAhead, float lookHeight, float lerp)
	{
		// The timestamp keeps mods alive for 0.1 s, so callers must repeat this to hold them.
		m_lastTimeMod = Time.time;
		m_mod_lookAheadPercentage = lookAhead;
		m_mod_lookHeight = lookHeight;
		m_mod_lerp = lerp;
		
		m_modsActive = true;
	}

	public void MoveToPercentageOnSpline(float precentage)
	{
		// Snaps with no smoothing. Update then continues from the nearest spline point to here.
		this.transform.position = pathGuide.GetSpline().CalculateSplinePointFromPercentage(precentage);
	}
	
	void OnDrawGizmosSelected()
	{
	}
}
