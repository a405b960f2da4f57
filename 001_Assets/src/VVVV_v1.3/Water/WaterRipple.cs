/*
 * Simulates ripples on a water surface in one of two modes: on the GPU with two float render
 * textures and a simulation shader, or on the CPU as a single row of heights that lifts the mesh
 * vertices. Callers queue impacts through Perturb. While the renderer is visible, Update runs as
 * many fixed-period simulation steps as time allows, each step consuming the queue, and then
 * refreshes the material or mesh once. Both modes keep a current and a previous state and swap
 * them after each step. The mode flag is read in Awake to create only one mode's resources, and
 * every later branch must see the same value.
 */
using UnityEngine;
using System.Collections.Generic;

namespace MIVIRO
{

[RequireComponent(typeof(Renderer))]
[RequireComponent(typeof(Collider))]
[RequireComponent(typeof(MeshFilter))]
public class WaterRippleSurface : MonoBehaviour
{
    #region Static members

    private const string sWaterSimulationShaderParameterMainTex = "_MainTex";
    private const string sWaterSimulationShaderParameterPrevTex = "_PrevTex";
    private const string sWaterSimulationShaderParameterPerturbPosition = "_PerturbPosition";
    private const string sWaterSimulationShaderParameterPerturbRadius = "_PerturbRadius";
    private const string sWaterSimulationShaderParameterPerturbStrength = "_PerturbStrength";
    private const string sWaterSimulationShaderParameterDamping = "_Damping";
    private const string sWaterSimulationShaderParameterSleepThreshold = "_SleepThreshold";
    private const int sWaterSimulationShaderPassPerturb = 0;
    private const int sWaterSimulationShaderPassPropagate = 1;

    #endregion

    #region Instance members

    [SerializeField]
    private Shader mWaterSimulationShader;

    #region GPU parameters

    [SerializeField]
    private string mRenderShaderParameterBumpTex = "_BumpTex";
    [SerializeField]
    private string mRenderShaderParameterHeight = "_Height";

    #endregion

    #region CPU parameters

    [SerializeField][Range(0.0f, 1.0f)]
    private float mSimulationPeriod = 0.0166666675f;
    [SerializeField][Range(0.0f, 1.0f)]
    private float mDamping = 0.00375f;
    [SerializeField][Range(0.0f, 1.0f)]
    private float mSleepThreshold = 0.005f;
    [SerializeField][Range(2, 1024)]
    private int mBufferWidth = 128;
    [SerializeField][Range(2, 1024)]
    private int mBufferHeight = 128;
    [SerializeField]
    private bool mCpuCalcEnable = true;
    private Collider mCollider;
    private MeshFilter mMeshFilter;
    private Renderer mRenderer;
    private List<Perturbance> mPerturbances;
    private Timer mSimulationTimer;
    private Material mWaterSimulationMaterial;
    private RenderTexture mBuffer1;
    private RenderTexture mBuffer2;
    private Material mWaterRenderMaterial;
    private Texture2D mCrossSectionReadingTexture;
    private float[] mCpuCalc1;
    private float[] mCpuCalc2;

    #endregion

    #region CPU-related

    private Mesh m_mesh;
    private Vector3[] m_srcMeshVertices;
    private Vector3[] m_dstMeshVertices;
    private float[] m_heightOffsets;

    #endregion

    #endregion
    #region Methods

    #region Instance public interface

    /// <summary>
    /// Maps a world-space impact box onto the collider's x/z footprint. Example: a collider
    /// spanning x 0 to 10 and an impact centered at x 2.5 with width 2 give u 0.25 and radius 0.1.
    /// </summary>
    public void Perturb(Bounds bounds, float strength)
    {
        Bounds detectorBounds = mCollider.bounds;
        Bounds impactBounds = bounds;

        // Guards the division by the collider width below.
        if (detectorBounds.size.x <= 0.0f)
        {
            return;
        }

        Vector2 centerUV = new Vector2(
            (Mathf.Clamp(impactBounds.center.x, detectorBounds.min.x, detectorBounds.max.x) - detectorBounds.min.x) / (detectorBounds.max.x - detectorBounds.min.x),
            (Mathf.Clamp(impactBounds.center.z, detectorBounds.min.z, detectorBounds.max.z) - detectorBounds.min.z) / (detectorBounds.max.z - detectorBounds.min.z));
        // Radius is half the impact width as a fraction of the collider width, so the impact's z
        // extent does not affect it.
        float normalizedRadiusU = impactBounds.size.x / detectorBounds.size.x * 0.5f;

        Perturb(centerUV, normalizedRadiusU, strength);
    }

