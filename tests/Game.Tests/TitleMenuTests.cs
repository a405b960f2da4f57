using Xunit;

// The title at boot holds the default zone 0, so a resolution change on the first title resets the zone's view.
public class TitleMenuTests
{
	[Fact]
	public void AResolutionChangeOnTheBootTitleFindsTheTitleZone()
	{
		string log = TestHost.Log(() =>
		{
			TestHost.StartToTitle();
			Assert.Equal(0, ZoneManager.Instance.ActiveZone);
			TestHost.Choose("Options");
			TestHost.Choose("Video");
			TestHost.Select("Resolution");
			TestHost.Tap("UI_RIGHT");
			TestHost.Choose("Back");
			TestHost.Choose("Yes");
		});
		// Passes only if nothing logged during the change names VideoSettings.Update.
		Assert.DoesNotContain("VideoSettings.Update", log);
	}

	// Options offers the game's progress actions: UnlockChapters unlocks every chapter of the chapter select
	[Fact]
	public void UnlockChaptersOnTheOptionsMenuUnlocksEveryChapter()
	{
		TestHost.Reset();
		TestHost.BootToTitle();
		TestHost.Choose("Chapters");
		// The option count with chapters still locked is the baseline. CANCEL backs out to the
		// title.
		int locked = TestHost.Texts(TestHost.Showing()).Count;
		TestHost.Tap("CANCEL");
		TestHost.Choose("Options");
		TestHost.Choose("UnlockChapters");
		TestHost.Choose("Chapters");
		Assert.True(TestHost.Texts(TestHost.Showing()).Count > locked);
	}
}
