/*
 * Drives a terrain's material from this component's fields and from quality changes. At Start it
 * checks for DX11 support, looks up every shader variant by name, and records whether POM and
 * tessellation can run. Update later copies the material's current textures, vectors and floats
 * into the fields, then writes them back with the chosen shader, once. ChangeQualityLevel,
 * registered in Awake, repeats that read-then-write cycle with the quality settings applied on
 * top. Per-splat values live in a four-entry array and are unpacked from or packed into shared
 * Vector4 properties, one component per splat.
 */
using UnityEngine;

namespace AdvTex4
{
[ExecuteInEditMode()]
[AddComponentMenu("AdvancedTexturing/Advanced Terrain Texture Blending")]

public class TerrainTextureBlending : MonoBehaviour
{

    /// <summary>
    /// The requested displacement technique. SetShaderVariables may lower Tessellation to POM and
    /// POM to Parallax when the hardware lacks them, and SetShader maps each value to a shader
    /// field.
    /// </summary>
    public enum Displacement
    {
        None,
        Parallax,
        Relief,
        POM,
        Tessellation
    }

    public Texture2D		m_controlSplatmap;
    public Displacement     m_displacement;
    public Texture2D		m_heightmaps;
    public Texture2D		m_fullBumpmap;
    public Texture2D        m_fallbackTexture;
    public bool             m_depthBlending;
    public bool             m_selfShadowing;

    /// <summary>
    /// Substituted for the full-terrain bump map when none is set, and for any splat whose normal
    /// map is null.
    /// </summary>
    public Texture2D		m_blankNormal;

    /// <summary>
    /// The shader last chosen by SetShader or taken from the fallback; SetShaderVariables assigns
    /// it to the material.
    /// </summary>
    public Shader			m_shader;
    public Shader			m_bumpedShader;
    public Shader			m_bumpedwHeightBlendingShader;
    public Shader			m_parallaxShader;
    public Shader			m_parallaxwHeightBlendingShader;
    public Shader			m_reliefShader;
    public Shader			m_reliefwHeightBlendingShader;
    public Shader			m_POMShader;
    public Shader			m_POMwHeightBlendingShader;
    public Shader			m_POMwShadowShader;
    public Shader			m_POMwHeightBlendingAndShadowShader;
    public Shader			m_tessellationShader;
    public Shader			m_tessellationwHeightBlendingShader;
    public Shader           m_fallbackShader;

    /// <summary>
    /// When set, SetShaderVariables uses m_fallbackShader and skips SetShader's choice entirely.
    /// ChangeQualityLevel copies it from the quality's force-fallback flag.
    /// </summary>
    public bool             m_useFallback;
    public bool             m_useDX11Shaders;
    /// <summary>
    /// Filled in Start after FindShaders, so they reflect which shaders were actually found and
    /// supported.
    /// </summary>
    bool                    m_tessellationAvailable;
    bool                    m_POMAvailable;
    /// <summary>
    /// Cleared in Awake and Start. Update sets it after the first read-and-write pass, so that pass
    /// runs only once.
    /// </summary>
    bool                    m_init;

    /// <summary>
    /// Per-layer settings. The material stores the tiling of two splats per Vector4 and one
    /// displacement per component, so these are unpacked by CopyTilingandDisplacement and repacked
    /// by SetTilingandDisplacement.
    /// </summary>
    public struct Splat
    {
        public Texture2D m_diffuse;
        public Texture2D m_bumpmap;
        public Vector2 m_tiling;
        public float m_displacementValue;
        public float m_displacementValueRelief;
        public float m_displacementValuePOM;
        public float m_displacementValueTessellation;
        public float m_tessellationEdgeLength;
        public Color m_specularColour;
    }

    // properties...
    public float m_displacementCutoff = 0.2f;
    /// <summary>
    /// Fixed at four entries; every loop and switch below indexes 0 to 3.
    /// </summary>
    public Splat[] m_splats = new Splat[4];
    public float m_shininess = 0.08f;
    public float m_shadowSoftness = 0.2f;
    public float m_tessellationEdgeLength = 20.0f;

    Terrain m_terrain;
    Material m_material;

    /// <summary>
    /// /// Setup and Update section
    /// </summary>
    
    void Awake()
    {
        // Registered before Start, so a quality change can arrive before m_material is set.
        // GetCurrentShaderValues and SetShaderVariables both return early in that case.
        QualityManager.AddListener(new QualityManager.QualityHandler(ChangeQualityLevel));
        m_init = false;
    }

