/*
 * Draws the demo's title menu: a heading, three buttons that each load a scene by name, and two
 * fixed windows of how-to and background text. Everything is laid out in a 640 by 480 design space
 * and scaled to the real screen. Because the component runs in edit mode, the menu also draws in
 * the editor.
 */
using UnityEngine;

[ExecuteInEditMode]
public class ChoiceGUI : MonoBehaviour {

	public GUISkin m_skin;
	
	void OnGUI()
	{
		// Set first so every control drawn below, including the two windows, uses this skin.
		GUI.skin = m_skin;
		
		//using this matrix means the gui will scale with the resolution
		GUI.matrix = Matrix4x4.TRS (Vector3.zero, Quaternion.identity, new Vector3 (Screen.width / 640f, Screen.height / 480f, 1f));
		
		// A new style is built on every call; it only styles the heading label, while the buttons
		// keep the skin's look.
		GUIStyle style = new GUIStyle();
		style.fontSize = 24;
		style.fontStyle = FontStyle.Bold;
		style.normal.textColor = new Color(1.0f, 1.0f, 1.0f);
		
		GUILayout.Label("Advanced Texturing Demo", style);
		
		// Area coordinates are in the scaled 640x480 space, so at 1280x960 this box starts at
		// pixel (30, 40).
		GUILayout.BeginArea(new Rect(15.0f, 20.0f, 375.0f, 275.0f));
		
		GUILayout.Space(15.0f);
		
		// Application.LoadLevel loads by scene name, so each name here must match a scene added to
		// the build settings.
		if (GUILayout.Button("Run Converted Unity Terrain Demo"))
			Application.LoadLevel ("SimpleTerrain");
		
		if (GUILayout.Button("Run Externally Generated Terrain Demo"))
			Application.LoadLevel ("ExternallyGeneratedTerrain");
		
		if (GUILayout.Button("Run Terrain Seam Demo"))
				Application.LoadLevel ("TiledTerrain");
		
		GUILayout.EndArea();
		
		// Window ids 0 and 1 must differ so the two windows keep separate state. The returned
		// rectangles are discarded, so both windows are redrawn at the same place every frame.
		GUILayout.Window (0, new Rect(20.0f, 150.0f, 320.0f, 280.0f), HowToWindow, "How to use");
		GUILayout.Window (1, new Rect(400.0f, 150.0f, 220.0f, 280.0f), AboutWindow, "About this demo");
		
		
	}
	
	//show the how to instructions
	void HowToWindow(int id)
	{
		GUILayout.Label ("To move around the object, use the normal movement keys(WASD). Use the mouse to look around.");
		GUILayout.Label ("To change any of the displacement options, first press 'f' until you can no longer look around with the mouse.");
		GUILayout.Label ("You can choose between two types of displacement mapping, 'Parallax Mapping' and 'Relief Mapping'.");
		GUILayout.Label ("The level of displacement is controlled by a slider. A lower level of displacement is required by the Relief mapping than the Parallax for a similar amount of visual displacement. The shader itself allows you to to set a different displacement for each texture, but it is simplified for this demo.");
		GUILayout.Label ("To return to the interactive mode, press 'f' again until the mouse allows you to look around.");
	}
	
	//talk about the demo
	void AboutWindow(int id)
	{
		GUILayout.Label ("This demo showcases two different methods of creating a terrain for this shader and an example to show that more than one model can be used without obvious seams.");
		GUILayout.Label ("The first demo shows a model which has been converted from a Unity built-in terrain using editor scripts that come with the shader.");
		GUILayout.Label ("The second demo shows a model created in an external program (in this case, L3DT Pro) and set up using the built-in workflow.");
		GUILayout.Label ("The third demo shows two models abutting one another to show the lack of obvious seams.");
	}
}
