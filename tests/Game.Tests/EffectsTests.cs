/*
 * Drops a bola into water and expects a splash. The splash effect is built from a particle-system
 * bank, with its private fields and the bola's water-enter effect set by reflection. When the bola
 * is moved below the water surface, the test expects a splash object under the dynamic objects
 * container at the bola's position. That object must carry an EffectController and a particle
 * system, and the water detector must read a depth of 0.5.
 */
using System.Reflection;
using MIVIRO;
using UnityEngine;
using Xunit;

public class EffectsTests
{
	public EffectsTests()
	{
		TestHost.Reset();
	}

	[Fact]
	public void ABolaSplashesWhenItFallsIntoTheWater()
	{
		TestHost.Boot();
		// the water: a swim volume whose surface is at y = 0
		SwimTrigger water = TestHost.MakeTrigger<SwimTrigger>(new Vector3(0f, -2f, 0f), new Vector3(10f, 4f, 4f));
		water.m_waterSurface = new GameObject("WaterLevel").transform;
		water.m_waterSurface.position = Vector3.zero;

		// the splash: a particle system played from a bank
		GameObject particlesPrefab = EngineHost.CreatePrefab("SplashParticles");
		particlesPrefab.AddComponent<ParticleSystem>();
		ParticleSystemBank bank = ScriptableObject.CreateInstance<ParticleSystemBank>();
		typeof(AssetBank<ParticleSystem>).GetField("m_assets", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(bank, new ParticleSystem[] { particlesPrefab.GetComponent<ParticleSystem>() });
		Effect splash = ScriptableObject.CreateInstance<Effect>();
		splash.name = "Splash";
		typeof(Effect).GetField("m_audioItemId", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(splash, string.Empty);
		typeof(Effect).GetField("m_particleSystemBank", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(splash, bank);

		// the bola, with the splash on water entry
		GameObject bola = new GameObject("Bola");
		// The bola stays inactive while its components and the private effect field are set, and
		// is activated only afterwards.
		bola.SetActive(false);
		bola.transform.position = new Vector3(1f, 3f, 0f);
		bola.AddComponent<SphereCollider>().radius = 0.2f;
		bola.AddComponent<Rigidbody>().isKinematic = true;
		WaterDetectionController detector = bola.AddComponent<WaterDetectionController>();
		BolaEffectsController effects = bola.AddComponent<BolaEffectsController>();
		typeof(BolaEffectsController).GetField("m_waterEnterEffect", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(effects, splash);
		bola.SetActive(true);
		EngineHost.Run(0.2f, TestHost.Frame);
		Transform dynamicObjects = GamestateManager.Instance.DynamicObjectsContainer.transform;
		Assert.Null(dynamicObjects.Find("Effect (Splash)"));

		// At y = -0.5 the bola is half a unit under the surface at 0, which is the depth the
		// detector is expected to report.
		bola.transform.position = new Vector3(1f, -0.5f, 0f);
		EngineHost.Run(0.2f, TestHost.Frame);

		Transform played = dynamicObjects.Find("Effect (Splash)");
		Assert.NotNull(played);
		Assert.Equal(new Vector3(1f, -0.5f, 0f), played.position);
		Assert.NotNull(played.GetComponent<EffectController>());
		Assert.NotNull(played.GetComponentInChildren<ParticleSystem>());
		Assert.InRange(detector.Depth, 0.49f, 0.51f);
	}
}