    void OnDestroy()
    {
        // Looks the manager up again and removes ChangeQualityLevel from its QualityEvent.
        QualityManager mgr = (QualityManager) FindObjectOfType(typeof(QualityManager));
        if (mgr != null)
            mgr.QualityEvent -= ChangeQualityLevel;
    }

    void Start()
    {
        // Must run before FindShaders, because ShaderLoad appends the DX11 suffix and FindShaders
        // loads tessellation shaders only when this flag is true.
        m_useDX11Shaders = InDX11Mode();
        
        // load the shaders...
        if (!FindShaders())
	        Debug.LogWarning ("TextureBlending::Start - Shaders not found.");
        
        // get available techniques
        m_POMAvailable = POMAvailable();
        // Both checks read shader fields filled by FindShaders, so they must come after it.
        m_tessellationAvailable = TessellationAvailable();
        
        // get the rendering terrain and the material associated with it...
        m_terrain = GetComponent<Terrain>();
        // The terrain's material template is edited in place; all later reads and writes go
        // through it.
        m_material = m_terrain.materialTemplate;
        
        m_init = false;
    }

    /// <summary>
    /// Waits until a material exists, then reads the material's values into the fields before
    /// writing them back, so settings already on the material are kept through the shader swap.
    /// </summary>
    void Update()
    {
        // the material on play is only valid on the Update() function
        if (!m_init && m_material != null)
        {
            // get the current values from the shader
        	GetCurrentShaderValues();
            
            // set the shader properties
        	SetShaderVariables();
        	
        	m_init = true;
        }
    }
    
    // get the current shader variables
    public void GetCurrentShaderValues()
    {
        // Mirror of SetShaderVariables: copies splat textures, tiling, displacement and specular
        // colours, the shared maps and four floats from the material into the fields.
        if (m_material == null)
	        return;

	    GetTilingAndSplats();
	    
    	// get texture maps
    	m_controlSplatmap = GetTexture("_Control");
    	m_fullBumpmap = GetTexture("_FullTerrainBumpMap");
        m_fallbackTexture = GetTexture("_MainTex");
    	
    	// get heightmap
    	m_heightmaps = GetTexture("_Heightmap");
    	
    	// slider values
    	m_displacementCutoff = m_material.GetFloat("_DisplacementDist");
    	m_shininess = m_material.GetFloat("_Shininess");
        m_tessellationEdgeLength = m_material.GetFloat("_TessellationEdgeLength");
        // Read every time, though SetShaderVariables writes it back only when self-shadowing is
        // on.
        m_shadowSoftness = m_material.GetFloat("_ShadowSoftening");
    }

    // set the shader variables (and associated material)
    public void SetShaderVariables()
    {
		if (m_material == null)
			return;

        // Returns before touching the material when the shader lookup left m_bumpedShader unset,
        // so the material and shader stay as they were.
        if (m_bumpedShader == null)
        {
            return;
        }
	
		// get the texture maps
		{
			// set the full bump map texture defaults
			if (m_fullBumpmap == null)
			{
				// Fills the field itself, so the blank normal is also what a later
				// GetCurrentShaderValues reads back from _FullTerrainBumpMap.
				m_fullBumpmap = m_blankNormal;
			}
			
        }

        // check available techniques
        if (!m_tessellationAvailable && m_displacement == Displacement.Tessellation)
        {
            // Checked before the POM test so a downgraded request can fall further: Tessellation
            // with neither feature available ends as Parallax. The downgrade is stored in
            // m_displacement, so it persists.
            m_displacement = Displacement.POM;
        }
        
        if (!m_POMAvailable && m_displacement == Displacement.POM)
        {
            m_displacement = Displacement.Parallax;
        }

        // set the shader from the set values
        if (m_useFallback)
        {
            m_shader = m_fallbackShader;
        }
        else
        {
            SetShader();
        }
        
        m_material.shader = m_shader;

        // Set all the textures and splats...
        SetTilingandSplats();
        
        // set single floats...
	    m_material.SetFloat("_DisplacementDist", m_displacementCutoff);
	    m_material.SetFloat("_Shininess", m_shininess);
        m_material.SetFloat("_TessellationEdgeLength", m_tessellationEdgeLength);
        
        // maps
        m_material.SetTexture("_FullTerrainBumpMap", m_fullBumpmap);
        // A null heightmap is written as null; unlike the bump map it gets no default.
        m_material.SetTexture("_Heightmap", m_heightmaps);

        // set POM info
        if (m_selfShadowing)
        {
            // Written only when self-shadowing is on; otherwise the material keeps whatever value
            // it had.
            m_material.SetFloat("_ShadowSoftening", m_shadowSoftness);
        }

        // set fallback texture
        if (m_fallbackTexture != null)
        {
            // A null fallback texture leaves the material's existing _MainTex in place.
            m_material.SetTexture("_MainTex", m_fallbackTexture);
        }

        // flush the terrain
        m_terrain.Flush();
    }
    
    
    // return true if parallax occlusion mapping is available
    public bool POMAvailable()
    {
        // Returns false with a warning when the POM shader was not found; otherwise uses Unity's
        // isSupported for the current hardware.
        if (m_POMShader == null)
        {
            Debug.LogWarning("TextureBlending::POMAvailable - Parallax Occlusion Mapping shader not found.");
		    return false;
		}

        return m_POMShader.isSupported;
    }

