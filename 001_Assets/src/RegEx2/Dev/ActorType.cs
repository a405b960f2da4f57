// The kinds of actor the triggers, spawners, AI and level scripts tell apart.
// A trigger keeps a mask of them (bit 1 << type). The two players are Girl = 5 and
// Companion = 6: Avatar_SF plus a CESSubjectType, and 5 plus a SpiritActivatorType, give them.
public enum ActorType {
    /// <summary>
    /// Values count up from 0 in this order, so inserting a member moves Girl and Companion and
    /// changes the masks built from them.
    /// </summary>
    None,
    Anything,
    Any,
    Other,
    Avatar_SF,
    Girl,
    Companion,
    LittlePeople,
    Owl,
    Rabbit,
    PolarBear,
    Manslayer,
    AllPlayers,
    AllPrey,
    AllPredators,
    AnyAI,
    AudioListener,
    CurrentResponders,
    BuoyantObjects,
    Custom,

    // masks of the two players, for the triggers that only they engage
    USER_EMMA = 1 << Girl,
    /// <summary>
    /// 1 &lt;&lt; 6 = 64. Together with USER_EMMA, which is 1 &lt;&lt; 5 = 32, the two players'
    /// mask is 96.
    /// </summary>
    USER_SHEPHERD = 1 << Companion,
}