    /// <summary>
    /// Only queues the impact. It takes effect at the next simulation step in Update and is dropped
    /// if the surface is not visible by then. Radius is held to at least 0.01.
    /// </summary>
    public void Perturb(Vector2 uv, float radius, float strength)
    {
        uv.x = Mathf.Clamp(uv.x, 0.0f, 1.0f);
        uv.y = Mathf.Clamp(uv.y, 0.0f, 1.0f);
        radius = Mathf.Clamp(radius, 0.01f, 1.0f);
        strength = Mathf.Clamp(strength, 0.0f, 1.0f);

        mPerturbances.Add(new Perturbance(uv, radius, strength));
    }

    /// <summary>
    /// Scale applied to heights when moving vertices. It is fixed at 0.5 in CPU mode and otherwise
    /// read from the render material's height property.
    /// </summary>
    public float VertexOffsetScale
    {
        get
        {
            float lResult = 0.5f;
            if (!mCpuCalcEnable)
            {
                lResult = mWaterRenderMaterial.GetFloat(mRenderShaderParameterHeight);
            }
            return lResult;
        }
    }

    /// <summary>
    /// Resamples the first row of the current state into result, taking the lower nearest index.
    /// Example: width 128 and result length 64 give scaleX 2, so result[x] takes element 2x. A
    /// result longer than the width repeats elements.
    /// </summary>
    public void GetCrossSectionVertexOffsets(ref float[] result)
    {
        DebugTools.Assert(result.Length > 0);

        if (!mCpuCalcEnable)
        {
        // ReadPixels copies from the active render texture, so mBuffer1 is made active only for
        // this one-row read.
        RenderTexture.active = mBuffer1;
        mCrossSectionReadingTexture.ReadPixels(new Rect(0.0f, 0.0f, mBufferWidth, 1.0f), 0, 0, false /* no mipmaps */);
        RenderTexture.active = null;
            Color[] pixels = mCrossSectionReadingTexture.GetPixels();
            float scaleX = (float)mBufferWidth / result.Length;
            for (int x = 0; x < result.Length; x++)
            {
                // The height is stored in the alpha channel.
                result[x] = pixels[(int)(x * scaleX)].a;
            }
        }
        else
        {
            float scaleX = (float)mBufferWidth / result.Length;
            for (int x = 0; x < result.Length; x++)
            {
                result[x] = mCpuCalc1[(int)(x * scaleX)];
            }
        }
    }

    #endregion

    #region Message receivers

    protected virtual void Awake()
    {
        mCollider = gameObject.GetComponent<Collider>();
        mMeshFilter = gameObject.GetComponent<MeshFilter>();
        mRenderer = gameObject.GetComponent<Renderer>();
        // Reading MeshFilter.mesh gives this object its own mesh instance, so the vertex writes in
        // CpuUpdateRenderer change only this object.
        m_mesh = mMeshFilter.mesh;
        if (null == m_mesh)
        {
            throw new System.ArgumentNullException("mMeshFilter.mesh");
        }

        mPerturbances = new List<Perturbance>();

        // The mode is fixed here. GPU mode needs a shader and matching render material properties,
        // and CPU mode needs only two arrays of mBufferWidth heights.
        if (!mCpuCalcEnable)
        {
            mWaterSimulationMaterial = new Material(mWaterSimulationShader);
            mWaterRenderMaterial = mRenderer.material;

            ValidateShaders(mWaterSimulationMaterial, mWaterRenderMaterial, mRenderShaderParameterBumpTex, mRenderShaderParameterHeight);

            mBuffer1 = new RenderTexture(mBufferWidth, mBufferHeight, 0 /* depthBits */, RenderTextureFormat.ARGBFloat /* colorFormat */);
            mBuffer2 = new RenderTexture(mBufferWidth, mBufferHeight, 0 /* depthBits */, RenderTextureFormat.ARGBFloat /* colorFormat */);
            // Both state textures start cleared to this color, so the first steps read defined
            // values.
            Color clearColor = new Color(0.0f, 1.0f, 0.0f, 0.0f);
            RenderTexture.active = mBuffer1;
            GL.Clear(true /* clearColor */, true /* clearDepth */, clearColor);
            RenderTexture.active = null;
            RenderTexture.active = mBuffer2;
            GL.Clear(true /* clearColor */, true /* clearDepth */, clearColor);
            RenderTexture.active = null;

            // One row wide, matching the single row read in GetCrossSectionVertexOffsets.
            mCrossSectionReadingTexture = new Texture2D(mBufferWidth, 1);
        }
        else
        {
            mCpuCalc1 = new float[mBufferWidth];
            mCpuCalc2 = new float[mBufferWidth];
            for (int i = 0; i < mBufferWidth; i++)
            {
                mCpuCalc1[i] = mCpuCalc2[i] = 0.0f;
            }
        }
    }

