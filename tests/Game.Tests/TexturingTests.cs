/*
 * Drives the texturing demo through its on-screen buttons and key presses and checks what each
 * choice changes. The constructor resets the host, builds the demo and steps one frame so the
 * title buttons exist. Tests then click buttons by their text or load levels directly. They check
 * the loaded level, QualityManager settings, the terrain material's shader name and properties,
 * and the attributes raised with the quality event. They also check that those values read the
 * same on a comma-decimal culture, and they test the demo scenes' flickering light and growing
 * moss.
 */
using System.Collections.Generic;
using System.Globalization;
using AdvTex4;
using UnityEngine;
using Xunit;

public class TexturingTests
{
	public TexturingTests()
	{
		TestHost.Reset();
		TexturingDemo.Build();
		EngineHost.Step(TestHost.Frame);
	}

	/// <summary>
	/// Two frames follow each click so that its effect, such as a level load or a quality change,
	/// has settled before the caller asserts.
	/// </summary>
	static void Click(string text)
	{
		EngineHost.Click(text);
		EngineHost.Step(TestHost.Frame);
		EngineHost.Step(TestHost.Frame);
	}

	[Fact]
	public void TheTitleButtonsLoadTheTerrainDemoWhoseQualityButtonsSetTheQuality()
	{
		Assert.Contains("Run Converted Unity Terrain Demo", EngineHost.GuiTexts);
		Click("Run Converted Unity Terrain Demo");
		Assert.Equal("SimpleTerrain", Application.loadedLevelName);
		QualityManager manager = Object.FindObjectOfType<QualityManager>();
		// The converted terrain demo starts at _VeryLow; the seam demo below starts at _Medium.
		Assert.Equal(QualityTypes.Quality._VeryLow, manager.qualityLevel);

		Click("High");

		Assert.Equal(QualityTypes.Quality._High, manager.qualityLevel);
		Click("Use Fallback Shader");
		Assert.True(manager.useFallbackShader);
	}

	[Fact]
	public void HighInTheConvertedDemoGivesTheHighShader()
	{
		Click("Run Converted Unity Terrain Demo");

		Click("High");

		Material material = Object.FindObjectOfType<Terrain>().materialTemplate;
		// High selects the parallax-occlusion shader with height blending and shadows and a
		// displacement distance of 0.3.
		Assert.Equal("AdvTex4/Terrain/AT4POMwHeightBlendingandShadows", material.shader.name);
		Assert.Equal(0.3f, material.GetFloat("_DisplacementDist"));
	}

	[Fact]
	public void AQualityChangeRaisesTheLevelsAttributesFromTheXmlAndTheTerrainMaterialTakesThem()
	{
		// The level is loaded directly, skipping the title, and 0.1 s lets its objects start
		// before the manager is looked up.
		Application.LoadLevel("SimpleTerrain");
		EngineHost.Run(0.1f, TestHost.Frame);
		QualityManager manager = Object.FindObjectOfType<QualityManager>();
		List<QualityManager.QualityArgs> raised = new List<QualityManager.QualityArgs>();
		manager.QualityEvent += (sender, args) => raised.Add(args);

		// The event is raised during the setter, so exactly one set of arguments is in the list
		// right after it.
		manager.qualityLevel = QualityTypes.Quality._Medium;

		QualityTypes.QualityAttributes medium = Assert.Single(raised).m_attributes;
		Assert.Equal(TerrainTextureBlending.Displacement.Relief, medium.m_displacement);
		Assert.Equal(0.2f, medium.m_displacementCutoff);
		Assert.True(medium.m_depthBlending);
		Assert.False(medium.m_selfShadowing);
		TerrainTextureBlending blending = Object.FindObjectOfType<TerrainTextureBlending>();
		Material material = blending.GetComponent<Terrain>().materialTemplate;
		Assert.Equal(TerrainTextureBlending.Displacement.Relief, blending.m_displacement);
		Assert.Equal(0.2f, material.GetFloat("_DisplacementDist"));
		Assert.Contains("Relief", material.shader.name);
	}

