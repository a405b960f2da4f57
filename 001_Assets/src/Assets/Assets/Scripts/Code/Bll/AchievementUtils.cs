/*
 * Maps a string to an Achievement member by name, ignoring letter case, and returns
 * Achievement.Invalid when no name matches.
 */
using MIVIRO;

public class AchievementUtils {
    public AchievementUtils() {
    }

    /// <summary>
    /// Calling this with a null key throws at key.ToLower(). A key that differs from a member name
    /// only in case, such as one written all in lower case, still matches.
    /// </summary>
    public static Achievement ConvertStringToAchievement(string key) {
        int i = 0;

        string[] achievementNames = System.Enum.GetNames(typeof(Achievement));
        foreach (string name in achievementNames) {
            if (name.ToLower().CompareTo(key.ToLower()) == 0) {
                // The counter i can index GetValues because Enum.GetNames and Enum.GetValues list
                // the members in the same order.
                System.Array achievementVals = System.Enum.GetValues(typeof(Achievement));
                return (Achievement)achievementVals.GetValue(i);
            }
            i++;
        }

        return Achievement.Invalid;
    }

    public static int ConvertAchievementToIndex(Achievement achievement) {
        switch (achievement) {
            default:
                return 0;
        }
    }
}
