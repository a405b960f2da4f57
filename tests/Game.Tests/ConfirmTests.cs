using Xunit;

// A menu option that asks first: the confirm dialog shows over the menu, and No leaves the menu as it was.
public class ConfirmTests
{
	public ConfirmTests()
	{
		TestHost.Reset();
	}

	[Fact]
	public void NoToQuitLeavesTheTitleMenuWithItsTitle()
	{
		TestHost.BootToTitle();
		MenuPanel title = TestHost.Current(BootScene.TitleMenu);

		TestHost.Choose("Quit");
		Assert.Equal("Quit the game?", TestHost.Current(BootScene.ConfirmMenu).m_menuTitleInstance.text);
		TestHost.Choose("No");

		// No returns to the same panel, and that panel's title still reads Main Menu while the
		// confirm panel showed its own.
		Assert.Equal(title, TestHost.Showing());
		Assert.Equal("Main Menu", title.m_menuTitleInstance.text);
	}
}