    // return true if tessellation is available
    public bool TessellationAvailable()
    {
        // Tessellation shaders are loaded only in DX11 mode, so outside it the answer is false,
        // with no warning.
        if (!m_useDX11Shaders)
        {
            return false;
        }

        if (m_tessellationShader == null)
        {
            Debug.LogWarning("TextureBlending::TessellationAvailable - Tessellation shader not found.");
		    return false;
		}

        return m_tessellationShader.isSupported;
    }

    /// <summary>
    /// /// QualityManager functionality
    /// </summary>
    

    // called by the QualityManager when the quality changes.
    public void ChangeQualityLevel(System.Object qualityManager, QualityManager.QualityArgs newQuality)
    {
        // Reads the material first so that textures, tiling and other values the quality settings
        // do not cover are kept. It then overrides the quality-driven fields and pushes everything
        // back. The displacement value is cast straight to Displacement, so it must follow this
        // enum's declared order.
        AdvTex4.QualityTypes.QualityAttributes attributes = newQuality.m_attributes;
        
        // get the shader settings
        this.m_useFallback = newQuality.m_forceFallback;

        // refresh from current shader
        GetCurrentShaderValues();

        // get the new shader values
        m_displacement = (TerrainTextureBlending.Displacement)attributes.m_displacement;
        m_displacementCutoff = attributes.m_displacementCutoff;
        m_depthBlending = attributes.m_depthBlending;
        m_selfShadowing = attributes.m_selfShadowing;
        
        // move changes to shader
        SetShaderVariables();
    }

    // returns true if current settings using DX11 shaders
    private bool InDX11Mode()
    {
        // check shader level
        if (SystemInfo.graphicsShaderLevel < 40)
        {
            // Shader levels below 40 return false without a lookup. Otherwise a known DX11 shader
            // must both exist and be supported.
            return false;
        }

        // try and load a dx11 shader
        Shader dx11Shader = Shader.Find("AdvTex4/Terrain/AT4BumpedDX11");

        if (dx11Shader == null)
        {
            return false;
        }

        return dx11Shader.isSupported;
    }

    // load the shaders		
    private bool ShaderLoad(ref Shader shader, string name)
    {
        // add DX slant
        string shaderName = name;
        
        // In DX11 mode every lookup becomes the name plus DX11, e.g. AdvTex4/Terrain/AT4Bumped
        // becomes AdvTex4/Terrain/AT4BumpedDX11.
        if (m_useDX11Shaders && m_useDX11Shaders) 
        {
    		shaderName += "DX11";
        }

	    // Writes through the ref even on failure, so the target field becomes null when the shader
	    // is missing.
	    shader = Shader.Find (shaderName);
	    if (shader == null)
	    {
            Debug.LogWarning("Cannot find shader: " + shaderName);
		    return false;
	    }
	    return true;
    }
    
