/*
 * Scrolls the UV offsets of four texture layers on one material of this renderer, so snow, fog and
 * wind textures move with the object and drift with the weather. Start copies the per-layer
 * inspector settings into arrays, so later inspector edits to a layer's type, speed or angle are
 * not seen. Update reads the wind values and a weather-driven snow intensity. LateUpdate then adds
 * object movement and per-layer drift to uvOffset, and writes the offsets and the alpha and mix
 * floats to m_sharedMaterials[materialIndex]. Because these are shared materials, every renderer
 * using the same material sees the changes.
 */
using UnityEngine;

/// Move UVs along with a SphereCollider GameObject to produce a fake snow rolling... of course,
/// the projected size of the UV scrolling texture is stretched according to the 3d size of the sphere.
[RequireComponent(typeof(Transform))]
[RequireComponent(typeof(MeshFilter))]
[RequireComponent(typeof(Renderer))]
public class SnowUV : MonoBehaviour
{
    /// <summary>
    /// Selects how a layer drifts in LateUpdate and which values SetMaterialParameters writes for
    /// it.
    /// </summary>
    public enum LayerType
    {
        Fog = 0,
        Snow = 1,
        Wind = 2
    }
    
    /// <summary>
    /// Index into the renderer's sharedMaterials that receives every write, so it must lie within
    /// that array.
    /// </summary>
    public int materialIndex;
    
    /// <summary>
    /// Overwritten each Update from WeatherManager.WindVelocity.x, so the Range attribute only
    /// limits inspector edits; its sign reverses the direction of Wind layers.
    /// </summary>
    [Range(-1.0f, 1.0f)]
    public float windVelocity;
    
    [Range(0.0f, 1.0f)]
    public float snowIntensity;
    /// <summary>
    /// Set each Update from WeatherManager.WindIntensity; its magnitude blends Snow layers between
    /// their normal and high-wind settings, and its sign steers their horizontal drift.
    /// </summary>
    public float windIntensity;
    
    /// <summary>
    /// Drift speed in UV units per second; for Snow layers each *_HighWind value is blended in as
    /// the wind rises.
    /// </summary>
    [Range(0.0f, 1.0f)]
    public float Texture0_Speed;
    [Range(0.0f, 1.0f)]
    public float Texture0_Speed_HighWind;
    
    [Range(0.0f, 1.0f)]
    public float Texture1_Speed;
    [Range(0.0f, 1.0f)]
    public float Texture1_Speed_HighWind;
    
    [Range(0.0f, 1.0f)]
    public float Texture2_Speed;
    [Range(0.0f, 1.0f)]
    public float Texture2_Speed_HighWind;
    
    [Range(0.0f, 1.0f)]
    public float Texture3_Speed;
    [Range(0.0f, 1.0f)]
    public float Texture3_Speed_HighWind;
    
    /// <summary>
    /// Angles are in degrees, with the sine driving U and the cosine driving V; the default of 180
    /// drifts straight down in V (sin 0, cos -1).
    /// </summary>
    public LayerType Texture0_Type = LayerType.Snow;
    [Range(0.0f, 360.0f)]
    public float Texture0_Angle = 180;
    [Range(0.0f, 360.0f)]
    public float Texture0_Angle_HighWind = 180;
    
    public LayerType Texture1_Type = LayerType.Snow;
    [Range(0.0f, 360.0f)]
    public float Texture1_Angle = 180;
    [Range(0.0f, 360.0f)]
    public float Texture1_Angle_HighWind = 180;
    
    public LayerType Texture2_Type = LayerType.Snow;
    [Range(0.0f, 360.0f)]
    public float Texture2_Angle = 180;
    [Range(0.0f, 360.0f)]
    public float Texture2_Angle_HighWind = 180;
    
    public LayerType Texture3_Type = LayerType.Snow;
    [Range(0.0f, 360.0f)]
    public float Texture3_Angle = 180;
    [Range(0.0f, 360.0f)]
    public float Texture3_Angle_HighWind = 180;
    
