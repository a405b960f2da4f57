/*
 * Checks the insights menu and chapter select from the title. The tests cover which insights start
 * unlocked and how their buttons show that, playing one insight to its end with its view recorded,
 * and the chapter list growing when a chapter unlocks. Each test starts from a reset host booted
 * to the title.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class InsightTests
{
	public InsightTests()
	{
		TestHost.Reset();
	}

	[Fact]
	public void AnInsightUnlocksAndShowsOnTheInsightsMenu()
	{
		TestHost.BootToTitle();
		SaveLoadManager slm = Game.AcquireComponent<SaveLoadManager>();

		// Insight "5" is unlocked from the start; an id such as "99" is not.
		Assert.True(slm.InsightUnlocked("5"));
		Assert.False(slm.InsightUnlocked("99"));
		TestHost.Choose("Cultural Insights");

		MenuPanel menu = TestHost.Current(BootScene.InsightMenu);
		MenuButton[] buttons = menu.m_menu.GetComponentsInChildren<MenuButton>();
		// The menu holds one button per insight: 8 in all, unlocked or not.
		Assert.Equal(8, buttons.Length);
		MenuButton northernLights = buttons.Single(b => b.m_label.text == "The Northern Lights");
		Assert.True(northernLights.m_isUnlocked);
		Assert.True(northernLights.m_isNew);
		Assert.False(buttons.Single(b => b.m_label.text == "Life on the Ice").m_isUnlocked);
		// the first two insights come with the game
		Assert.Equal("3 / 8 Unlocked", menu.m_menuSubtitlePrefab.text);
	}

	[Fact]
	public void AnInsightPlaysToItsEndAndTheViewIsSaved()
	{
		TestHost.BootToTitle();
		SaveLoadManager slm = Game.AcquireComponent<SaveLoadManager>();
		TestHost.Choose("Cultural Insights");
		MenuPanel menu = TestHost.Current(BootScene.InsightMenu);

		TestHost.Choose("Storytelling");
		Assert.NotNull(Object.FindObjectOfType<VideoPlayback>());
		Assert.True(Game.AcquireComponent<UIManager>().InsightPlaying);

		// the movie has no sound track here, so it is over at once; the menu comes back after the start cooldown
		TestHost.RunUntil(() => Object.FindObjectOfType<VideoPlayback>() == null, 3f);
		// Once the playback object is gone, half a second more lets the menu return.
		EngineHost.Run(0.5f, TestHost.Frame);
		Assert.Null(Object.FindObjectOfType<Insight>());
		Assert.False(Game.AcquireComponent<UIManager>().InsightPlaying);
		Assert.Equal(menu, TestHost.Showing());
		// Insight "1" is recorded as viewed, and an amount viewed of 1 means it was watched to the
		// end.
		Assert.Contains("1", slm.GetViewedInsightIds());
		Assert.Equal(1f, slm.GetUnlockedInsights().Single(u => u.m_id == "1").m_amountViewed);
	}

	[Fact]
	public void ChapterSelectListsTheUnlockedChapters()
	{
		TestHost.BootToTitle();
		// Chapter "2" is unlocked before chapter select opens, so its list shows two chapters.
		Game.AcquireComponent<SaveLoadManager>().ChapterUnlocked("2");

		TestHost.Choose("Chapters");

		Assert.Equal(new[] { "Prologue", "The Village" }, TestHost.Texts(TestHost.Showing()));
	}
}
