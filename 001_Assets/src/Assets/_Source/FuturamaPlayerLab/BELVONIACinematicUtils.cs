using UnityEngine;
using System.Collections;
using MIVIRO;

/// <summary>
/// This class provides utility functions for the cinematics.
/// </summary>
public class BELVONIACinematicUtils
{

	/// <summary>
	/// Ensures the AI isn't stuck in the paused state after cinematics play
	/// </summary>
	/// <returns>The AI paused after cinematic coroutine.</returns>
	public static IEnumerator FixAIPausedAfterCinematicCoroutine(){
		// After one second the game is paused and then unpaused four frames later, which resets
		// any paused state left after the cinematic.
		yield return new WaitForSeconds(1.0f);
		// This is set before pausing so the pause menu stays hidden, and it is cleared again
		// before unpausing.
		UIManager.DisableShowPauseMenu = true;
		GamestateManager.Instance.SetPaused(true, true);
		yield return new WaitForEndOfFrame();
		yield return new WaitForEndOfFrame();
		yield return new WaitForEndOfFrame();
		yield return new WaitForEndOfFrame();
		Debug.Log("FixAIPausedAfterCinematicCoroutine");
		UIManager.DisableShowPauseMenu = false;
		GamestateManager.Instance.SetPaused(false, true);
	}
}