	[Fact]
	public void ATerrainTakenOutOfTheSceneNoLongerTakesTheQualityChanges()
	{
		Application.LoadLevel("SimpleTerrain");
		EngineHost.Run(0.1f, TestHost.Frame);
		QualityManager manager = Object.FindObjectOfType<QualityManager>();
		TerrainTextureBlending blending = Object.FindObjectOfType<TerrainTextureBlending>();
		TerrainTextureBlending.Displacement before = blending.m_displacement;
		// Unity defers Destroy to the end of the frame, so a frame is stepped before the quality
		// changes.
		Object.Destroy(blending.gameObject);
		EngineHost.Step(TestHost.Frame);

		manager.qualityLevel = QualityTypes.Quality._Medium;

		// The destroyed terrain's component object is still held here, and its displacement keeps
		// the value it had before.
		Assert.Equal(before, blending.m_displacement);
	}

	[Fact]
	public void TheXmlsDistancesReadTheSameOnACommaDecimalLocale()
	{
		CultureInfo culture = CultureInfo.CurrentCulture;
		// de-DE writes decimals with a comma, so a parse that followed the current culture would
		// read the XML's distances differently.
		CultureInfo.CurrentCulture = new CultureInfo("de-DE");
		try
		{
			Application.LoadLevel("SimpleTerrain");
			EngineHost.Run(0.1f, TestHost.Frame);
			QualityManager manager = Object.FindObjectOfType<QualityManager>();

			manager.qualityLevel = QualityTypes.Quality._Medium;

			Assert.Equal(0.2f, Object.FindObjectOfType<Terrain>().materialTemplate.GetFloat("_DisplacementDist"));
		}
		finally
		{
			// The culture is restored in finally so that later tests run under the original
			// culture even if an assert fails.
			CultureInfo.CurrentCulture = culture;
		}
	}

	[Fact]
	public void TheDemosGuiFreezesTheLooksWithFAndReturnsToTheTitleForASecondDemo()
	{
		Click("Run Externally Generated Terrain Demo");
		Assert.Contains("Return to title", EngineHost.GuiTexts);

		TestHost.TapKey(KeyCode.F);

		// F disables both MouseLook components in the scene.
		Assert.Equal(new[] { false, false }, System.Array.ConvertAll(Object.FindObjectsOfType<MouseLook>(), look => look.enabled));
		Click("Return to title");
		Assert.Equal("Title", Application.loadedLevelName);
		Click("Run Terrain Seam Demo");
		Assert.Equal("TiledTerrain", Application.loadedLevelName);
		Assert.Contains("Restart", EngineHost.GuiTexts);
	}

	[Fact]
	public void QShowsThePopupsQualityWindowWhoseButtonsSetTheQuality()
	{
		Click("Run Terrain Seam Demo");
		QualityManager manager = Object.FindObjectOfType<QualityManager>();
		Assert.Equal(QualityTypes.Quality._Medium, manager.qualityLevel);

		// Q opens the quality window, and the "High" clicked next is that window's button.
		TestHost.TapKey(KeyCode.Q);
		Click("High");

		Assert.Contains("Quality Settings", EngineHost.GuiTexts);
		Assert.Equal(QualityTypes.Quality._High, manager.qualityLevel);
		Assert.Contains("POM", Object.FindObjectOfType<Terrain>().materialTemplate.shader.name);
		Assert.Equal(new[] { false, false }, System.Array.ConvertAll(Object.FindObjectsOfType<MouseLook>(), look => look.enabled));
	}

	[Fact]
	public void TheTorchFlickersAndTheMossGrowsUpTheSplatmap()
	{
		Click("Run Externally Generated Terrain Demo");
		Light torch = Object.FindObjectOfType<LightFlicker>().GetComponent<Light>();
		EngineHost.Run(0.5f, TestHost.Frame);
		// After 0.5 s the torch intensity has moved off 1 but stays between 0.5 and 1.5.
		Assert.NotEqual(1f, torch.intensity);
		Assert.InRange(torch.intensity, 0.5f, 1.5f);

		Application.LoadLevel("TiledTerrain");
		EngineHost.Run(3f, TestHost.Frame);

		Color[] splatmap = Object.FindObjectOfType<GrowMoss>().m_splatTexture.GetPixels();
		// After 3 s some pixel at index 16 or later in GetPixels order has a green value above
		// zero.
		Assert.True(System.Array.FindLastIndex(splatmap, pixel => pixel.g > 0f) >= 16);
	}
}
