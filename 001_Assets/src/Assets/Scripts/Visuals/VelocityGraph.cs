/// <summary>
/// DEBUGGING TOOL
/// </summary>

public class VelocityGraph
{
    /// <summary>
    /// Four graphs: cyan for magnitude, and red, green and blue for the X, Y and Z components.
    /// </summary>
    private DebugTools.DebugGraph m_velAggGraph = new DebugTools.DebugGraph(150, UnityEngine.Color.cyan, UnityEngine.Color.white);
    private DebugTools.DebugGraph m_velAggGraph_X = new DebugTools.DebugGraph(150, UnityEngine.Color.red, UnityEngine.Color.white);
    private DebugTools.DebugGraph m_velAggGraph_Y = new DebugTools.DebugGraph(150, UnityEngine.Color.green, UnityEngine.Color.white);
    private DebugTools.DebugGraph m_velAggGraph_Z = new DebugTools.DebugGraph(150, UnityEngine.Color.blue, UnityEngine.Color.white);

    /// <summary>
    /// Places the magnitude graph at (x, y) and the X, Y and Z graphs 160, 320 and 480 to the
    /// right, then resets the scale to 1, so any SetScale call must come afterwards.
    /// </summary>
    public void Start(float x, float y)
    {
        m_velAggGraph.SetPosition(x, y);
        m_velAggGraph_X.SetPosition(x + 160, y);
        m_velAggGraph_Y.SetPosition(x + 320, y);
        m_velAggGraph_Z.SetPosition(x + 480, y);

        SetScale(1);
    }

    public void Update(UnityEngine.Vector3 velocity)
    {
        // The axis graphs get absolute values, so sign is lost: (-3, 0, 4) feeds 5, 3, 0 and 4.
        m_velAggGraph.AddData(velocity.magnitude);
        m_velAggGraph.Update();
        m_velAggGraph_X.AddData(UnityEngine.Mathf.Abs(velocity.x));
        m_velAggGraph_X.Update();
        m_velAggGraph_Y.AddData(UnityEngine.Mathf.Abs(velocity.y));
        m_velAggGraph_Y.Update();
        m_velAggGraph_Z.AddData(UnityEngine.Mathf.Abs(velocity.z));
        m_velAggGraph_Z.Update();
    }

    public void Draw()
    {
        m_velAggGraph.DrawData();
        m_velAggGraph_X.DrawData();
        m_velAggGraph_Y.DrawData();
        m_velAggGraph_Z.DrawData();
    }

    /// <summary>
    /// Applies one scale to all four graphs.
    /// </summary>
    public void SetScale(float scale)
    {
        m_velAggGraph.SetScale(scale);
        m_velAggGraph_X.SetScale(scale);
        m_velAggGraph_Y.SetScale(scale);
        m_velAggGraph_Z.SetScale(scale);
    }
}
