using UnityEngine;
using Xunit;

// The time played, kept in the saves across sessions.
public class PlayTimeTests
{
	public PlayTimeTests()
	{
		TestHost.Reset();
	}

	// A session at the title for some seconds, then the player closes; returns the time played it saved
	static float PlaySession(float seconds)
	{
		TestHost.BootToTitle();
		EngineHost.Run(seconds, TestHost.Frame);
		// Rebooting ends the session. The saved time is read once the serializer is back.
		TestHost.Reboot();
		TestHost.RunUntil(() => Game.AcquireComponent<SaveLoadManager>().GetSerializer() != null, 10f);
		return Game.AcquireComponent<SaveLoadManager>().GetPlayTime();
	}

	[Fact]
	public void EachSessionAddsItsTimeToThePlayTime()
	{
		float first = PlaySession(3f);
		// A 3 s session saves 3 to 5 s, allowing for the boot to the title.
		Assert.InRange(first, 3f, 5f);
		float second = PlaySession(1f);
		// The second session adds 1 s, plus up to 2 s of boot.
		Assert.InRange(second, first + 1f, first + 3f);

		// a session in which no zone loads leaves it as it was
		TestHost.Reboot();
		EngineHost.Run(2f, TestHost.Frame);
		TestHost.Reboot();
		TestHost.RunUntil(() => Game.AcquireComponent<SaveLoadManager>().GetSerializer() != null, 10f);
		// Exactly equal: nothing is added for a session without a zone.
		Assert.Equal(second, Game.AcquireComponent<SaveLoadManager>().GetPlayTime());
	}
}
