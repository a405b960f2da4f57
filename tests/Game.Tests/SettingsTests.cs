/*
 * Drives the title's Options menus with TestHost's virtual buttons and checks that audio, video
 * and language choices reach the game's statics and the profile. Each test boots to the title,
 * opens a submenu by its label, changes one option, then reads the value back through the
 * serializer. Serializer looks the serializer up again on each call, so every read sees what was
 * saved up to that point.
 */
using UnityEngine;
using Xunit;

public class SettingsTests
{
	public SettingsTests()
	{
		// xUnit builds a new instance for each test, so every test starts on its own temp save
		// folder.
		TestHost.Reset();
	}

	static GamestateSerializer Serializer()
	{
		return Game.AcquireComponent<SaveLoadManager>().GetSerializer();
	}

	[Fact]
	public void TheAudioOptionsSetTheCategoryVolumesAndSaveThem()
	{
		TestHost.BootToTitle();
		TestHost.Choose("Options");
		TestHost.Choose("Audio");

		TestHost.Select("Music");
		// the volumes are the game's statics: a test earlier in this run may have set them
		float before = AudioController.GetCategoryVolume("Master/Game/Music");
		// One step left lowers the volume by 0.1, for example 0.8 to 0.7; the asserts compare to 3
		// decimals so float rounding passes.
		TestHost.Tap("UI_LEFT");
		float after = before - 0.1f;
		Assert.Equal(after, AudioController.GetCategoryVolume("Master/Game/Music"), 3);
		Assert.Equal(after, AudioController.GetCategoryVolume("Master/Title/Music"), 3);

		// leaving with a change asks whether to apply it
		TestHost.Tap("CANCEL");
		// Only after "Yes" does the menu return to Options, the value get saved and the Menu group
		// follow.
		TestHost.Choose("Yes");
		Assert.Equal(TestHost.Current(BootScene.OptionsMenu), TestHost.Showing());
		Assert.Equal(after, Serializer().LoadFloat(SoundSettings.MUSIC_VOLUME), 3);
		Assert.Equal(after, AudioController.GetCategoryVolume("Master/Menu/Music"), 3);
	}

	[Fact]
	public void TheVideoOptionsSaveResolutionFullscreenAndSubtitles()
	{
		TestHost.BootToTitle();
		TestHost.Choose("Options");
		TestHost.Choose("Video");

		// the resolution is the game's static: a test earlier in this run may have changed it
		TestHost.Select("Resolution");
		Resolution before = Screen.currentResolution;
		TestHost.Tap("UI_RIGHT");
		TestHost.Tap("UI_ENTER");
		// Width and height are packed into one number, 1280x720 giving 12800720, so a change in
		// either one fails the equality.
		Assert.NotEqual(before.width * 10000 + before.height, Screen.width * 10000 + Screen.height);
		Assert.Equal(Screen.height, Serializer().LoadInt(VideoSettings.VIDEO_RESOLUTION_HEIGHT));

		TestHost.Select("Fullscreen");
		// The test expects fullscreen on after this and 0 saved for it.
		TestHost.Tap("UI_LEFT");
		TestHost.Tap("UI_ENTER");
		Assert.True(Screen.fullScreen);
		Assert.Equal(0, Serializer().LoadInt(VideoSettings.VIDEO_FULLSCREEN));

		TestHost.Select("Game Subtitles");
		TestHost.Tap("UI_RIGHT");
		TestHost.Tap("UI_ENTER");
		Assert.False(VideoSettings.ShowSubtitlesGame);
		Assert.Equal(1, Serializer().LoadInt(VideoSettings.VIDEO_SUBTITLES_GAME));
	}

	[Fact]
	public void ChoosingALanguageLoadsItsTableAndRelabelsTheMenus()
	{
		TestHost.BootToTitle();
		TestHost.Choose("Options");
		TestHost.Choose("Language");

		TestHost.Select("Language");
		TestHost.Tap("UI_RIGHT");
		TestHost.Tap("UI_ENTER");

		Assert.Equal("frFR", Game.Acquire<MIVIRO.Localization>().CurrentLanguage);
		Assert.Equal("frFR", Serializer().LoadString(LanguageSettings.LANGUAGE_LONGCODE));
		// Only the first five labels are compared, so further options don't affect the check.
		Assert.Equal(new[] { "Audio", "Vidéo", "Commandes", "Vibrations", "Langue" }, TestHost.Texts(TestHost.Showing()).GetRange(0, 5));
		TestHost.Tap("CANCEL");
		// CANCEL goes back to the title menu, whose first label is now French too.
		Assert.Equal("Nouvelle partie", TestHost.Texts(TestHost.Showing())[0]);
	}
}
