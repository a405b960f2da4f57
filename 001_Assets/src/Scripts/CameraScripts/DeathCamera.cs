/*
 * Moves the camera after a character dies, using two timers. OnDeath picks a target (the surviving
 * or dying character, or its ragdoll if one exists), records where the camera started, and starts
 * the pan timer, the zoom timer or both, depending on the damage's camera mode. While each timer
 * runs, Update eases x/y toward the target (pan) and z toward m_zoomPosition (zoom) along the
 * animation curves. Reset stops both timers and lets DynamicCamera drive the transform again.
 */
using UnityEngine;

public class DeathCamera : MonoBehaviour
{
    Timer m_panTimer = new Timer();
    Timer m_zoomTimer = new Timer();

    Transform m_to;

    public AnimationCurve m_panCurve;
    public AnimationCurve m_zoomCurve;

    /// <summary>
    /// World z the zoom ends at; the zoom eases from m_originalDeathZoom toward this.
    /// </summary>
    public float m_zoomPosition = 0.0f;

    /// <summary>
    /// Used as the t of a second Lerp. Lerp clamps t to 0..1, so the default 3.0 acts as 1 and
    /// returns the curve position unchanged.
    /// </summary>
    public float m_lerpSpeed = 3.0f;

	private bool	m_lockFriendPosition;
	private Vector3	m_lastFriendPosition;
	
	private Vector3 m_originalDeathPosition;
	private float	m_originalDeathZoom;
	
	private DynamicCamera m_dynCamera;

    // Use this for initialization
    void Start()
    {
    
    }

    // Update is called once per frame
    void Update()
    {
        if (m_panTimer.IsTiming())
        {
			if(m_to == null){
				Logging.LogError("Pan to position is null");
				
				m_panTimer.StopTiming();
				return;
			}
			
			// Aim at the target's rendered centre, falling back to a child renderer and then to
			// the transform's own position.
			Vector3 toPos = m_to.position;
			
			DynamicCamera dynCam = GetComponent<DynamicCamera>();
			if(m_to.renderer != null){
				Bounds b = m_to.renderer.bounds;
				toPos = b.center;
			}
			else {
				Renderer r = m_to.GetComponentInChildren<Renderer>();
				if(r != null)  {
					toPos = r.bounds.center;
				}
			}
			//	Compute our own camera height.  This would be much easier using the recording from the dynamic
			//	camera out the camera to world, but the camera is sometimes still disabled at this point, so this
			//	snippet gets done twice (ugh).
			PathGuide  path = dynCam.m_minYSpline;
			if(path != null){
				BezierCurve spline = path.GetSpline ();
				if(spline != null){
					Vector3 sample = spline.CalculateSplinePointFromPosition(toPos,false);
					float minheight = sample.y + m_dynCamera.m_lerpedOffset.m_offsetPosition.y + m_dynCamera.m_lerpedOffset.m_offsetPositionLock.y;	
					// Raise the target to the spline height plus the camera offsets so the camera
					// never aims below the floor line. Example: spline y 2, offsets 1 and 0.5 give
					// a 3.5 minimum.
					if(toPos.y < minheight){
						toPos.y = minheight;
					}
				}
			}
			   
			// A missing curve gives 1, which jumps straight to the target on the first frame.
			float pancurvv = m_panCurve == null ? 1.0f : m_panCurve.Evaluate(m_panTimer.GetElapsed());
			
			float t = Mathf.Clamp01(pancurvv);
			 
			Vector3 pos = Vector3.Lerp(m_originalDeathPosition, toPos,t);
			pos = Vector3.Lerp(transform.position, pos, m_lerpSpeed);
			
			// Clamp again after blending, because a blend from a low start position can pass under
			// the spline even when the target is above it.
			if(path != null){
				BezierCurve spline = path.GetSpline ();
				if(spline != null){
					Vector3 sample = spline.CalculateSplinePointFromPosition(pos,false);
					float minheight = sample.y + m_dynCamera.m_lerpedOffset.m_offsetPosition.y + m_dynCamera.m_lerpedOffset.m_offsetPositionLock.y;
				
					if(pos.y < minheight){
						pos.y = minheight;
					}
				}
			}
       
            // Pan changes only x and y; z is left to the zoom branch.
            transform.position = new Vector3(pos.x, pos.y, transform.position.z);             
        }

        if (m_zoomTimer.IsTiming())
        {
			float zoomcurvv = m_zoomCurve == null ? 1.0f : m_zoomCurve.Evaluate(m_zoomTimer.GetElapsed());
			
            float t = Mathf.Clamp01(zoomcurvv);

            float zpos = Mathf.Lerp(m_originalDeathZoom, m_zoomPosition, t);
			// t is clamped to 1 here too, so zpos stays the curve value.
			zpos = Mathf.Lerp(m_originalDeathZoom, zpos, m_lerpSpeed);


            transform.position = new Vector3(
                transform.position.x,
                transform.position.y,
                zpos
                );
            
        }
    }