    bool FindShaders()
    {
    	// Uses &= rather than returning early, so every load is attempted and each missing shader
    	// is logged. The result is false if any one of them is missing.
    	bool retValue = true;
    	
    	// load the depth shaders...	
    	retValue &= ShaderLoad(ref m_bumpedShader, "AdvTex4/Terrain/AT4Bumped");
    	retValue &= ShaderLoad(ref m_bumpedwHeightBlendingShader, "AdvTex4/Terrain/AT4BumpedwHeightBlending");
    	retValue &= ShaderLoad(ref m_parallaxShader, "AdvTex4/Terrain/AT4Parallax");
    	retValue &= ShaderLoad(ref m_parallaxwHeightBlendingShader, "AdvTex4/Terrain/AT4ParallaxwHeightBlending");
    	retValue &= ShaderLoad(ref m_reliefShader, "AdvTex4/Terrain/AT4Relief");
    	retValue &= ShaderLoad(ref m_reliefwHeightBlendingShader, "AdvTex4/Terrain/AT4ReliefwHeightBlending");
    	retValue &= ShaderLoad(ref m_POMShader, "AdvTex4/Terrain/AT4POM");
    	retValue &= ShaderLoad(ref m_POMwHeightBlendingShader, "AdvTex4/Terrain/AT4POMwHeightBlending");
        retValue &= ShaderLoad(ref m_POMwShadowShader, "AdvTex4/Terrain/AT4POMwShadows");
        retValue &= ShaderLoad(ref m_POMwHeightBlendingAndShadowShader, "AdvTex4/Terrain/AT4POMwHeightBlendingandShadows");

        // Outside DX11 mode the tessellation fields are left as they were and do not affect the
        // result.
        if (m_useDX11Shaders)
    	{
    		retValue &= ShaderLoad(ref m_tessellationShader, "AdvTex4/Terrain/AT4Tessellation");
    		retValue &= ShaderLoad(ref m_tessellationwHeightBlendingShader, "AdvTex4/Terrain/AT4TessellationwHeightBlending");
    	}
    	
        // get the fallback shader
        if ((m_fallbackShader = Shader.Find("AdvTex4/Terrain/AT4Fallback")) == null)
        {
            // The fallback shader is looked up without the DX11 suffix and without a warning, but
            // if it is missing the result is still false.
            retValue = false;
        }

    	return retValue;
    }
    
    /// <summary>
    /// /// Setup material based on shader settings
    /// </summary>
    
    // Copy the set of vectors to the specified splat index...
    void CopyTilingandDisplacement(int splat, Vector4 inTiling01, Vector4 inTiling23, Vector4 inDisplacementParallax, Vector4 inDisplacementRelief, Vector4 inDisplacementPOM, Vector4 inDisplacementTessellation)
    {
    	// Unpacks one splat. Splats 0 and 1 take the xy and zw halves of the first tiling vector,
    	// and 2 and 3 those of the second; splat n takes component x, y, z or w of each
    	// displacement vector. An index outside 0 to 3 matches no case and changes nothing.
    	switch (splat)
    	{
	    	case 0:
	    		m_splats[splat].m_tiling.x = inTiling01.x;
	    		m_splats[splat].m_tiling.y = inTiling01.y;
	    		m_splats[splat].m_displacementValue = inDisplacementParallax.x;
	    		m_splats[splat].m_displacementValueRelief = inDisplacementRelief.x;
	    		m_splats[splat].m_displacementValuePOM = inDisplacementPOM.x;
	    		m_splats[splat].m_displacementValueTessellation = inDisplacementTessellation.x;
	    	break;
	    	case 1:
	    		m_splats[splat].m_tiling.x = inTiling01.z;
	    		m_splats[splat].m_tiling.y = inTiling01.w;
	    		m_splats[splat].m_displacementValue = inDisplacementParallax.y;
	    		m_splats[splat].m_displacementValueRelief = inDisplacementRelief.y;
	    		m_splats[splat].m_displacementValuePOM = inDisplacementPOM.y;
	    		m_splats[splat].m_displacementValueTessellation = inDisplacementTessellation.y;
	    	break;
	    	case 2:
	    		m_splats[splat].m_tiling.x = inTiling23.x;
	    		m_splats[splat].m_tiling.y = inTiling23.y;
	    		m_splats[splat].m_displacementValue = inDisplacementParallax.z;
	    		m_splats[splat].m_displacementValueRelief = inDisplacementRelief.z;
	    		m_splats[splat].m_displacementValuePOM = inDisplacementPOM.z;
	    		m_splats[splat].m_displacementValueTessellation = inDisplacementTessellation.z;
	    	break;
	    	case 3:
	    		m_splats[splat].m_tiling.x = inTiling23.z;
	    		m_splats[splat].m_tiling.y = inTiling23.w;
	    		m_splats[splat].m_displacementValue = inDisplacementParallax.w;
	    		m_splats[splat].m_displacementValueRelief = inDisplacementRelief.w;
	    		m_splats[splat].m_displacementValuePOM = inDisplacementPOM.w;
	    		m_splats[splat].m_displacementValueTessellation = inDisplacementTessellation.w;
	    	break;
	    }
    }

