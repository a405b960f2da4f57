/*
 * Checks that Timer counts only unpaused game time and that TimerReal keeps counting while the
 * time scale is zero.
 */
using UnityEngine;
using Xunit;

public class TimerTests
{
	public TimerTests()
	{
		EngineHost.Reset();
	}

	[Fact]
	public void PausedTimeIsLeftOutOfTheElapsedTime()
	{
		Timer timer = new Timer();
		timer.StartTiming();
		EngineHost.Run(1f, 0.1f);
		timer.Pause();
		EngineHost.Run(2f, 0.1f);
		Assert.True(timer.IsPaused());
		Assert.False(timer.IsTiming());
		timer.Resume();
		EngineHost.Run(0.5f, 0.1f);

		// 1 s before the pause plus 0.5 s after it gives 1.5; the 2 paused seconds are left out.
		Assert.InRange(timer.GetElapsed(), 1.49f, 1.51f);
		Assert.True(timer.IsRunElapsed(1.4f));
		Assert.True(timer.IsRunNotElapsed(1.6f));
	}

	[Fact]
	public void GameTimeStopsWithTheTimeScaleButRealTimeRunsOn()
	{
		Timer gameTimer = new Timer();
		TimerReal realTimer = new TimerReal();
		gameTimer.StartTiming();
		realTimer.StartTiming();
		Time.timeScale = 0f;
		EngineHost.Run(2f, 0.1f);

		Assert.False(gameTimer.HasElapsed(0.5f));
		Assert.True(realTimer.HasElapsed(1.9f));
	}
}
