// Stands in for Prime31's Play Game Services plugin (Prime31.PlayGameServices, Prime31.GPGAchievementMetadata), the
// Google Play sign-in and achievements service. Nobody is signed in here: there is no achievement metadata, and
// unlocking an achievement does nothing.
using System.Collections.Generic;

namespace Prime31
{
	/// <summary>What the service knows of one achievement.</summary>
	public class GPGAchievementMetadata
	{
		public string achievementId;
		/// <summary>0: unlocked, 1: revealed, 2: hidden.</summary>
		public int state;
	}

	public static class PlayGameServices
	{
		/// <summary>The achievements of the signed-in player: none, as nobody is signed in.</summary>
		public static List<GPGAchievementMetadata> getAllAchievementMetadata()
		{
			return new List<GPGAchievementMetadata>();
		}

		/// <summary>Unlocks the achievement for the signed-in player: nobody is signed in, so nothing is unlocked.</summary>
		public static void unlockAchievement(string achievementId, bool showsCompletionNotification)
		{
		}
	}
}
