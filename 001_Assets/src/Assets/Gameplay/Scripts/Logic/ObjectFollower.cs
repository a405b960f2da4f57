/*
 * Makes this object follow a target's position and optionally turn toward it. With m_master set,
 * it keeps the offset it had from that transform at Start. Otherwise it follows a player actor or
 * the active camera, and m_offset stays zero unless m_master was set at Start. Locked axes keep
 * their Start values. Orientation either rotates about Z in the 2D mode, or lerps toward a look
 * rotation when the target lies within m_maxOrientationAngle of straight down, turning faster the
 * nearer it is to that axis.
 */
using System;

using UnityEngine;

public class ObjectFollower : MonoBehaviour 
{
    public enum FollowType
    {
        FollowActor,
        FollowCamera
    }

    public Transform                m_master;

    public ActorType                m_actorType = ActorType.Girl;
    public FollowType               m_followType;

    public bool                     m_translateToTarget = true;
    public bool                     m_lockX;
    public bool                     m_lockY;
    public bool                     m_lockZ;

    public bool                     m_orientToTarget;
    public float                    m_maxOrientationAngle = 25f;
    /// <summary>
    /// Maps closeness to straight down to a speed factor, where 1 is on the axis and 0 is at the
    /// angle limit. The factor is 0.05 near the limit, 0.3 at 0.8 and 1 on the axis.
    /// </summary>
    public AnimationCurve           m_lerpCurve = new AnimationCurve(new Keyframe(0f, .05f), 
                                                                    new Keyframe(.3f, .05f),
                                                                    new Keyframe(.8f, .3f),
                                                                    new Keyframe(1f, 1f));
    public bool                     m_2dPlaneOrientation;
    public float                    m_orientationSpeed2d = 2f;

    private Vector3                 m_offset;
    private Vector3                 m_initPosition;
    private Quaternion              m_initRotation;

    /// <summary>
    /// The cosine of the maximum angle, computed once in Start; the default 25 degrees gives about
    /// 0.906. Later changes to m_maxOrientationAngle don't update it.
    /// </summary>
    private float                   m_maxOrientationDotProduct;

    private float                   m_orientationSpeed = 50f;

    void 
    Start () 
    {
        m_initPosition = transform.position;

        if(m_master)
        {
            m_offset = m_master.transform.position - transform.position;
        }

        m_initRotation = transform.rotation;

        m_maxOrientationDotProduct = Mathf.Cos(m_maxOrientationAngle * Mathf.Deg2Rad);
	}
	
	void 
    Update () 
    {
        if(m_master)
        {
            transform.position = m_master.transform.position - m_offset;
    
            Vector3 pos = transform.position;
            // Locked axes revert to their Start position, so with m_lockY set the follower only
            // moves horizontally.
            if(m_lockX)
            {
                pos.x = m_initPosition.x;
            }
            if(m_lockY)
            {
                pos.y = m_initPosition.y;
            }
            if(m_lockZ)
            {
                pos.z = m_initPosition.z;
            }
            transform.position = pos;

            if(m_orientToTarget)
            {
                UpdateOrientation(m_master.transform.position);
            }
            else
            {
                // Without orientation, the rotation is reset every frame to the one from Start.
                transform.rotation = m_initRotation;
            }
        }
        else
        {
            // Nothing follows until GamestateManager has an instance.
            if(GamestateManager.Instance == null)
            {
                return;
            }

            switch(m_followType)
            {
                case FollowType.FollowActor:
                {
                    GameObject actor = PlayerManager.GetPlayer(m_actorType);

                    if(actor == null)
                    {
                        return;
                    }

                    if(m_translateToTarget)
                    {
                        UpdatePosition(actor.transform.position);
                    }
                    
                    if(m_orientToTarget)
                    {
                        UpdateOrientation(actor.transform.position);
                    }

                    break;
                }
                // Camera following only moves the object; orientation isn't applied in this mode.
                case FollowType.FollowCamera:
                {
                    GameObject camera = CameraManager.Instance.ActiveCameraObject;

                    if(camera != null)
                    {
                        UpdatePosition(camera.transform.position);
                    }

                    break;
                }
                default:
                {
                    break;
                }
            }
        }
	}