    public void OnDeath(GameObject killed, GameObject friend, DamageDef def, bool both)
    {
        LockedCamera locked = GetComponent<LockedCamera>();

        m_dynCamera = GetComponent<DynamicCamera>();

        CameraTransitionController transController = GetComponent<CameraTransitionController>();
        // Stop any camera transition in progress, and put both cameras into CalculateValuesOnly so
        // this component drives the transform.
        transController.Cancelled = true;

        m_dynCamera.CalculateValuesOnly = true;
        locked.CalculateValuesOnly = true;

        GameObject safe = friend;
        CharacterAnimBase frAnim = friend.GetComponent<CharacterAnimBase>();
        if (frAnim != null)
        {
            GameObject rag = frAnim.CurrentRagdoll();
            if (rag != null)
            {
                safe = rag;
            }
        }

        GameObject killer = killed;
        CharacterAnimBase killerAnim = killed.GetComponent<CharacterAnimBase>();
        if (killerAnim != null)
        {
            GameObject killerRagdoll = killerAnim.CurrentRagdoll();
            if (killerRagdoll != null)
            {
                killer = killerRagdoll;
            }
        }
        // When both is true, no timers start and m_lockFriendPosition keeps the value set on an
        // earlier call.
        if (!both)
        {
			m_lockFriendPosition = false;
            switch (def.CameraMode)
            {
                // Nothing starts no timer, so Update leaves the camera where it is.
                case CameraDeathMode.Nothing:
                    break;
                case CameraDeathMode.PanToSafeCharacter:
                    m_to = safe.transform;
					m_lockFriendPosition = true;
					m_lastFriendPosition = transform.position;
                    m_panTimer.StartTiming();
                    break;
                case CameraDeathMode.ZoomToSafeCharacter:
                    m_to = safe.transform;
					m_lockFriendPosition = true;
					m_lastFriendPosition = transform.position;
                    m_panTimer.StartTiming();
                    m_zoomTimer.StartTiming();
                    break;
                case CameraDeathMode.ZoomToDyingCharacter:
                    // Targets the dying character's ragdoll if it has one.
                    m_to = killer.transform;
                    m_panTimer.StartTiming();
                    m_zoomTimer.StartTiming();
                    break;
            }
        }
		
		// The pan and zoom start points come from here, so this must run after the mode switch has
		// set the flag.
		if(m_lockFriendPosition)
		{
			m_originalDeathPosition = m_lastFriendPosition;
			m_originalDeathZoom		= m_lastFriendPosition.z;
		}
		else
		{
			m_originalDeathPosition = transform.position;
			m_originalDeathZoom		= transform.position.z;
   
		}
    }

    public void Reset()
    {
        m_panTimer.StopTiming();
        m_zoomTimer.StopTiming();

        LockedCamera locked = GetComponent<LockedCamera>();
        DynamicCamera dyn = GetComponent<DynamicCamera>();

        dyn.CalculateValuesOnly = false;
        // Only DynamicCamera goes back to full control; LockedCamera stays in CalculateValuesOnly.
        locked.CalculateValuesOnly = true;
    }
}
