/*
 * Pressing Q shows or hides a quality picker window. While the window is open, both mouse-look
 * components are frozen so the cursor can pick an option. Each newly chosen level is passed to the
 * QualityManager on the same object.
 */
using UnityEngine;
using AdvTex4;

public class DemoPopup : MonoBehaviour 
{
	QualityManager m_qualityManager;
	int m_quality = (int)AdvTex4.QualityTypes.Quality._Medium;
	
	public MouseLook m_mouseLookX;
	public MouseLook m_mouseLookY;
	
	bool m_showQualityMenu;
	Rect m_windowRect;
	
	void Start ()
	{
		m_qualityManager = GetComponent<QualityManager>();
		
		// Starts at Medium; the setter also fires the quality event.
		m_qualityManager.qualityLevel = (AdvTex4.QualityTypes.Quality)m_quality;
		
		m_windowRect = new Rect(10.0f, 10.0f, 140.0f, 160.0f);
	}
	
	void Update()
	{
		if(Input.GetKeyDown(KeyCode.Q))
		{
			m_showQualityMenu = !m_showQualityMenu;
			
			if(m_showQualityMenu)
			{
				m_mouseLookX.enabled = false;
				m_mouseLookY.enabled = false;
			}
			else
			{
				m_mouseLookX.enabled = true;
				m_mouseLookY.enabled = true;
			}
		}
	}
	
	void OnGUI()
	{
		if(!m_showQualityMenu)
			return;
			
		// Storing the returned rectangle keeps the window's position and size between frames.
		m_windowRect = GUILayout.Window(0, m_windowRect, QualityWindow, "Quality Settings");
	}
	
	void QualityWindow(int id)
	{
		string[] labels = new string[5];
		
		labels[0] = "Very Low";
		labels[1] = "Low";
		labels[2] = "Medium";
		labels[3] = "High";
		labels[4] = "Very High";
		
		int val = m_quality;
		m_quality = GUILayout.SelectionGrid(m_quality, labels, 1);
		
		if(m_quality != val)
		{
			m_qualityManager.qualityLevel = (AdvTex4.QualityTypes.Quality)m_quality;
		}
	}
	
}