    private void
    UpdatePosition(Vector3 targetPosition)
    {
        transform.position = targetPosition - m_offset;

        //Maintain things we want to stay locked
        Vector3 pos = transform.position;
        if(m_lockX)
        {
            pos.x = m_initPosition.x;
        }
        if(m_lockY)
        {
            pos.y = m_initPosition.y;
        }
        if(m_lockZ)
        {
            pos.z = m_initPosition.z;
        }
        transform.position = pos;
    }

    private float
    Get2DAngle(Vector3 targetPosition)
    {
        Vector3 positionOrientation = targetPosition - transform.position;
        positionOrientation.Normalize();

        float dotProduct = Vector3.Dot(Vector3.up, positionOrientation);
        // Acos of the dot with up gives 0 to 180 degrees. The result is negated, then flipped for
        // targets to the left. A target straight to the right gives -90, and one to the left gives
        // +90.
        float angle = -(Mathf.Acos(dotProduct) * Mathf.Rad2Deg);

        return angle * (targetPosition.x < transform.position.x ? -1f : 1f);
    }

    private void
    UpdateOrientation2D(Vector3 targetPosition)
    {
        // Z is flattened so that only the XY direction counts.
        targetPosition.z = transform.position.z;

        Vector3 newRotation = new Vector3(0f, 0f, Mathf.LerpAngle(transform.eulerAngles.z, Get2DAngle(targetPosition), Time.deltaTime * m_orientationSpeed2d));
        transform.eulerAngles = newRotation;
    }

    private void
    UpdateOrientation(Vector3 targetPosition)
    {
        if(m_2dPlaneOrientation)
        {
            UpdateOrientation2D(targetPosition);
            return;
        }

        // Returns early when the XY check puts the target at this object's position, because the
        // flattened direction in GetOrientation would then be zero.
        if(MathUtils.VectorUtils.ApproximatelyXY(targetPosition, transform.position, 0.00001f))
        {
            return;
        }

        Quaternion orientation = GetOrientation(targetPosition);

        if(!MathUtils.IsValidRotation(ref orientation))
        {
            return;
        }

        // This compares the look direction with straight down, where 1 means directly below.
        // Targets farther than m_maxOrientationAngle from down are ignored, and the rotation is
        // held.
        float dotProduct = Vector3.Dot(-Vector3.up, (orientation * Vector3.forward));
        if(dotProduct < m_maxOrientationDotProduct)
        {
            return;
        }

        float scaleSpeed = m_orientationSpeed;

        float angle = Mathf.Acos(dotProduct) * Mathf.Rad2Deg;

        // With the default 25 degrees, a target 10 degrees off down gives a percentage of 0.6.
        // That yields a curve value between 0.05 and 0.3, scaling the lerp rate of 50 per second.
        float percentage = Mathf.Clamp(1f - (angle / m_maxOrientationAngle), 0f, 1f);
        float multiplier = m_lerpCurve.Evaluate(percentage);

        if(!MathUtils.IsValidFloat(multiplier))
        {
            multiplier = 0f;
        }

        scaleSpeed *= multiplier;

        transform.rotation = Quaternion.Lerp(transform.rotation, orientation, Time.deltaTime * scaleSpeed);
    }

    private Quaternion
    GetOrientation(Vector3 targetPosition)
    {
        // Flattening z keeps the look rotation's forward direction in the XY plane.
        targetPosition.z = transform.position.z;

        Vector3 positionOrientation = targetPosition - transform.position;
        positionOrientation.Normalize();
        
        return Quaternion.LookRotation(positionOrientation);
    }
}
