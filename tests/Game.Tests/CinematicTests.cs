/*
 * Plays a cinematic holding two timelines through the engine host in 0.1-second steps.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class CinematicTests
{
	public CinematicTests()
	{
		EngineHost.Reset();
	}

	/// <summary>
	/// A timeline whose callback parameter is empty starts on Activate; one with a name waits for
	/// OnNotify with that name.
	/// </summary>
	static CinematicTimeline Timeline(string callback, params CinematicEvent[] events)
	{
		CinematicTimeline timeline = new CinematicTimeline();
		timeline.CallbackParameter = callback;
		timeline.m_eventList.AddRange(events);
		return timeline;
	}

	[Fact]
	public void ATimelineFiresItsEventsInTimeAndAWaitingTimelineStartsWhenNotified()
	{
		CinematicTimelineObject cinematic = new GameObject("Cinematic").AddComponent<CinematicTimelineObject>();
		cinematic.m_timelines.Add(Timeline(string.Empty, new CinematicEvent(0.5f, "DoorOpens"), new CinematicEvent(1.5f, "FoxRuns")));
		cinematic.m_timelines.Add(Timeline("GirlArrived", new CinematicEvent(0.25f, "Wave")));
		List<string> fired = new List<string>();
		cinematic.CinematicEventFired += (timeline, args) => fired.Add(args.m_paramName);

		EngineHost.Run(1f, 0.1f);
		Assert.Empty(fired);

		cinematic.Activate();
		EngineHost.Run(1f, 0.1f);
		Assert.Equal(new[] { "DoorOpens" }, fired);

		cinematic.OnNotify("GirlArrived");
		EngineHost.Run(1f, 0.1f);
		// Wave fires 0.25 s into the second timeline. FoxRuns fires when the first reaches 1.5 s,
		// during the second one-second run.
		Assert.Equal(new[] { "DoorOpens", "Wave", "FoxRuns" }, fired);

		// Once deactivated, the same notify starts nothing, so the count stays at three.
		cinematic.Deactivate();
		cinematic.OnNotify("GirlArrived");
		EngineHost.Run(2f, 0.1f);
		Assert.Equal(3, fired.Count);
	}
}
