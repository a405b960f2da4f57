using UnityEngine;
/// <summary>
/// Timer based on real time since startup
/// </summary>
public class TimerReal : Timer
{
	/// <summary>
	/// Real time ignores Time.timeScale, so it keeps counting while the game clock is paused.
	/// </summary>
	override public float GetTime()
	{
        return Time.realtimeSinceStartup;	
	}
}