    protected virtual void Start()
    {
        if (!mCpuCalcEnable)
        {
            // These values are pushed to the material once, so later changes to mDamping or
            // mSleepThreshold do not reach the shader. The CPU path reads them on every step.
            mWaterSimulationMaterial.SetFloat(sWaterSimulationShaderParameterDamping, mDamping);
            mWaterSimulationMaterial.SetFloat(sWaterSimulationShaderParameterSleepThreshold, mSleepThreshold);
        }
        else
        {
            // Mesh.vertices returns a copy on each call, so the source keeps the rest positions
            // and the destination is a separate array to write into.
            m_srcMeshVertices = m_mesh.vertices;
            m_dstMeshVertices = m_mesh.vertices;
            m_heightOffsets = new float[mBufferWidth];
        }

        mSimulationTimer = new Timer();
        mSimulationTimer.StartTiming();
    }

    protected virtual void Update()
    {
        if (mRenderer.isVisible)
        {
            bool anyUpdates = false;
            // This catch-up loop runs one step for each elapsed period, so a long frame can run
            // several steps and a short frame may run none.
            while (mSimulationTimer.HasElapsed(mSimulationPeriod))
            {
                mSimulationTimer.AddPeriod(mSimulationPeriod);
                if (!mCpuCalcEnable)
                {
                    UpdateSimulation();
                }
                else
                { 
                    CpuUpdateSimulation();
                }
                anyUpdates = true;
            }

            // The renderer is refreshed at most once per frame, and only if a step ran.
            if (anyUpdates)
            {
                if (!mCpuCalcEnable)
                {
                    UpdateRenderer();
                }
                else
                {
                    CpuUpdateRenderer();
                }
            }
        }
        else
        {
            // Restarting the timer prevents a backlog of steps when the surface becomes visible
            // again. Queued impacts are discarded rather than applied late.
            mSimulationTimer.StartTiming();
            mPerturbances.Clear();
        }
    }

    protected virtual void OnDestroy()
    {
        mSimulationTimer = null;
        Destroy(mCrossSectionReadingTexture);
        mCrossSectionReadingTexture = null;
        Destroy(mBuffer2);
        mBuffer2 = null;
        Destroy(mBuffer1);
        mBuffer1 = null;
        Destroy(mWaterSimulationMaterial);
        mWaterSimulationMaterial = null;
        Destroy(mWaterRenderMaterial);
        mWaterRenderMaterial = null;
        mPerturbances.Clear();
        mCollider = null;
    }

    #endregion

    #region Utility methods

