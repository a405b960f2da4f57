/*
 * Holds actors inside a trigger at an attract point and reports who occupies it. Tracked actors
 * are pulled toward the point each frame, and their rigidbodies are switched to kinematic on
 * entry. The first actor to come within the threshold becomes the occupant, any other actor
 * overlapping it raises a conflict, and Expel throws the occupant out and frees the point. Each
 * change is announced as a CaptureOccupancy game event carrying an OccupancyArgs.
 */
using UnityEngine;
using static MathUtils;

public class OccupancyArgs : GameEventArgs
{
    public enum EventType
    {
        Occupy,
        Conflict,
        Expulsion
    }

    /// <summary>
    /// The visitor is null for occupy and expulsion events and is set only for conflicts.
    /// </summary>
    public OccupancyArgs(GameObject o, GameObject v, EventType t)
    {
        m_occupant = o;
        m_visitor = v;
        m_type = t;
    }

    public GameObject m_occupant;
    public GameObject m_visitor;        // who is conflicting?
    public EventType m_type;
}

public class CaptureTrigger : TriggerBase
{
    [SerializeField] private Transform m_attractPos;
    [SerializeField] private float m_attractStrength = 5f;
    [SerializeField] private float m_threshold = 0.2f;
    [SerializeField] private Color m_occupiedColor = new Color(0.9f, 0.1f, 0.1f, 0.55f);
    [SerializeField] private Vector3 m_expulsionDirection = Vector3.up;
    [SerializeField] private float m_expulsionForce = 12f;

    private Color m_vacantColor;
    private GameObject m_occupant;

    public override void SetupNewTrigger()
    {
        base.SetupNewTrigger();
        GameObject newPoint = new GameObject("AttractPosition");
        newPoint.transform.parent = transform;
        newPoint.transform.localPosition = Vector3.zero;
        m_attractPos = newPoint.transform;
    }

 	private void Reset()
    {
        m_shape = TriggerBase.TriggerShape.Box;
        m_triggerColor = new Color(0.15f, 0.9f, 0.5f, 0.55f);
        // Actor tracking is required, because Update works through the list of actors inside.
        m_trackActors = true;
    }

    protected override void Start()
    {
        base.Start();
        if (m_attractPos == null)
        {
            Logging.LogWarning("No attract point for capture trigger");
        }

        // The inspector color is kept as the vacant color before Update starts swapping
        // m_triggerColor.
        m_vacantColor = m_triggerColor;
    }

    protected override void Update()
    {
        base.Update();

        for (int i = 0; i < m_actorsInside.Count; i++)
        {
            GameObject actor = m_actorsInside[i];
            if (actor != null)
            {
                Vector3 lerpedPos = actor.transform.position;
                // Moves m_attractStrength * Time.deltaTime of the remaining distance per frame: 5
                // * 0.016 = 0.08, about 8%.
                lerpedPos = Vector3.Lerp(actor.transform.position, m_attractPos.position, m_attractStrength * Time.deltaTime);
                // Compared squared, so a threshold of 0.2 means a squared distance under 0.04.
                // Only a vacant point can be taken.
                if (!IsOccupied && Vector3.SqrMagnitude(m_attractPos.position - lerpedPos) < MathUtils.Square(m_threshold))
                {
                    m_occupant = actor;
                    GameEventManager.Instance.FireEvent(GameEvent.CaptureOccupancy, gameObject, new OccupancyArgs(m_occupant, null, OccupancyArgs.EventType.Occupy));
                }

                // Depth is kept, so actors are only pulled in x and y.
                lerpedPos.z = actor.transform.position.z;
                actor.transform.position = lerpedPos;

                if (IsOccupied && actor != m_occupant)
                {

                    // Fires every frame that the bounds overlap, not once per contact.
                    if (actor.collider.bounds.Intersects(m_occupant.collider.bounds))
                    {
                        GameEventManager.Instance.FireEvent(GameEvent.CaptureOccupancy, gameObject, new OccupancyArgs(m_occupant, actor, OccupancyArgs.EventType.Conflict));
                    }
                }
            }
        }

        m_triggerColor = IsOccupied ? m_occupiedColor : m_vacantColor;
    }

    public bool IsOccupied
    {
        get
        {
            return m_occupant != null;
        }
    }

    protected override void OnTriggerEnter(Collider other)
    {
        base.OnTriggerEnter(other);
        if (m_skippedActor)
        {
            return;
        }

        OnCaptureObject(other.gameObject);
    }


    private void OnCaptureObject(GameObject obj)
    {
        // Kinematic bodies aren't moved by forces, so the position writes in Update decide where
        // the actor goes.
        if (obj.rigidbody != null && !obj.rigidbody.isKinematic)
        {
            obj.rigidbody.isKinematic = true;
        }
    }

    public void Expel()
    {
        if (! IsOccupied)
        {
            return;
        }

        // Without a rigidbody, nothing happens and the occupant stays.
        if (m_occupant.rigidbody == null)
        {
            return;
        }

        // Set back to regular physics
        m_occupant.rigidbody.isKinematic = false;
        m_occupant.rigidbody.AddForce(m_expulsionDirection * m_expulsionForce, ForceMode.Impulse);
        GameEventManager.Instance.FireEvent(GameEvent.CaptureOccupancy, gameObject, new OccupancyArgs(m_occupant, null, OccupancyArgs.EventType.Expulsion));
        // Removing the occupant from tracking stops the pull, and the override below clears the
        // occupant.
        RemoveTrackedActor(m_occupant);
    }

    public override void RemoveTrackedActor(GameObject obj)
    {
        base.RemoveTrackedActor(obj);
        m_occupant = null;
    }

    public override void OnDrawGizmos()
    {
        base.OnDrawGizmos();
        Gizmos.DrawIcon(m_attractPos.position, "icons_magnet");  //instead of a sprite
        Gizmos.color = Color.red;
        Gizmos.DrawLine(m_attractPos.position, m_attractPos.position + m_expulsionDirection.normalized);
    }
}
