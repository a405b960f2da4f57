using UnityEngine;
using AdvTex4;
using TextureBlending = AdvTex4.TerrainTextureBlending;

/// <summary>
/// Demo panel that edits the displacement settings of the TerrainTextureBlending on
/// m_texturedObject. Pressing F turns mouse look off so the sliders can be used.
/// </summary>
public class AdvancedTexturingDemo : MonoBehaviour
{
	public GameObject m_texturedObject; 	//pull in the terrain or other object that the advanced texturing is being applied to
	TextureBlending m_script;  				//store a reference to the advanced texturing script

	int m_currentDisplacement; 				//used to flag what GUI option is being chosen

	//used to grab hold of the look scripts
	public GameObject m_fpControl;
	public GameObject m_camera;
	MouseLook m_horizontal;
	MouseLook m_vertical;
	bool m_lock = false;
	bool m_onMobile = false;
	
	void Start()
	{
		if (m_texturedObject != null)
			m_script = m_texturedObject.GetComponent<TextureBlending>();
		
		// On iPhone and Android the MouseLook components are never fetched, and the F key is
		// ignored.
		if(Application.platform == RuntimePlatform.IPhonePlayer || Application.platform == RuntimePlatform.Android)
			m_onMobile = true;
		
		if(!m_onMobile)
		{
			if(m_fpControl != null)
				m_horizontal = m_fpControl.GetComponent<MouseLook>();
			if(m_camera != null)
				m_vertical = m_camera.GetComponent<MouseLook>();
		}
	}
	
	void Update()
	{
		if(!m_onMobile)
		{
			if(Input.GetKeyDown(KeyCode.F))
			{
				if(m_lock)
				{
					m_horizontal.enabled = true;
					m_vertical.enabled = true;
				}
				else
				{
					m_horizontal.enabled = false;
					m_vertical.enabled = false;
				}
				// m_lock starts false, so the first press disables both look scripts and the
				// second press enables them again.
				m_lock = !m_lock;
			}
		}
	}
	
	
	//basic functions to create GUI elements
	void DrawSliderGUI(string title, ref float current)
	{
		GUILayout.Label(title);
		current = GUILayout.HorizontalSlider(current, 0, 1);
	}
	
	void DrawSliderGUI(string title, ref float current, float max)
	{
		GUILayout.Label(title);
		current = GUILayout.HorizontalSlider(current, 0, max);
	}
	
	void DrawToggleGUI(string title, ref bool current)
	{
		current = GUILayout.Toggle(current, title);
	}
	
	void DisplacementButtons(string title)
	{
		string[] labels = new string[]{"None","Parallax","Relief"};
		
		// Copies the script's mode into the grid index so the grid shows the current setting each
		// pass. The indices must match the labels: 0 None, 1 Parallax, 2 Relief.
		switch(m_script.m_displacement)
		{
		case TextureBlending.Displacement.None:
			m_currentDisplacement = 0;
			break;
		case TextureBlending.Displacement.Parallax:
			m_currentDisplacement = 1;
			break;
		case TextureBlending.Displacement.Relief:
			m_currentDisplacement = 2;
			break;
		};
		
		GUILayout.Label(title);
		m_currentDisplacement = GUILayout.SelectionGrid(m_currentDisplacement, labels, 1);
		
		switch(m_currentDisplacement)
		{
		case 0:
			m_script.m_displacement = TextureBlending.Displacement.None;
			break;
		case 1:
			m_script.m_displacement = TextureBlending.Displacement.Parallax;
			break;
		case 2:
			m_script.m_displacement = TextureBlending.Displacement.Relief;
			break;
		}
	}
	
	void OnGUI()
	{
		//using this matrix means the gui will scale with the resolution
		GUI.matrix = Matrix4x4.TRS (Vector3.zero, Quaternion.identity, new Vector3 (Screen.width / 640f, Screen.height / 480f, 1f));
		
		if(Application.platform == RuntimePlatform.FlashPlayer)
			return;
		
		if(m_script == null)
			return;
		
		//store the current setting of the script - just in case
		m_script.GetCurrentShaderValues();
		
		GUIStyle style = new GUIStyle();
		style.fontStyle = FontStyle.Bold;
		style.normal.textColor = new Color(1.0f, 1.0f, 1.0f, 1.0f);
		
		GUILayout.Label ("Parameters:", style);
		
		DisplacementButtons("Displacement type:");
		
		// The slider is driven by splat 0 alone and ranges from 0 to 0.1. The loop then copies its
		// value to the first four splats, for both parallax and relief strength.
		float value = m_script.m_splats[0].m_displacementValue;
		DrawSliderGUI("Displacement strength", ref value, 0.1f);
		
		for(int i = 0; i < 4; ++i)
		{
			m_script.m_splats[i].m_displacementValue = value;
			m_script.m_splats[i].m_displacementValueRelief = value;
		}

		GUILayout.Space(10.0f);
		
		if(!m_onMobile)
		{
			GUILayout.Label("Press 'F' key\nto freeze camera");
		}
		
		GUILayout.Space(10.0f);
		
		if (GUILayout.Button("Return to title"))
			Application.LoadLevel("Title");
		
		// The cutoff is forced to 0.1 on every GUI pass, just before the values are pushed to the
		// shader.
		m_script.m_displacementCutoff = 0.1f;
		
		//set the script back to the correct values
		m_script.SetShaderVariables();
		
	}
}
