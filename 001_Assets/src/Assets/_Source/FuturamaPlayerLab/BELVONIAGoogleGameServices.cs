using MIVIRO;
using UnityEngine;

/// <summary>
/// The game's side of Google Play Game Services: the ids the service knows the achievements by.
/// </summary>
public class BELVONIAGoogleGameServices
{
	/// <summary>
	/// The Google Play id of an achievement: the resource name of the achievement in the game's
	/// Play Games configuration ("achievement_" and the achievement's name in lower case).
	/// </summary>
	/// <returns>The Google Play id, or an empty string for Achievement.Invalid</returns>
	/// <param name="ach">The achievement</param>
	public static string ConvertAchievementToGooglePlayID(Achievement ach)
	{
		if (ach == Achievement.Invalid)
		{
			return string.Empty;
		}

		return "achievement_" + ach.ToString().ToLowerInvariant();
	}
}
