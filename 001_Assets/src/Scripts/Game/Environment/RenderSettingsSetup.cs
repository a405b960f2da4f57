using UnityEngine;

/// <summary>    
/// When scenes are loaded asynchronously, the RenderSettings are not always properly set
/// This script is temporary, for until that bug is fixed.
/// </summary>
[ExecuteInEditMode]
public class RenderSettingsSetup : MonoBehaviour {

    // Unity's RenderSettings struct is malfunction, and not updating properly when loaded with the scene
    // the following variables are duplicates of their counterparts.
    public bool m_fog = false;
    public Color m_fogColor;
    public FogMode m_fogMode;
    public float m_fogDensity;
    public float m_linearFogStart = 0f;
    public float m_linearFogEnd;
    public Color m_ambientLight;

    /// <summary>
    /// Pushed on every enable, in the editor too because of ExecuteInEditMode, so these fields
    /// override whatever the scene loaded. Linear start and end only matter under linear fog mode.
    /// </summary>
    public void OnEnable()
    {
        RenderSettings.fog = m_fog;
        RenderSettings.fogColor = m_fogColor;
        RenderSettings.fogMode = m_fogMode;
        RenderSettings.fogDensity = m_fogDensity;
        RenderSettings.fogStartDistance = m_linearFogStart;
        RenderSettings.fogEndDistance = m_linearFogEnd;
        RenderSettings.ambientLight = m_ambientLight;
    }
}
