/*
 * Lets the user pick one of five quality levels or force the fallback shader, and forwards each
 * change to the QualityManager on this object. It also shows an FPS figure averaged over each
 * update interval.
 */
using UnityEngine;
using AdvTex4;

public class QualityDemo : MonoBehaviour 
{
	QualityManager m_qualityManager;
	int m_quality;
	
	public float m_updateInterval = 0.5f;
	
	bool m_useFallback;
	
	float m_accum = 0.0f;
	int m_frames = 0;
	float m_timeleft = 0.0f;
	float m_currentFPS = 0.0f;
	
	void Start ()
	{
		m_qualityManager = GetComponent<QualityManager>();
		
		// m_quality is still 0 here, so the scene starts at the lowest level.
		m_qualityManager.qualityLevel = (AdvTex4.QualityTypes.Quality)m_quality;
		
		m_timeleft = m_updateInterval;
	}

	void Update () 
	{
		m_timeleft -= Time.deltaTime;
	    // Adds this frame's rate; for example, it adds 60 when deltaTime is 1/60 s at timeScale 1.
	    // The average over m_frames is published every m_updateInterval seconds.
	    m_accum += Time.timeScale / Time.deltaTime;
	    m_frames++;
	    
		if( m_timeleft <= 0.0 )
	    {
	        m_currentFPS = m_accum / m_frames;
	        
			m_timeleft = m_updateInterval;
			
	        m_accum = 0.0F;
	        m_frames = 0;
	    }
	}
	
	void OnGUI()
	{
        GUI.matrix = Matrix4x4.TRS (Vector3.zero, Quaternion.identity, new Vector3 (Screen.width / 640f, Screen.height / 480f, 1f));
		
		// Taken before the toggle so the setter, which refires the quality event, is called only
		// when the value actually changed.
		bool forceFallback = m_useFallback;
		
		GUILayout.BeginVertical();
		QualityButtons();
		
		m_useFallback = GUILayout.Toggle(m_useFallback, "Use Fallback Shader");
		
		GUILayout.Label(string.Format("{0:F2} FPS", m_currentFPS));
		GUILayout.EndVertical();
		
		if(m_useFallback != forceFallback)
			m_qualityManager.useFallbackShader = m_useFallback;
	}
	
	void QualityButtons()
	{
		string[] labels = new string[5];
		
		labels[0] = "Very Low";
		labels[1] = "Low";
		labels[2] = "Medium";
		labels[3] = "High";
		labels[4] = "Very High";

		int val = m_quality;
		m_quality = GUILayout.SelectionGrid(m_quality, labels, 5);
		
		if(m_quality != val)
		{
			m_qualityManager.qualityLevel = (AdvTex4.QualityTypes.Quality)m_quality;
		}
	}
	
}
