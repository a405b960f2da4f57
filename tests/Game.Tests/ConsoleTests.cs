using UnityEngine;
using Xunit;

// The debug console, opened with the back quote key: the line typed in its field runs on Return.
public class ConsoleTests
{
	public ConsoleTests()
	{
		TestHost.Reset();
	}

	static void TypeLine(string text)
	{
		EngineHost.TypeText(text);
		EngineHost.Step(TestHost.Frame);
	}

	[Fact]
	public void ALineTypedInTheConsoleRunsOnReturn()
	{
		TestHost.Boot();
		TestHost.TapKey(KeyCode.BackQuote);

		// The typed "fooo" loses its last letter to Backspace, so the line that runs is "foo".
		TypeLine("fooo");
		TestHost.TapKey(KeyCode.Backspace);
		TestHost.TapKey(KeyCode.Return);
		Assert.Contains("Unknown command or variable: foo", DebugConsole.Instance.Output);

		TypeLine("session_debug 1");
		TestHost.TapKey(KeyCode.Return);
		// session_debug 1 draws the session overlay, which shows up in the GUI texts.
		Assert.Contains("SessionMgr", EngineHost.GuiTexts);
	}
}
