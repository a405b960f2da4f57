/*
 * Declares the online-service types: achievement and stat IDs, the interface that sets and pushes
 * them and sets presence, a profile service returning the master UserProfile, an input mode enum,
 * an asset bank selection mode and a struct of camera settings. The achievement and stat values
 * come from declaration order, each list closing with Invalid, so inserting a member renumbers
 * everything after it.
 */
namespace MIVIRO {
    /// <summary>
    /// FinishedChapter00 through FinishedChapter07 are 0 to 8, the insight entries 9 to 15, and
    /// Invalid is 16, one past the last real achievement.
    /// </summary>
    public enum Achievement {
        FinishedChapter00,
        FinishedChapter01,
        FinishedChapter02,
        FinishedChapter03a,
        FinishedChapter03b,
        FinishedChapter04,
        FinishedChapter05,
        FinishedChapter06,
        FinishedChapter07,
        Insights_Tundra,
        Insights_TundraVillage,
        Insights_IceFloes,
        Insights_Whale,
        Insights_Forest,
        Insights_Coastal,
        Insights_All,
        Invalid,
    }

    public enum AssetBankSelectMode {
        Linear,
        Random,
    }

    /// <summary>
    /// A struct, so assigning or passing it copies every field; the Transform fields still point to
    /// the same objects.
    /// </summary>
    public struct CameraInfo {
        public UnityEngine.Transform m_transform;
        public UnityEngine.Vector3 m_initPosition;
        public UnityEngine.Quaternion m_initRotation;
        public UnityEngine.Vector3 m_prevLookatLock;
        public UnityEngine.Vector3 m_prevPositionLock;
        public float m_fov;
        public float m_aperture;
        public float m_focalSize;
        public float m_focalLength;
        public UnityEngine.Transform m_focusTarget;
        public UnityEngine.Transform m_lookat;
        public UnityEngine.Vector3 m_offsetPosition;
        public UnityEngine.Vector3 m_offsetLookat;
        public float m_lerpSpeed;
        public CameraState m_state;
    }

    public interface IOnlineService {
        void ResetAllStats();
        void SetIntStat(Stat stat, int val);
        void SetFloatStat(Stat stat, float val);
        void PushStats();
        void SetAchievement(Achievement ach);
        void UnsetAchievement(Achievement ach);
        void SetPresence(string presence);
    }

    public interface IUserProfileService {
        UserProfile GetMasterProfile();
    }

    /// <summary>
    /// IM_NONE is an alias of All (0), and the members after it continue from that value, so XInput
    /// is 1 and DirectInput 2.
    /// </summary>
    public enum InputMode {
        All,
        IM_NONE = All,
        XInput,
        DirectInput,
    }

    /// <summary>
    /// Invalid is 33, one past PlayedCoop_OSX; a stat added before it shifts Invalid up by one.
    /// </summary>
    public enum Stat {
        Game_Progress,
        Chapters_Completed,
        Insights_Unlocked,
        Insights_Watched,
        KeyboardUsed,
        GamepadUsed,
        DeathsAsGirl,
        DeathsAsFox,
        DeathsAsGirlAI,
        DeathsAsFoxAI,
        Launched,
        Played,
        PlayedCoop,
        BolasThrown,
        FrameRateAvg,
        BolaSuccesses,
        DeathsAsGirlAIFirst,
        DeathsAsFoxAIFirst,
        DeathCategoryFall,
        DeathCategoryCrush,
        DeathCategoryCreature,
        DeathCategorySpirit,
        DeathCategoryWater,
        DeathCategoryUnderwater,
        DeathCategoryBottomlessPit,
        DeathTypeBear,
        DeathTypeManslayer,
        DeathTypeSkyPeople,
        KeyboardUsed_OSX,
        GamepadUsed_OSX,
        Launched_OSX,
        Played_OSX,
        PlayedCoop_OSX,
        Invalid,
    }
}
