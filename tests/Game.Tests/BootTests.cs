using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using Miviro.Engine.Bll;
using UnityEngine;
using Xunit;

public class BootTests
{
	/// <summary>
	/// xUnit builds a new instance of the class for each test, so TestHost.Reset runs ahead of
	/// every test method here.
	/// </summary>
	public BootTests()
	{
		TestHost.Reset();
	}

	[Fact]
	public void GameBootsItsAgentsAndInstantiatesItsPrefabs()
	{
		TestHost.Boot();

		Assert.NotNull(Game.Acquire<FramerateMonitor>());
		Assert.NotNull(Game.Acquire<PlayerPrefsStub>());
		Assert.NotNull(Game.Acquire<CameraManager>());
		Assert.NotNull(Game.Acquire<GravityWellSystem>());
		Assert.NotNull(Game.Acquire<ConversationSystem>());
		Assert.NotNull(Game.Acquire<RenderManager>());
		Assert.NotNull(Game.Acquire<StatSystem>());
		Assert.Equal(9, ZoneManager.Instance.Levels.Count);
		Assert.True(ZoneManager.Instance.InDefaultZone);

		SaveLoadManager saveLoad = Game.AcquireComponent<SaveLoadManager>();
		Assert.NotNull(saveLoad);
		// The SaveLoadManager component must sit on a child of the Game object.
		Assert.Same(Game.Instance.transform, saveLoad.transform.parent);
		Assert.Same(Game.AcquireComponent<GamestateManager>(), GamestateManager.Instance);

		DamageDef fall = Game.AcquireDatabase<DamageDefDB>().Defs.FindByID(1) as DamageDef;
		Assert.Equal("Fall", fall.Name);
		Assert.Equal(DamageType.Fall, fall.Damagetype);
		// An ID equal to Def.DefaultValue must find nothing, not a def.
		Assert.Null(Game.AcquireDatabase<DamageDefDB>().Defs.FindByID(Def.DefaultValue));
	}

	[Fact]
	public void TheProfileIsSavedToDiskAndLoadedBack()
	{
		TestHost.Boot();
		GamestateSerializer serializer = Game.AcquireComponent<SaveLoadManager>().GetSerializer();
		Assert.IsType<JSONSerializer>(serializer);
		serializer.Save("LANGUAGE_LONGCODE", "frFR");
		serializer.Commit();

		Assert.True(File.Exists(FilePaths.EncryptedProfilePath));
		// The value must be on disk after Commit but must not appear as plain text in the profile
		// file. After Reboot it reads back, and a key that was never saved gives null.
		Assert.DoesNotContain("frFR", File.ReadAllText(FilePaths.EncryptedProfilePath));

		TestHost.Reboot();
		serializer = Game.AcquireComponent<SaveLoadManager>().GetSerializer();
		Assert.Equal("frFR", serializer.LoadString("LANGUAGE_LONGCODE"));
		Assert.Null(serializer.LoadString("NOT_SAVED"));
	}

	[Fact]
	public void ACorruptProfileGivesAnEmptyOneThatSavesAgain()
	{
		// The garbage is written before Boot. Boot must still come up, with a profile that lacks
		// MUSIC_VOLUME, and the next Commit must store 0.5 so that it loads after Reboot.
		File.WriteAllText(FilePaths.EncryptedProfilePath, "not a profile");
		TestHost.Boot();
		GamestateSerializer serializer = Game.AcquireComponent<SaveLoadManager>().GetSerializer();
		Assert.False(serializer.HasKey(SoundSettings.MUSIC_VOLUME));
		serializer.Save(SoundSettings.MUSIC_VOLUME, 0.5f);
		serializer.Commit();

		TestHost.Reboot();
		Assert.Equal(0.5f, Game.AcquireComponent<SaveLoadManager>().GetSerializer().LoadFloat(SoundSettings.MUSIC_VOLUME));
	}

	[Fact]
	public void ProgressSurvivesASaveAndALoad()
	{
		TestHost.Boot();
		SaveLoadManager saveLoad = Game.AcquireComponent<SaveLoadManager>();
		BootScene.BuildZone(2);
		EngineHost.Step(TestHost.Frame); // ZoneReady: entering the chapter unlocks and saves it
		// Two seconds of frames give the play time checked after Reboot. The range of 1.9 to 2.2
		// allows for the frame stepped just before and for rounding to whole frames.
		EngineHost.Run(2f, TestHost.Frame);
		Checkpoint checkpoint = new GameObject("Checkpoint").AddComponent<Checkpoint>();
		checkpoint.m_index = 3;
		// Saves zone 2, which was built above, together with checkpoint index 3. GetSavedGame(1)
		// must return both after Reboot.
		saveLoad.HardSave(checkpoint);

		TestHost.Reboot();
		saveLoad = Game.AcquireComponent<SaveLoadManager>();
		Assert.Contains("2", saveLoad.GetUnlockedChapterIds());
		SaveGame save = saveLoad.GetSavedGame(1);
		Assert.NotNull(save);
		Assert.Equal(2, save.m_zoneId);
		Assert.Equal(3, save.m_checkpointIndex);
		Assert.InRange(saveLoad.GetPlayTime(), 1.9f, 2.2f);
	}

