using UnityEngine;

// This class is the base for any interactions that start with positioning the player and AI before
// assuming partner control. Think of picking up an object, being positioned in a swipe area, standing in a spot
// to open and activate a portal.
// Basically these are interactions where we must start the interaction by placing the player or AI in some control
// location before beginning the main interaction logics 
public abstract class PositionedInteractiveBehavior : InteractiveBehavior
{
    public float m_locationLerpTime = 0.3f; // this value is used to lerp the character to the given position/rotation

    protected Timer m_positioningTimer; // a timer that keep track of qhen the characters started/ended lerping

    // variables that are required to lerp the chatacters position
    private Vector3 m_finalPos;
    private Vector3 m_initPos;

    // variables that are required to lerp the character when they also have a forced final rotation
    private Quaternion m_finalRot;
    private Quaternion m_initRot;
    private bool m_doRotation;

    // set up the main timer for the positioner
    protected override void Awake()
    {
        base.Awake();

        m_positioningTimer = new Timer();
    }

    // update method that runs the logics to lerp on the character if needed
    protected override void Update()
    {
        base.Update();

        if (m_positioningTimer.IsTiming())
        {
            // Fraction of the lerp done. For example, 0.15 s elapsed of 0.3 s gives 0.5, which is
            // halfway. Lerp and Slerp clamp it to 1, so a late frame still lands on the final
            // pose. m_locationLerpTime must be above zero.
            float moveDelta = m_positioningTimer.GetElapsed() / m_locationLerpTime;
            Vector3 currPos = Vector3.Lerp(m_initPos, m_finalPos, moveDelta);

            if (m_doRotation)
            {
                Quaternion currRot = Quaternion.Slerp(m_initRot, m_finalRot, moveDelta);
                transform.rotation = currRot;
            }

            // move the character controller towards the lerped position
            Vector3 metricDelta = currPos - transform.position;
            m_animCtrl.CharController.Move(metricDelta);

            // Checked after the move so the last frame still applies its step before timing stops.
            if (m_positioningTimer.IsRunElapsed(m_locationLerpTime))
            {
                StopPositionTiming();
            }
        }
    }

    // set the final location from the trigger's locators and start timing the lerp towards it
    public override bool Begin(GameObject obj, InteractionTrigger trigger )
    {
        // handles startup behavior and animation sets
        if (!base.Begin(obj, trigger))
        {
            return false;
        }

        switch ( trigger.m_locatorType )
        {
            case InteractionLocatorType.Dynamic:
                // A zero vector counts as "no locator". In that case nothing is positioned and
                // InPosition is left as it was.
                if ( trigger.ClosestLocator != Vector3.zero ) // position character/AI at the closest dynamic locator
                {
                    Vector3 targetPos = trigger.ClosestLocator;

                    RaycastHit hitInfo;
                    Ray ray = new Ray(targetPos, Vector3.down);
                    // Drops the target onto whatever is below it, ignoring characters. If nothing
                    // is hit, the raw locator position is used.
                    if (Physics.Raycast(ray, out hitInfo, Mathf.Infinity, PhysicsUtils.IgnoreCharactersMask ))
                    {
                        m_finalPos = hitInfo.point;
                    }
                    else
                    {
                        m_finalPos = targetPos;
                    }

                    m_initPos = transform.position;
                    StartPositionTiming();
                }
                break;
            case InteractionLocatorType.Explicit:
                if (trigger.m_locatorForward || trigger.m_locatorBackward)
                {
                    // Either locator stands in for the missing one, so a single locator serves
                    // both directions.
                    Transform backUsed = trigger.m_locatorBackward;
                    if (backUsed == null)
                    {
                        backUsed = trigger.m_locatorForward;
                    }
                    Transform forwardUsed = trigger.m_locatorForward;
                    if (forwardUsed == null)
                    {
                        forwardUsed = trigger.m_locatorBackward;
                    }
                    m_finalPos = m_animCtrl.IsForwardDirection?forwardUsed.position:backUsed.position;
                    m_finalRot = m_animCtrl.IsForwardDirection?forwardUsed.rotation:backUsed.rotation;

                    m_initPos = transform.position;
                    m_initRot = transform.rotation;

                    m_doRotation = trigger.m_locateWithRotation;

                    StartPositionTiming();
                }
                break;
            default:
                break;
        }

        // Returns true even when no locator applies and no lerp starts.
        return true;
    }

    // re-enable the path controller when the interaction ends
    public override void End()
    {
        base.End();

        if ( m_pathCtrl )
        {
            m_pathCtrl.Following = true;
        }
    }
       
    // helper method used to start timing
    // starts a timer and disables the path controller 
    public void StartPositionTiming()
    {
        m_positioningTimer.StartTiming();

        // Stays false until StopPositionTiming runs when the lerp finishes.
        InPosition = false;

        // Path following is off for the whole lerp. It comes back on in StopPositionTiming or End.
        if ( m_pathCtrl )
        {
            m_pathCtrl.Following = false;
        }
    }

    // helper method used to stop timing
    // stops a timer and enables the path controller
    public void StopPositionTiming()
    {
        m_positioningTimer.StopTiming();

        InPosition = true;

        if ( m_pathCtrl )
        {
            m_pathCtrl.Following = true;
        }
    }

    // helper method to pause timing
    public void PausePositionTiming( bool pause )
    {
        if (pause)
        {
            m_positioningTimer.Pause();
        }
        else
        {
            m_positioningTimer.Resume();
        }
    }

    // a flag to check if the character is in position
    public bool InPosition
    {
        get;
        set;
    }

    // the position we start with
    public Vector3 InitialPosition
    {
        get { return m_initPos; }
        set { m_initPos = value; }
    }

    // the position we end up in after lerping
    public Vector3 FinalPosition
    {
        get { return m_finalPos; }
        set { m_finalPos = value; }
    }
}
