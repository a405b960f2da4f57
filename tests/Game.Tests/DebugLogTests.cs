using System;
using System.IO;
using UnityEngine;
using Xunit;

// The debug loggers, switched on by the user's autoexec script as a tester does.
public class DebugLogTests : IDisposable
{
	public DebugLogTests()
	{
		TestHost.Reset();
	}

	// the console's variables outlive the game: switch the loggers off again for the other tests
	public void Dispose()
	{
		new ConsoleVariable("logdata", 0).Set(0);
		new ConsoleVariable("logevents", 0).Set(0);
	}

	[Fact]
	public void TheAutoexecScriptSwitchesOnTheDataAndEventLoggers()
	{
		Directory.CreateDirectory(TestHost.PersistentPath);
		// The autoexec script is read at boot, so the file has to exist before Boot.
		File.WriteAllText(Path.Combine(TestHost.PersistentPath, "autoexec.txt"), "logdata 1\nlogevents 1\n");
		TestHost.Boot();
		GameObject girl = new GameObject("Girl");
		girl.layer = LayerMask.NameToLayer("Player");
		girl.AddComponent<Animator>();
		girl.AddComponent<ActorController>();
		girl.AddComponent<GirlAnimController>();
		EngineHost.Step(TestHost.Frame);
		// Entering JumpStart writes the state-entry line the event logger is expected to hold.
		girl.GetComponent<Animator>().Play("Jumping.JumpStart");
		EngineHost.Step(TestHost.Frame);

		Assert.True(File.Exists(FilePaths.DataLoggerPath));
		Assert.True(DataLogger.Instance.IsLogging);
		Assert.Contains(EventLogger.Instance.Entries, entry => entry.EndsWith("[Animation] Girl: Jump Start State Entry"));
	}
}