	[Fact]
	public void SettingsSavedByTheOptionsComeBackOnLoad()
	{
		TestHost.Boot();
		SaveLoadManager saveLoad = Game.AcquireComponent<SaveLoadManager>();
		// the controls menu turns the rumble off and saves the agents' settings
		Game.Acquire<RumbleSystem>().Enabled = false;
		Game.OnSaveSetttings(saveLoad.GetSerializer());
		// the inadequate frame rate dialog marks the performance as tested
		GamestateSerializer serializer = saveLoad.GetSerializer();
		serializer.Save(FramerateMonitor.PERFORMANCE_TESTED, true);
		serializer.Commit();
		// Clearing the static flag after saving it means the true asserted after Reboot cannot be
		// the value this test left in memory.
		FramerateMonitor.PerformanceTested = false;

		TestHost.Reboot();
		Assert.False(Game.Acquire<RumbleSystem>().Enabled);
		Assert.True(FramerateMonitor.PerformanceTested);
	}

	[Fact]
	public void ADlcIsReportedNotOwned()
	{
		TestHost.Boot();
		// The service the game holds, plus a fresh Xbl and a fresh Psn service: each must refuse
		// ownership and installation even when asked to set them true.
		IDlcService[] services = { Game.Acquire<SystemServices>().DlcService, new XblDlcService(), new PsnDlcService() };
		foreach (IDlcService service in services)
		{
			bool? ownedSet = null;
			bool? installedSet = null;
			service.SetDlcOwned(1, true, delegate(bool ok) { ownedSet = ok; });
			service.SetDlcInstalled(1, true, delegate(bool ok) { installedSet = ok; });
			Assert.False(service.GetDlcOwned(1));
			Assert.False(service.GetDlcInstalled(1));
			// Reading .Value on a null bool? throws InvalidOperationException. These two lines
			// therefore also require each callback to have run before SetDlcOwned and
			// SetDlcInstalled returned.
			Assert.False(ownedSet.Value);
			Assert.False(installedSet.Value);
		}
	}

	[Fact]
	public void AZoneLoadsByMenuIndexAndRaisesItsLoadEvents()
	{
		TestHost.Boot();
		ZoneManager zones = ZoneManager.Instance;
		ZoneManager.SceneEntry level = zones.Levels[1];
		// When the host reports loading the chosen level's scene index, the handler builds that
		// level's zone by its ID, so the scene has content once the load finishes.
		EngineHost.LevelLoading += delegate(int index, string name)
		{
			if (index == level.m_index)
				BootScene.BuildZone(level.m_id);
		};
		List<string> events = new List<string>();
		// Each of the four events records its name and ZoneID. The cast throws if an event arrives
		// with args of another type, which fails the test.
		foreach (GameEvent e in new GameEvent[] { GameEvent.SceneLoadCommence, GameEvent.SceneLoadComplete, GameEvent.ZoneActivated, GameEvent.ZoneReady })
			GameEventManager.Instance.Subscribe(delegate(GameEvent evt, GameObject instigator, GameEventArgs args) { events.Add(evt + " " + ((ZoneEventArgs)args).ZoneID); }, e);

		zones.LoadZoneByMenuIndex(1);
		Assert.True(zones.IsLoadingScene);
		Assert.Equal(level.m_index, zones.UpcomingScene);
		EngineHost.Run(0.1f, TestHost.Frame);
		// The two scene-load events carry the scene index m_index. Activation has not happened
		// yet, so no zone events appear.
		Assert.Equal(new string[] { "SceneLoadCommence " + level.m_index, "SceneLoadComplete " + level.m_index }, events.ToArray());
		Assert.Null(zones.ActiveZoneObject); // the scene waits for the player

		zones.LaunchScene();
		EngineHost.Run(0.1f, TestHost.Frame);
		// The zone events carry the zone ID m_id, not the scene index. GetRange(2, Count - 2)
		// skips the two load events; with four events recorded it takes items 2 and 3.
		Assert.Equal(new string[] { "ZoneActivated " + level.m_id, "ZoneReady " + level.m_id }, events.GetRange(2, events.Count - 2).ToArray());
		Assert.Equal(level.m_id, zones.ActiveZone);
		Assert.Equal(level.m_index, zones.CurrentScene);
		Assert.False(zones.InDefaultZone);
		Assert.False(zones.IsLoadingScene);
	}
}
