using System;
using System.IO;
using AdvTex4;
using UnityEngine;

/// <summary>
/// The scenes of the texturing asset's demo (002_Assets), as Unity's player would load them: "Title" holds the
/// ChoiceGUI; each terrain scene holds a First Person Controller (MouseLook around y) with its Main Camera (MouseLook
/// around x), a QualityManager with the quality settings XML and a Terrain with TerrainTextureBlending. The converted
/// terrain's manager has the QualityDemo; the externally generated terrain has a flickering torch and the
/// AdvancedTexturingDemo (F, the displacement of the title's "How to use", which knows no quality level); the tiled
/// terrain's manager has the DemoPopup (Q) and its control splatmap grows moss. Art is left blank.
/// </summary>
public static class TexturingDemo
{
	public static readonly string[] Levels = { "Title", "SimpleTerrain", "ExternallyGeneratedTerrain", "TiledTerrain" };

	/// <summary>Points the engine at the asset's folder and loads the title scene; the others load through Application.LoadLevel.</summary>
	public static void Build()
	{
		Application.dataPath = Path.Combine(Path.GetDirectoryName(Path.GetDirectoryName(BootScene.FindAssets())), "..", "002_Assets", "src", "Assets");
		Application.dataPath = Path.GetFullPath(Application.dataPath);
		EngineHost.LevelNames.AddRange(Levels);
		EngineHost.LevelLoading += BuildLevel;
		BuildLevel(0, Levels[0]);
	}

	static void BuildLevel(int index, string name)
	{
		if (name == "Title")
		{
			new GameObject("ChoiceGUI").AddComponent<ChoiceGUI>();
			return;
		}
		GameObject controller = new GameObject("First Person Controller");
		controller.AddComponent<MouseLook>().axes = MouseLook.RotationAxes.MouseX;
		GameObject camera = new GameObject("Main Camera");
		camera.transform.parent = controller.transform;
		camera.AddComponent<Camera>();
		camera.AddComponent<MouseLook>().axes = MouseLook.RotationAxes.MouseY;

		GameObject manager = new GameObject("QualityManager");
		manager.SetActive(false);
		manager.AddComponent<QualityManager>().m_qualitySettingsXML = Resources.Load<TextAsset>("AdvancedTexturing/QualitySettings");
		if (name == "SimpleTerrain")
			manager.AddComponent<QualityDemo>();
		else if (name == "TiledTerrain")
		{
			DemoPopup popup = manager.AddComponent<DemoPopup>();
			popup.m_mouseLookX = controller.GetComponent<MouseLook>();
			popup.m_mouseLookY = camera.GetComponent<MouseLook>();
		}
		manager.SetActive(true);

		GameObject terrain = new GameObject("Terrain");
		terrain.SetActive(false);
		terrain.AddComponent<Terrain>().materialTemplate = new Material(Shader.Find("AdvTex4/Terrain/AT4Bumped"));
		terrain.AddComponent<TerrainTextureBlending>();
		if (name == "TiledTerrain")
		{
			// the splatmap starts as rock (red) with moss (green) along its bottom row, and the moss grows up it
			Texture2D prototype = new Texture2D(16, 16);
			Color[] pixels = prototype.GetPixels();
			for (int i = 0; i < pixels.Length; i++)
				pixels[i] = i < prototype.width ? Color.green : Color.red;
			prototype.SetPixels(pixels);
			GrowMoss moss = terrain.AddComponent<GrowMoss>();
			moss.m_splatTexturePrototype = prototype;
			moss.m_splatTexture = new Texture2D(16, 16);
			terrain.GetComponent<Terrain>().materialTemplate.SetTexture("_Control", moss.m_splatTexture);
		}
		terrain.SetActive(true);

		if (name == "ExternallyGeneratedTerrain")
		{
			GameObject torch = new GameObject("Torch");
			torch.SetActive(false);
			LightFlicker flicker = torch.AddComponent<LightFlicker>();
			flicker.m_lights = new Light[] { torch.AddComponent<Light>() };
			flicker.m_darkColour = new Color(0.6f, 0.3f, 0f);
			flicker.m_brightColour = new Color(1f, 0.8f, 0.4f);
			torch.SetActive(true);

			GameObject demo = new GameObject("AdvancedTexturingDemo");
			demo.SetActive(false);
			AdvancedTexturingDemo advanced = demo.AddComponent<AdvancedTexturingDemo>();
			advanced.m_texturedObject = terrain;
			advanced.m_fpControl = controller;
			advanced.m_camera = camera;
			demo.SetActive(true);
		}
	}
}
