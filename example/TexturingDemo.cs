using System;
using System.IO;
using AdvTex4;
using UnityEngine;

/// <summary>
/// The scenes of the texturing asset's demo (002_Assets), as Unity's player would load them: "Title" holds the
/// ChoiceGUI; each terrain scene holds a QualityManager with the quality settings XML and the QualityDemo, and a
/// Terrain with TerrainTextureBlending. Art is left blank.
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
		GameObject manager = new GameObject("QualityManager");
		manager.SetActive(false);
		manager.AddComponent<QualityManager>().m_qualitySettingsXML = Resources.Load<TextAsset>("AdvancedTexturing/QualitySettings");
		manager.AddComponent<QualityDemo>();
		manager.SetActive(true);

		GameObject terrain = new GameObject("Terrain");
		terrain.SetActive(false);
		terrain.AddComponent<Terrain>().materialTemplate = new Material(Shader.Find("AdvTex4/Terrain/AT4Bumped"));
		terrain.AddComponent<TerrainTextureBlending>();
		terrain.SetActive(true);
	}
}