    /// <summary>
    /// Throws ArgumentNullException naming the first missing material or property, so a mismatched
    /// shader fails in Awake rather than during simulation.
    /// </summary>
    private static void ValidateShaders(Material waterSimulationMaterial, Material waterRenderMaterial, string renderShaderParameterBumpTex, string renderShaderParameterHeight)
    {
        if (waterSimulationMaterial == null)
        {
            throw new System.ArgumentNullException("waterSimulationMaterial");
        }

        if (waterRenderMaterial == null)
        {
            throw new System.ArgumentNullException("waterRenderMaterial");
        }

        if (!waterSimulationMaterial.HasProperty(sWaterSimulationShaderParameterMainTex))
        {
            throw new System.ArgumentNullException(sWaterSimulationShaderParameterMainTex);
        }

        if (!waterSimulationMaterial.HasProperty(sWaterSimulationShaderParameterPrevTex))
        {
            throw new System.ArgumentNullException(sWaterSimulationShaderParameterPrevTex);
        }

        if (!waterSimulationMaterial.HasProperty(sWaterSimulationShaderParameterPerturbPosition))
        {
            throw new System.ArgumentNullException(sWaterSimulationShaderParameterPerturbPosition);
        }

        if (!waterSimulationMaterial.HasProperty(sWaterSimulationShaderParameterPerturbRadius))
        {
            throw new System.ArgumentNullException(sWaterSimulationShaderParameterPerturbRadius);
        }

        if (!waterSimulationMaterial.HasProperty(sWaterSimulationShaderParameterPerturbStrength))
        {
            throw new System.ArgumentNullException(sWaterSimulationShaderParameterPerturbStrength);
        }

        if (!waterSimulationMaterial.HasProperty(sWaterSimulationShaderParameterDamping))
        {
            throw new System.ArgumentNullException(sWaterSimulationShaderParameterDamping);
        }

        if (!waterSimulationMaterial.HasProperty(sWaterSimulationShaderParameterSleepThreshold))
        {
            throw new System.ArgumentNullException(sWaterSimulationShaderParameterSleepThreshold);
        }

        if (!waterRenderMaterial.HasProperty(renderShaderParameterBumpTex))
        {
            throw new System.ArgumentNullException(renderShaderParameterBumpTex);
        }

        if (!waterRenderMaterial.HasProperty(renderShaderParameterHeight))
        {
            throw new System.ArgumentNullException(renderShaderParameterHeight);
        }
    }

    private static void SwapBuffers(ref RenderTexture bufferA, ref RenderTexture bufferB)
    {
        RenderTexture lSwapBuffer = bufferA;
        bufferA = bufferB;
        bufferB = lSwapBuffer;
    }

    /// <summary>
    /// Each queued impact goes through the perturb pass into a temporary texture, which is then
    /// copied back, so each blit reads and writes different textures. The propagate pass then reads
    /// the current state (mBuffer1) and the previous state (mBuffer2) and writes the new state over
    /// the previous one. The swap leaves mBuffer1 holding the newest state.
    /// </summary>
    private void UpdateSimulation()
    {
        for (int i = 0; i < mPerturbances.Count; i++)
        {
            mWaterSimulationMaterial.SetTexture(sWaterSimulationShaderParameterMainTex, mBuffer1);
            mWaterSimulationMaterial.SetVector(sWaterSimulationShaderParameterPerturbPosition, mPerturbances[i].UV);
            mWaterSimulationMaterial.SetFloat(sWaterSimulationShaderParameterPerturbRadius, mPerturbances[i].Radius);
            mWaterSimulationMaterial.SetFloat(sWaterSimulationShaderParameterPerturbStrength, mPerturbances[i].Strength);
            RenderTexture lPerturbBuffer = RenderTexture.GetTemporary(mBuffer1.width, mBuffer1.height, 0, mBuffer1.format);
            Graphics.Blit(mBuffer1, lPerturbBuffer, mWaterSimulationMaterial, sWaterSimulationShaderPassPerturb);
            Graphics.Blit(lPerturbBuffer, mBuffer1);
            RenderTexture.ReleaseTemporary(lPerturbBuffer);
        }
        mPerturbances.Clear();

        mWaterSimulationMaterial.SetTexture(sWaterSimulationShaderParameterMainTex, mBuffer1);
        mWaterSimulationMaterial.SetTexture(sWaterSimulationShaderParameterPrevTex, mBuffer2);
        Graphics.Blit(mBuffer1, mBuffer2, mWaterSimulationMaterial, sWaterSimulationShaderPassPropagate);
        SwapBuffers(ref mBuffer1, ref mBuffer2);
    }