    /// <summary>
    /// Maps the zone's weather value to snow intensity, and is also used to map absolute wind
    /// intensity to the alpha of Wind layers.
    /// </summary>
    public AnimationCurve m_strengthToIntensity;
    /// <summary>
    /// Maps absolute wind intensity to the 0..1 blend factor between a Snow layer's normal and
    /// high-wind speed and angle; the default curve is the identity.
    /// </summary>
    public AnimationCurve m_windToAngle = AnimationCurve.Linear(0, 0, 1, 1);
    
    // IPrivate:
    
    private static readonly string s_mainTex0 = "_MainTex0";
    private static readonly string s_mainTex1 = "_MainTex1";
    private static readonly string s_mainTex2 = "_MainTex2";
    private static readonly string s_mainTex3 = "_MainTex3";
    
    private static readonly string s_texAlpha0 = "_TexAlpha0";
    private static readonly string s_texAlpha1 = "_TexAlpha1";
    private static readonly string s_texAlpha2 = "_TexAlpha2";
    private static readonly string s_texAlpha3 = "_TexAlpha3";
    
    private static readonly string s_fMagMix0 = "fMagMix0";
    private static readonly string s_fMagMix1 = "fMagMix1";
    private static readonly string s_fMagMix2 = "fMagMix2";
    private static readonly string s_fMagMix3 = "fMagMix3";

    /// <summary>
    /// False until the first LateUpdate, which records a start position instead of measuring
    /// movement.
    /// </summary>
    private bool bLastPos = false;
    Transform m_transform;
    Renderer m_renderer;
    Mesh m_sharedMesh;
    Material m_sharedMaterial;
    Material[] m_sharedMaterials;
    
    /// <summary>
    /// Per-layer copies built in Start, indexed 0..3 and read by LateUpdate instead of the
    /// inspector fields.
    /// </summary>
    LayerType[] m_textureType;
    float[] m_textureSpeed;
    float[] m_textureSpeedHighWind;
    float[] m_textureAngle;
    float[] m_textureAngleHighWind;
    
    // Initialisation
    void Start()
    {
        m_transform = gameObject.GetComponent<Transform>();
        m_renderer = gameObject.GetComponent<Renderer>();

        // The object must have a MeshFilter and a Mesh to read the size of the mesh
        m_sharedMesh = gameObject.GetComponent<MeshFilter>().sharedMesh;
        // The mesh bounds are read every LateUpdate to convert world movement into UV units.
        DebugTools.Assert(m_sharedMesh != null);
        
        m_sharedMaterial = m_renderer.sharedMaterial;
        m_sharedMaterials = m_renderer.sharedMaterials;
        
        m_textureType = new LayerType[] { Texture0_Type, Texture1_Type, Texture2_Type, Texture3_Type };
        m_textureSpeed = new float[] { Texture0_Speed, Texture1_Speed, Texture2_Speed, Texture3_Speed };
        m_textureSpeedHighWind = new float[] { Texture0_Speed_HighWind, Texture1_Speed_HighWind, Texture2_Speed_HighWind, Texture3_Speed_HighWind };
        m_textureAngle = new float[] { Texture0_Angle, Texture1_Angle, Texture2_Angle, Texture3_Angle };
        m_textureAngleHighWind = new float[] { Texture0_Angle_HighWind, Texture1_Angle_HighWind, Texture2_Angle_HighWind, Texture3_Angle_HighWind };
    }

    // Main function
    void Update()
    {
        // Without an active zone or weather manager, the previous wind and snow values are kept,
        // and LateUpdate keeps scrolling with them.
        Zone activeZone = ZoneManager.Instance.ActiveZoneObject;

        if (activeZone == null)
            return;

        if (activeZone.WeatherManager == null)
            return;

        // Wind values come from static WeatherManager members, while the weather value comes from
        // the zone's own manager instance.
        windVelocity = WeatherManager.WindVelocity.x;
        windIntensity = WeatherManager.WindIntensity;

        float weatherValue = activeZone.WeatherManager.GetWeatherSystemValue(gameObject);
        snowIntensity = m_strengthToIntensity.Evaluate(weatherValue);
    }
        