    // get the current set of textures
    private Texture2D GetTexture(string name)
    {
        // An empty slot gives null; any other texture is cast to Texture2D.
        Texture tex = m_material.GetTexture(name);

        // pick a valid texture
        if(tex != null)
        {
            return (Texture2D)tex;
        }
        return null;
    }
    
    // get the set of textures set on the shader
    private void GetCurrentTextures(int splat)
    {
    	// Property names are built from the index, e.g. splat 2 reads _Splat2 and _Normal2.
    	m_splats[splat].m_diffuse = GetTexture("_Splat" + splat);
    	m_splats[splat].m_bumpmap = GetTexture("_Normal" + splat);
    }
    
    // get the set of textures set on the shader
    private void GetTilingAndSplats()
    {
    	Vector4 splatTiling01 = m_material.GetVector("_SplatTile01");
    	Vector4 splatTiling23 = m_material.GetVector("_SplatTile23");
    	Vector4 displacementParallax = m_material.GetVector("_DisplacementParallax");
    	Vector4 displacementRelief = m_material.GetVector("_DisplacementRelief");
    	Vector4 displacementPOM = m_material.GetVector("_DisplacementPOM");
    	Vector4 displacementTessellation = m_material.GetVector("_DisplacementTessellation");
    	
    	// The six vectors are read once before the loop and shared by all four splats.
    	for (int c = 0; c < 4; ++c)
    	{
    		// get the diffuse and bumpmap textures
    		GetCurrentTextures(c);

        	// get the specular colour
    		m_splats[c].m_specularColour = m_material.GetColor("_SpecColor" + c);
    		
    		// get the tile info
    		CopyTilingandDisplacement(c, splatTiling01, splatTiling23, displacementParallax, displacementRelief, displacementPOM, displacementTessellation);
    	}
    }
    
    // refresh the splat textures from the current values...
    private void SetShaderTextures(int splat)
    {
    	// splats
    	
		m_material.SetTexture("_Splat" + splat, m_splats[splat].m_diffuse);
		
		// set the normal map (OR SET DEFAULT IF NULL)
		if (m_splats[splat].m_bumpmap != null)
		{
			// The diffuse above is written even when null, but a normal map is written only when
			// non-null; otherwise the blank normal is used below.
			m_material.SetTexture("_Normal" + splat, m_splats[splat].m_bumpmap);
		}
		else
		{
			m_material.SetTexture("_Normal" + splat, m_blankNormal);
		}
    }

    // set the shader to use...
    private void SetShader()
    {
    	// Depth blending selects the height-blending variant of each technique. POM is further
    	// split by self-shadowing, which no other technique checks. The result goes into m_shader,
    	// which SetShaderVariables applies.
    	if (m_depthBlending)
    	{
    		switch (m_displacement)
    		{
	    		case Displacement.None:
	    			m_shader = m_bumpedwHeightBlendingShader;
	    		break;
	    		
	    		case Displacement.Parallax:
	    			m_shader = m_parallaxwHeightBlendingShader;
	    		break;
	    		
	    		case Displacement.Relief:
	    			m_shader = m_reliefwHeightBlendingShader;
	    		break;
	    		
	    		case Displacement.POM:

                    if (m_selfShadowing)
                    {
                        m_shader = m_POMwHeightBlendingAndShadowShader; 
                    }
                    else
                    {
                        m_shader = m_POMwHeightBlendingShader;
                    }

	    		break;
	    		
	    		case Displacement.Tessellation:
	    			m_shader = m_tessellationwHeightBlendingShader;
	    		break;
	    	}
    	}
    	else
    	{
    		switch (m_displacement)
    		{
	    		case Displacement.None:
	    			m_shader = m_bumpedShader;
	    		break;
	    		
	    		case Displacement.Parallax:
	    			m_shader = m_parallaxShader;
	    		break;
	    		
	    		case Displacement.Relief:
	    			m_shader = m_reliefShader;
	    		break;
	    		
	    		case Displacement.POM:
                    if (m_selfShadowing)
                    {
                        m_shader = m_POMwShadowShader; 
                    }
                    else
                    {
                        m_shader = m_POMShader;
                    }
	    		break;
	    		
	    		case Displacement.Tessellation:
	    			m_shader = m_tessellationShader;
	    		break;
	    	}
    	}
    }
    