    private void UpdateRenderer()
    {
        // After UpdateSimulation's swap, mBuffer2 holds the state from one step before mBuffer1.
        mWaterRenderMaterial.SetTexture(mRenderShaderParameterBumpTex, mBuffer2);
    }

    private void CpuUpdateSimulation()
    {
        // apply perturbances
        for (int p = 0; p < mPerturbances.Count; p++)
        {
            // The impact covers indices from u minus radius to u plus radius, clamped and scaled
            // to the last index, and v is not used in this mode. Example: width 128, u 0.5 and
            // radius 0.1 give a = 50 and b = 76, inclusive.
            int a = (int)(Mathf.Clamp01(mPerturbances[p].UV.x - mPerturbances[p].Radius) * (mBufferWidth - 1));
            int b = (int)(Mathf.Clamp01(mPerturbances[p].UV.x + mPerturbances[p].Radius) * (mBufferWidth - 1));
            for (int i = a; i <= b; i++)
            {
                mCpuCalc1[i] += mPerturbances[p].Strength * 0.375f; // amplify the perturbance
            }
        }
        mPerturbances.Clear();

        // calculate wave propagation and damping
        float d = 2.0f / 3.0f;
        float damping = 1.0f - mDamping;
        for (int x = 0; x < mBufferWidth; x++)
        {
            float val = mCpuCalc1[x];
            float val0 = x > 0 ? mCpuCalc1[x - 1] : val;
            float val1 = x < mBufferWidth - 1 ? mCpuCalc1[x + 1] : val;
            // This is a two-buffer wave step: the new height is two thirds of the three-cell sum,
            // minus the previous height, then damped. An edge cell uses its own value for the
            // missing neighbor. Example: a lone 1 with zero history gives 0.667 × 0.99625 ≈ 0.664
            // at the default damping.
            float avg = (val0 + val + val1) * d;
            float acc = -mCpuCalc2[x];
            float velocity = (avg + acc) * damping;
            // Values at or below the sleep threshold snap to zero, so the row settles to rest.
            // Writing into the previous array in place works because neighbors are read only from
            // mCpuCalc1.
            mCpuCalc2[x] = Mathf.Abs(velocity) > mSleepThreshold ? velocity : 0.0f;
        }

        // swap crossections
        float[] swap = mCpuCalc1;
        // After the swap, mCpuCalc1 holds the newest state, which is the array
        // GetCrossSectionVertexOffsets reads.
        mCpuCalc1 = mCpuCalc2;
        mCpuCalc2 = swap;
    }

    private void CpuUpdateRenderer()
    {
        // m_heightOffsets has mBufferWidth entries, so the sampling is one to one.
        GetCrossSectionVertexOffsets(ref m_heightOffsets);
        var lVertexOffsetScale = VertexOffsetScale;

        for (int y = 0; y < mBufferHeight; y++)
        {
            // Lerp(0, 1, t) equals t, so the scale falls linearly from full at row 0. With height
            // 128, row 64 gets half.
            var lLocalVertexOffsetScale = lVertexOffsetScale * Mathf.Lerp(0.0f, 1.0f, 1.0f - (float)y / mBufferHeight);
            for (int x = 0; x < mBufferWidth; x++)
            {
                // Assumes the vertices are laid out row by row as mBufferHeight rows of
                // mBufferWidth each, and a mesh with fewer vertices throws here. Offsets are added
                // to the rest positions, so they do not accumulate across frames.
                m_dstMeshVertices[y * mBufferWidth + x].y = m_srcMeshVertices[y * mBufferWidth + x].y + m_heightOffsets[x] * lLocalVertexOffsetScale;
            }
        }

        m_mesh.vertices = m_dstMeshVertices;
    }

    #endregion

    #region Auxiliary data structures

    /// <summary>
    /// A queued impact in normalized units, already clamped by Perturb.
    /// </summary>
    struct Perturbance
    {
        public Perturbance(Vector2 uv, float radius, float strength) : this()
        {
            UV = uv;
            Radius = radius;
            Strength = strength;
        }
        public Vector2 UV { get; private set; }
        public float Radius { get; private set; }
        public float Strength { get; private set; }
    }

    #endregion

    #endregion
}

} // namespace MIVIRO