    /// <summary>
    /// Offsets accumulate without wrapping; they are multiplied by the texture scale only when
    /// written.
    /// </summary>
    Vector2[] uvOffset = new Vector2[]{ Vector2.zero,Vector2.zero,Vector2.zero,Vector2.zero }; // store the UV offset for each texture

    Vector3 vLastPos = Vector3.zero;
    Vector3 vScale = Vector3.one;
    
    void LateUpdate()
    {
        Vector3 vMove = Vector3.zero;
        if (bLastPos)
        {
            // World-space movement since the previous LateUpdate.
            vMove = m_transform.position - vLastPos;
        }
        else
        {
            // On the first frame no movement is applied, and Snow layers start at a random U
            // offset so separate instances begin at different phases.
            vScale = m_transform.lossyScale;
            for (int i = 0; i < 4; i++)
            {
                if (m_textureType[i] == LayerType.Snow)
                {
                    uvOffset[i].x = UnityEngine.Random.value;
                }
            }
        }
        vLastPos = m_transform.position;
        bLastPos = true;
        
        Bounds objectBound = m_sharedMesh.bounds;
        vScale = m_transform.lossyScale;        // Final size projected by the parent transformations
        // World-space size of the mesh; for example, a bounds width of 2 with lossyScale.x 3 gives
        // 6.
        Vector3 vSize = new Vector3(objectBound.size.x * vScale.x, objectBound.size.y * vScale.y, objectBound.size.z * vScale.z);
        
        // Offset accumulation by this character's rolling along X/Y scaled according to the final 3D size
        for (int i = 0; i < 4; i++)
        {
            // Moving 1.5 units right with vSize.x 6 subtracts 0.25 from U, a quarter of the
            // texture, so the scroll is tied to the object's real size.
            uvOffset[i].x -= vMove.x / vSize.x;
            uvOffset[i].y -= vMove.y / vSize.y;
        }

        for (int i = 0; i < 4; i++)
        {
            if (m_textureType[i] == LayerType.Snow)
            {

                // Blend factor for this Snow layer; for example, 0.5 with angles 180 and 90 gives
                // 135 degrees, and the speed is blended the same way.
                float fWindMag = m_windToAngle.Evaluate(Mathf.Abs(windIntensity));
                
                // Mathf.Sign returns 1 for zero, so U drift follows the angle when wind intensity
                // is zero or negative, and is mirrored when it is positive.
                uvOffset[i].x += Mathf.Sin(Mathf.Lerp(m_textureAngle[i], m_textureAngleHighWind[i], fWindMag) * Mathf.Deg2Rad) * Mathf.Lerp(m_textureSpeed[i], m_textureSpeedHighWind[i], fWindMag) * Mathf.Sign(-windIntensity) * Time.deltaTime;
                uvOffset[i].y += Mathf.Cos(Mathf.Lerp(m_textureAngle[i], m_textureAngleHighWind[i], fWindMag) * Mathf.Deg2Rad) * Mathf.Lerp(m_textureSpeed[i], m_textureSpeedHighWind[i], fWindMag) * Time.deltaTime;
            }
            else if (m_textureType[i] == LayerType.Fog)
            {
                // Fog layers ignore the wind and drift at their base angle and speed.
                uvOffset[i].x += Mathf.Sin(m_textureAngle[i] * Mathf.Deg2Rad) * m_textureSpeed[i] * Time.deltaTime;
                uvOffset[i].y += Mathf.Cos(m_textureAngle[i] * Mathf.Deg2Rad) * m_textureSpeed[i] * Time.deltaTime;
            }
            else
            {
                // Wind layers turn by 180 degrees when windVelocity is zero or positive; for
                // example, angle 90 drifts toward +U for negative velocity and toward -U
                // otherwise.
                uvOffset[i].x += Mathf.Sin((m_textureAngle[i] + (windVelocity < 0 ? 0 : 180)) * Mathf.Deg2Rad) * m_textureSpeed[i] * Time.deltaTime;
                uvOffset[i].y += Mathf.Cos((m_textureAngle[i] + (windVelocity < 0 ? 0 : 180)) * Mathf.Deg2Rad) * m_textureSpeed[i] * Time.deltaTime;
            }
        }

        // Assign new UV offset to renderer material
        if (m_renderer.enabled)
        {
            // Offsets are multiplied by each texture's tiling to match the tiled UVs; with a scale
            // of 2, a uvOffset of 0.25 is written as 0.5. Offsets keep accumulating while the
            // renderer is disabled; only these writes are skipped.
            var texScale0 = m_sharedMaterials[materialIndex].GetTextureScale(s_mainTex0);
            var texScale1 = m_sharedMaterials[materialIndex].GetTextureScale(s_mainTex1);
            var texScale2 = m_sharedMaterials[materialIndex].GetTextureScale(s_mainTex2);
            var texScale3 = m_sharedMaterials[materialIndex].GetTextureScale(s_mainTex3);
            
            m_sharedMaterials[materialIndex].SetTextureOffset(s_mainTex0, new Vector2(uvOffset[0].x * texScale0.x, uvOffset[0].y * texScale0.y));
            m_sharedMaterials[materialIndex].SetTextureOffset(s_mainTex1, new Vector2(uvOffset[1].x * texScale1.x, uvOffset[1].y * texScale1.y));
            m_sharedMaterials[materialIndex].SetTextureOffset(s_mainTex2, new Vector2(uvOffset[2].x * texScale2.x, uvOffset[2].y * texScale2.y));
            m_sharedMaterials[materialIndex].SetTextureOffset(s_mainTex3, new Vector2(uvOffset[3].x * texScale3.x, uvOffset[3].y * texScale3.y));

            // The same curve used for snow intensity maps wind here to the alpha of Wind layers.
            float windMag = m_strengthToIntensity.Evaluate(Mathf.Abs(windIntensity));
            SetMaterialParameters(m_sharedMaterials[materialIndex], m_textureType[0], s_texAlpha0, s_fMagMix0, snowIntensity, windMag, windVelocity);
            SetMaterialParameters(m_sharedMaterials[materialIndex], m_textureType[1], s_texAlpha1, s_fMagMix1, snowIntensity, windMag, windVelocity);
            SetMaterialParameters(m_sharedMaterials[materialIndex], m_textureType[2], s_texAlpha2, s_fMagMix2, snowIntensity, windMag, windVelocity);
            SetMaterialParameters(m_sharedMaterials[materialIndex], m_textureType[3], s_texAlpha3, s_fMagMix3, snowIntensity, windMag, windVelocity);
        }
    }