    // correct mat tiling
    void CorrectTiling(ref Vector2 tiling)
    {
    	// A zero component becomes 1 and others are kept, e.g. (0, 4) becomes (1, 4).
    	if (tiling.x == 0.0f)
    		tiling.x = 1.0f;
		if (tiling.y == 0.0f)
    		tiling.y = 1.0f;
    }
     
    // copy vectors to output structure
    void SetTilingandDisplacement(int splat, ref Vector4 outTiling01, ref Vector4 outTiling23, ref Vector4 outDisplacementParallax, ref Vector4 outDisplacementRelief, ref Vector4 outDisplacementPOM, ref Vector4 outDisplacementTessellation)
    {
		// Works on a read-only copy of the splat. Each case writes one splat's quarter of the
		// output vectors, the inverse of CopyTilingandDisplacement.
		Splat currSplat = m_splats[splat];
    	switch (splat)
    	{
	    	case 0:
	    		outTiling01.x = currSplat.m_tiling.x;
	    		outTiling01.y = currSplat.m_tiling.y;
	    		outDisplacementParallax.x = currSplat.m_displacementValue;
	    		outDisplacementRelief.x = currSplat.m_displacementValueRelief;
	    		outDisplacementPOM.x = currSplat.m_displacementValuePOM;
	    		outDisplacementTessellation.x = currSplat.m_displacementValueTessellation;
	    	break;
	    	case 1:
	    		outTiling01.z = currSplat.m_tiling.x;
	    		outTiling01.w = currSplat.m_tiling.y;
	    		outDisplacementParallax.y = currSplat.m_displacementValue;
	    		outDisplacementRelief.y = currSplat.m_displacementValueRelief;
	    		outDisplacementPOM.y = currSplat.m_displacementValuePOM;
	    		outDisplacementTessellation.y = currSplat.m_displacementValueTessellation;
	    	break;
	    	case 2:
	    		outTiling23.x = currSplat.m_tiling.x;
	    		outTiling23.y = currSplat.m_tiling.y;
	    		outDisplacementParallax.z = currSplat.m_displacementValue;
	    		outDisplacementRelief.z = currSplat.m_displacementValueRelief;
	    		outDisplacementPOM.z = currSplat.m_displacementValuePOM;
	    		outDisplacementTessellation.z = currSplat.m_displacementValueTessellation;
	    	break;
	    	case 3:
	    		outTiling23.z = currSplat.m_tiling.x;
	    		outTiling23.w = currSplat.m_tiling.y;
	    		outDisplacementParallax.w = currSplat.m_displacementValue;
	    		outDisplacementRelief.w = currSplat.m_displacementValueRelief;
	    		outDisplacementPOM.w = currSplat.m_displacementValuePOM;
	    		outDisplacementTessellation.w = currSplat.m_displacementValueTessellation;
	    	break;
	    }
    }

    // set the material's texture splats from the current values
    private void SetTilingandSplats()
    {
    	// These start at zero and receive one component per splat across the loop. Each vector is
    	// complete only after all four passes, and all are then pushed to the material once.
    	Vector4 splatTiling01 = new Vector4();
    	Vector4 splatTiling23 = new Vector4();
    	Vector4 displacementParallax = new Vector4();
    	Vector4 displacementRelief = new Vector4();
    	Vector4 displacementPOM = new Vector4();
    	Vector4 displacementTessellation = new Vector4();
    	
    	for (int c = 0; c < 4; ++c)
    	{
			SetShaderTextures(c);

    		m_material.SetColor("_SpecColor" + c, m_splats[c].m_specularColour);
    		// Corrects the stored tiling in place before packing, so the fields keep the corrected
    		// values too.
    		CorrectTiling(ref m_splats[c].m_tiling);
    		
    		SetTilingandDisplacement(c, ref splatTiling01, ref splatTiling23, ref displacementParallax, ref displacementRelief, ref displacementPOM, ref displacementTessellation);
    	}

    	m_material.SetVector("_SplatTile01", splatTiling01);
    	m_material.SetVector("_SplatTile23", splatTiling23);
    	m_material.SetVector("_DisplacementParallax", displacementParallax);
    	m_material.SetVector("_DisplacementRelief", displacementRelief);
    	m_material.SetVector("_DisplacementPOM", displacementPOM);
    	m_material.SetVector("_DisplacementTessellation", displacementTessellation);
    }
}
}
