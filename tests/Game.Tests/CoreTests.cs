/*
 * Checks the engine's core services against a freshly reset and booted game. These include console
 * scripts, queued commands and variables, the event bus, one-shot timers, and the variable
 * database's commit, revert and JSON parsing.
 */
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using UnityEngine;
using Xunit;

public class CoreTests
{
	public CoreTests()
	{
		TestHost.Reset();
		TestHost.Boot();
	}

	[Fact]
	public void AConsoleScriptSetsCvarsAndRunsACommand()
	{
		DebugConsole console = Game.Acquire<DebugConsole>();
		ConsoleVariable god = new ConsoleVariable("coretest_god");
		ConsoleVariable text = new ConsoleVariable("coretest_text", "");
		List<string> received = new List<string>();
		new ConsoleCommand("coretest_cmd", "records its arguments", (name, args) => received.AddRange(args), DebugConsole.CommandFlag.Public);
		string script = Path.Combine(TestHost.PersistentPath, "script.cfg");
		// The script holds a // comment, a # comment and a blank line, all expected to be skipped.
		// The two-word value is expected to stay whole. The command is expected to receive its own
		// name as its first argument.
		File.WriteAllText(script, "// a comment\n# another\n\ncoretest_god 1\ncoretest_text Hello World\ncoretest_cmd a 2\n");

		console.ExecScript(script);

		Assert.Equal(1, god.Integer);
		// A second variable made with the same name reads the value the script set, so variables
		// are looked up by name.
		Assert.Equal(1, new ConsoleVariable("coretest_god").Integer);
		Assert.Equal("Hello World", text.String);
		Assert.Equal(new[] { "coretest_cmd", "a", "2" }, received);
	}

	[Fact]
	public void AQueuedCommandRunsOnTheNextUpdate()
	{
		ConsoleVariable level = new ConsoleVariable("coretest_level", 0);
		DebugConsole.Instance.QueueCommand("coretest_level 5");
		Assert.Equal(0, level.Integer);
		EngineHost.Step(TestHost.Frame);
		Assert.Equal(5, level.Integer);
	}

	[Fact]
	public void TheEventBusDeliversAFiredEventToItsListeners()
	{
		List<GameEvent> any = new List<GameEvent>(), typed = new List<GameEvent>();
		GameObject instigator = new GameObject("Instigator");
		List<GameObject> instigators = new List<GameObject>();
		GameEventManager.Instance.Subscribe((evt, who, args) => { any.Add(evt); instigators.Add(who); });
		GameEventManager.Instance.Subscribe((evt, who, args) => typed.Add(evt), GameEvent.GirlIsActivePlayer);

		GameEventManager.Instance.FireEvent(GameEvent.CompanionIsActivePlayer, instigator);
		GameEventManager.Instance.FireEvent(GameEvent.GirlIsActivePlayer);

		Assert.Equal(new[] { GameEvent.CompanionIsActivePlayer, GameEvent.GirlIsActivePlayer }, any);
		Assert.Equal(new[] { GameEvent.GirlIsActivePlayer }, typed);
		// FireEvent without an instigator is expected to deliver null to the listeners.
		Assert.Equal(new GameObject[] { instigator, null }, instigators);
	}

	[Fact]
	public void AOneShotTimerCallsBackAfterItsTime()
	{
		int calls = 0;
		Game.Acquire<TimerManager>().CreateOneShotTimer(1f, () => calls++);
		// The 0.9 s run ends before the one-second mark. The next 0.2 s crosses it once, and a
		// further second shows that the timer does not repeat.
		EngineHost.Run(0.9f, TestHost.Frame);
		Assert.Equal(0, calls);
		EngineHost.Run(0.2f, TestHost.Frame);
		Assert.Equal(1, calls);
		EngineHost.Run(1f, TestHost.Frame);
		Assert.Equal(1, calls);
	}

	[Fact]
	public void TheVariableDatabaseSetsCommitsAndRevertsAValue()
	{
		VariableDatabase vdb = Game.Acquire<VariableDatabase>();
		vdb.SetInt("coretest_keys", 1);
		vdb.Commit();
		vdb.SetInt("coretest_keys", 3);
		Assert.Equal(3, vdb.GetIntValue("coretest_keys"));

		// Reverting drops the uncommitted 3 and restores the committed 1.
		vdb.RevertUncommitted();

		Assert.Equal(1, vdb.GetIntValue("coretest_keys"));
	}

	// a save's variable database, written where the decimal point is '.', read where it is ','
	[Fact]
	public void TheVariableDatabaseReadsAFloatWrittenUnderAnotherLocale()
	{
		VariableDatabase vdb = Game.Acquire<VariableDatabase>();
		CultureInfo culture = CultureInfo.CurrentCulture;
		// German formatting uses a comma as the decimal separator, so "1.5" parses to 1.5 only if
		// the reader ignores the current culture. The finally block restores the culture for the
		// other tests.
		CultureInfo.CurrentCulture = new CultureInfo("de-DE");
		try
		{
			vdb.FromJSON("{ \"entry\": { \"key\": \"coretest_speed\", \"value\": \"1.5\", \"type\": \"Float\" } }");
		}
		finally
		{
			CultureInfo.CurrentCulture = culture;
		}

		Assert.Equal(1.5f, vdb.GetFloatValue("coretest_speed"));
	}
}