    /// <summary>
    /// Clears cached references; the shared material keeps the last offsets written to it.
    /// </summary>
    void OnDestroy()
    {
        m_sharedMaterials = null;
        m_sharedMaterial = null;
        m_sharedMesh = null;
        m_renderer = null;
        m_transform = null;
    }

    /// <summary>
    /// Writes a layer's alpha and mix by type: Snow gets snow intensity and absolute wind velocity,
    /// Fog gets snow intensity and a mix of zero, and Wind gets the mapped wind magnitude and
    /// absolute wind velocity.
    /// </summary>
    static void SetMaterialParameters(Material material, LayerType layerType, string texAlphaParam, string magMixParam, float snowIntensityValue, float windIntensityValue, float windVelocityValue)
    {
        switch (layerType)
        {
            case LayerType.Snow:
            {
                material.SetFloat(texAlphaParam, snowIntensityValue);
                material.SetFloat(magMixParam, Mathf.Abs(windVelocityValue));
                break;
            }
            case LayerType.Fog:
            {
                material.SetFloat(texAlphaParam, snowIntensityValue);
                material.SetFloat(magMixParam, 0.0f);
                break;
            }
            case LayerType.Wind:
            {
                material.SetFloat(texAlphaParam, windIntensityValue);
                material.SetFloat(magMixParam, Mathf.Abs(windVelocityValue));
                break;
            }
        }
    }
}
