using MIVIRO;
using System.Collections.Generic;

/// <summary>
/// Android online service.  Provides access to Android achievements.
/// </summary>
public class BELVONIAAndroidOnlineService : OnlineService
{
	/// <summary>
	/// Sets an achievement; that is it pops up a window when the achievement gets completed.
	/// </summary>
	/// <param name="ach">The achievement to be unlocked</param>
	public override void SetAchievement(Achievement ach)
	{
		// The second argument is true only for an achievement not yet unlocked, so the window pops
		// up only the first time.
		Prime31.PlayGameServices.unlockAchievement(BELVONIAGoogleGameServices.ConvertAchievementToGooglePlayID(ach),!AchievementUnlocked(ach));
	}

	/// <summary>
	/// Check if the achievement has been unlocked.
	/// </summary>
	/// <returns>true if the achievement has been met</returns>
	/// <param name="ach">ach - the achievement to check</param>
	public bool AchievementUnlocked(Achievement ach)
	{
		List<Prime31.GPGAchievementMetadata> allAchievementsFromEnginesClient = Prime31.PlayGameServices.getAllAchievementMetadata();
		Prime31.GPGAchievementMetadata achievementFromClient = null;
		// The first metadata entry with a matching ID is kept, and later duplicates are ignored.
		for(int i = 0; i < allAchievementsFromEnginesClient.Count;i++){
						if (achievementFromClient == null) {
								if (allAchievementsFromEnginesClient [i].achievementId == BELVONIAGoogleGameServices.ConvertAchievementToGooglePlayID (ach))
										achievementFromClient = allAchievementsFromEnginesClient [i];
				}
		}
		// State 0 is treated as already unlocked, the same as an achievement that is not found.
		bool retValue = false;
		//Giving back unlocked achievement if it can't find an achievement it didn't wait for clients to load yet.
		if (achievementFromClient == null || achievementFromClient.state == 0)
			retValue = true;

		return retValue;
	}
	
}
