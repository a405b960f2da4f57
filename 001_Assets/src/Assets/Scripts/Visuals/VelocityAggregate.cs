/*
 * Estimates an object's velocity each Update, or each FixedUpdate when m_useFixedUpdates is set,
 * as position change over time change using the matching Time.time or Time.fixedTime clock.
 * Position comes from an IPositionReporter on the same object when one exists, otherwise from the
 * transform. Each raw velocity goes into a circular history of m_historySize samples. The mean of
 * that history is the smoothed velocity, which the lateral and vertical accessors split into its
 * horizontal part and its y component.
 */
using UnityEngine;

public class VelocityAggregate : MonoBehaviour 
{
    protected Vector3 m_velocity;
    protected Vector3 m_smoothedVelocity = new Vector3(0,0,0);

    protected CircleBuffer<Vector3> m_velHistory;
    protected Vector3 m_lastPosition;
    protected float m_lastTimeStamp;
    protected float m_velocityScale;
    protected float m_speed;
    protected float m_deltaTime;

    protected bool m_firstUpdate = true;

    public int m_historySize = 5;
    public bool m_enableDebugGUI = false;

    public bool m_useFixedUpdates = false;

    protected IPositionReporter m_position = null;

    protected VelocityGraph m_velAggGraph = new VelocityGraph();
    protected VelocityGraph m_smoothVelAggGraph = new VelocityGraph();

    void UpdateDebug()
    {
        if (!m_enableDebugGUI)
            return;

        m_velAggGraph.Update(m_velocity);
        m_smoothVelAggGraph.Update(m_smoothedVelocity);
    }

    void DrawDebug()
    {
        m_velAggGraph.Draw();
        m_smoothVelAggGraph.Draw();
    }

    void Start () 
	{
        // Clamping keeps the history at least one slot long.
        if (m_historySize < 1)
            m_historySize = 1;
        m_velHistory = new CircleBuffer<Vector3>(m_historySize);
        m_position = GetComponent(typeof (IPositionReporter)) as IPositionReporter;

        // The graphs are rebuilt here and stacked at y 10 and 90. SetScale comes after Start
        // because Start resets the scale to 1.
        m_velAggGraph = new VelocityGraph();
        m_smoothVelAggGraph = new VelocityGraph();
        m_velAggGraph.Start(15, 10);
        m_velAggGraph.SetScale(5);
        m_smoothVelAggGraph.Start(15, 90);
        m_smoothVelAggGraph.SetScale(5);

        ClearVelocity();
    }

    void FixedUpdate()
    {
        if (m_useFixedUpdates)
            DoUpdateLoop();
    }

    void Update()
    {
        if (!m_useFixedUpdates)
            DoUpdateLoop();
    }

    protected virtual void DoUpdateLoop()
    {
        float time = m_useFixedUpdates ? Time.fixedTime : Time.time;
        m_deltaTime = time - m_lastTimeStamp;

        // The first step, and any step with no elapsed time, only records position and time, so
        // there is no division by zero. For example, moving 2 units in 0.5 s gives 4 units/s.
        if (m_firstUpdate == false && m_deltaTime > 0)
        {
            m_velocity = (CurrentPosition - m_lastPosition) / m_deltaTime;
            m_velHistory.Add(m_velocity);
            CalculateSmoothedVelocity();
            m_speed = m_velocity.magnitude;

            UpdateDebug();
        }

        if (m_firstUpdate)
            m_firstUpdate = false;

        m_lastPosition = CurrentPosition;
        m_lastTimeStamp = time;
    }

    public Vector3 CurrentPosition
    {
        get
        {
            if (m_position == null)
                return transform.position;

            return m_position.ReportPosition();
        }
    }

    public Vector3 GetVelocity()
    {
        return m_velocity;
    }

    /// <summary>
    /// A plain mean of the buffered samples: x values 2, 4 and 6 average to 4.
    /// </summary>
    protected void CalculateSmoothedVelocity()
    {
        m_smoothedVelocity = Vector3.zero;
        if (m_velHistory.Count > 0)
        {
            for (int i = 0; i < m_velHistory.Count; i++)
            {
                m_smoothedVelocity += m_velHistory.Buffer[i];
            }
            m_smoothedVelocity /= m_velHistory.Count;
        }
    }

    public Vector3 GetSmoothedVelocity()
    {
        return m_smoothedVelocity;
    }

    public Vector3 GetSmoothedLateralVelocity()
    {
        Vector3 lateral = m_smoothedVelocity;
        // Drops y, Unity's up axis. A smoothed velocity of (3, 5, 4) gives a lateral velocity of
        // (3, 0, 4) and a lateral speed of 5.
        lateral.y = 0.0f;
        return lateral;
    }

    public float GetSmoothedVerticalSpeed()
    {
        Vector3 vertical = m_smoothedVelocity;
        return vertical.y;
    }

    public float GetSmoothedLateralSpeed()
    {
        return GetSmoothedLateralVelocity().magnitude;
    }

    public void ClearVelocity()
    {
        if (m_velHistory != null)
            m_velHistory.Fill(Vector3.zero);

        m_lastTimeStamp = Time.time;
        // Re-basing the last position and time makes the next step measure motion from here rather
        // than from before the clear.
        m_lastPosition = CurrentPosition;
        m_smoothedVelocity = Vector3.zero;
        m_velocity = Vector3.zero;
    }

}
