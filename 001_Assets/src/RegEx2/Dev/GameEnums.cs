/// <summary>
/// Declares the game-wide enums: task kinds for events, conditions and publishers, state IDs for
/// several AI types, damage, traversal, camera and spawn modes, and layer indices. Values come from
/// declaration order unless set explicitly, so inserting a member shifts every implicit value after
/// it. Many enums add alias members that share an earlier member's value; ToString and switch
/// cannot tell aliases apart, and a switch cannot have a case for both. Several end with a Count or
/// NUM_ member equal to the number of members declared before it.
/// </summary>
public enum CESObjectType {
    Event,
    Condition,
    Action,
    Terminator,
    SubSystem,
    Publisher,
    Formula,
    None,
}

public enum CESPrereqType {
    Prerequisite,
    Interrupt,
    Disable,
    Enable,
}

/// <summary>
/// Low, Medium and High are 0, 1 and 2, so priorities compare numerically.
/// </summary>
public enum CESPriority {
    Low,
    Medium,
    High,
}

public enum CESRIgidbodyType {
    Kinematic,
    Dynamic,
    DynamicAwake,
    DynamicSleeping,
}

/// <summary>
/// Only three distinct values exist: Other (0), Girl (1) and Companion (2). Actor, Custom, Level,
/// None, OBJECT_REF, Static and Subject are all aliases of Other, so a test against any of those
/// names matches all eight, and Enum.Parse of any of them yields 0.
/// </summary>
public enum CESSubjectType {
    Other,
    Girl,
    Companion,
    Actor = Other,
    Custom = Other,
    Level = Other,
    None = Other,
    OBJECT_REF = Other,
    Static = Other,
    Subject = Other,
}

public enum CESTaskCategory {
    AI,
    Animation,
    Audio,
    Camera,
    Demo,
    Effects,
    Gameplay,
    Input,
    Miscellaneous,
    Transform,
    Physics,
    Cinematic,
    Uncategorized,
}

public enum CESTerminatorType {
    Finalize,
    Reset,
    DisableSubSustem,
}

public enum CameraDeathEffect {
    None,
    Frost,
}

public enum CameraDeathMode {
    Nothing,
    ZoomToDyingCharacter,
    ZoomToSafeCharacter,
    PanToSafeCharacter,
}

public enum CameraState {
    Dynamic,
    LockedToTarget,
    LockedToPosition,
}

public enum CharacterStance {
    Standing,
    Crouching,
}

/// <summary>
/// Starts at 8, just after PartnerAIStateID's members 0 to 7, so these values do not overlap
/// partner state values when both are handled as ints.
/// </summary>
public enum CompanionAIStateID {
    DEFEND = 8,
    CUDDLE = 9,
    PETTING = 10,
}

/// <summary>
/// Equal is an alias of Equals (0), leaving three distinct comparisons.
/// </summary>
public enum ComparisonType {
    Equals,
    GreaterThan,
    LessThan,
    Equal = Equals,
}

public enum ConditionTaskType {
    SpiritPlatform,
    Stance,
    PlayerCostume,
    Inventory,
    InsideTrigger,
    AlwaysTrue,
    LedgeDangle,
    RandomSelector,
    Spawner,
    TimeOfDay,
    Endurance,
    Hunting,
    VariableDB,
    LineOfSight,
    Digging,
    PushPulling,
    Carrying,
    ActiveQuest,
    Interacting,
    Distance,
    Facing,
    Activating,
    WindSafety,
    Position,
    Angle,
    Stunned,
    Swimming,
    AIState,
    IsEnabled,
    ActivePlayer,
    TimerStatus,
    Thumbstick,
    Velocity,
    Health,
    Bola,
    IterativeVariableDB,
    AnimationState,
    BypassCharacterController,
    CharacterOrientation,
    WeatherEffect,
    ObstructedPath,
    AnimationPlayhead,
    AnimationClip,
    TwoPlayer,
    AudioIsPlaying,
    IsStationary,
    InsightUnlocked,
    SpiritInteracting,
    TransformValue,
    Traversal,
    InputType,
    RigidbodyKinematics,
    CaptureOccupancy,
}

public enum ConversationSource {
    Player,
    NPC1,
    NPC2,
    NPC3,
    Narrator,
}

public enum CostumeType {
    Girl,
    Owl,
}

/// <summary>
/// Only two values: DirForward (0), aliased by Forward and Right, and DirBackward (1), aliased by
/// Left.
/// </summary>
public enum CurrentDirection {
    DirForward,
    DirBackward,
    Forward = DirForward,
    Right = DirForward,
    Left = DirBackward,
}

/// <summary>
/// ALL is an ordinary sequential value (10), not a bitwise union of the others; default(DamageType)
/// is None.
/// </summary>
public enum DamageType {
    None,
    Regen,
    Fall,
    Crush,
    Creature,
    Spirit,
    Water,
    Underwater,
    Wind,
    BottomlessPit,
    ALL,
}

/// <summary>
/// NONE is an alias of None (0).
/// </summary>
public enum DeathReactionType {
    None,
    Mourn,
    NONE = None,
}

/// <summary>
/// Count (2) equals the number of real modes, so stepping with (mode + 1) % Count wraps from One
/// back to Zero.
/// </summary>
public enum DebugGameMode {
    Zero,
    One,
    Count,
}

/// <summary>
/// Count is 4; stepping from Tenth (3) gives (3 + 1) % 4 = 0, back to Full.
/// </summary>
public enum DebugTimeScaleMode {
    Full,
    Half,
    Quarter,
    Tenth,
    Count,
}

public enum DiggingEvent {
    Started,
    Stopped,
    Completed,
}

public enum EventSourceType {
    Unknown,
    Player,
    Other,
    Any,
}

public enum EventTaskType {
    Trigger,
    AnimationEvent,
    SpiritPlatform,
    Activation,
    LiftCarry,
    InventoryModified,
    CommandIssued,
    TraversalEvent,
    Interaction,
    LedgeDangle,
    Digging,
    PushPull,
    Spawn,
    TimeOfDay,
    Endurance,
    BolaEvent,
    Hunting,
    QuestCompletion,
    DynamicCollision,
    CameraExtentsReached,
    Consumption,
    DestinationReached,
    WindSafety,
    DialogCompletion,
    Landing,
    Stunned,
    TimelineEvent,
    Swimming,
    TimerInterval,
    Thumbstick,
    AnimationStateChange,
    ActivePlayer,
    CheckpointEvent,
    AIStateChange,
    WeatherEffect,
    HealthChange,
    GameEvent,
    AmmoImpact,
    CinematicSkip,
    CaptureOccupancy,
}

/// <summary>
/// NUM_FLOATING_THREAT_STATES sits after RETREAT, so its value is 5, and ATTACK, AUTOMATON and
/// GETUP continue from it as 6, 7 and 8.
/// </summary>
public enum FloatingThreatAIStateID {
    IDLE,
    PATTERN,
    PATROL,
    PURSUIT,
    RETREAT,
    NUM_FLOATING_THREAT_STATES,
    ATTACK,
    AUTOMATON,
    GETUP,
}

/// <summary>
/// Idle is an alias of Stationary (0).
/// </summary>
public enum FloatingThreatBehaviorType {
    Stationary,
    Patterned,
    Passive,
    Aggressive,
    Flight,
    Idle = Stationary,
}

/// <summary>
/// CHASED, BEACON and TIGHT_FOLLOW copy PartnerAIStateID's values 5, 6 and 7 through casts, so they
/// follow any reordering there; SURPRISE (8) equals PartnerAIStateID.NUM_PLAYER_STATES and
/// CompanionAIStateID.DEFEND.
/// </summary>
public enum FoxBoyCompanionAIStateID {
    SURPRISE = 8,
    CHASED = (int)PartnerAIStateID.CHASED,
    BEACON = (int)PartnerAIStateID.BEACON,
    TIGHT_FOLLOW = (int)PartnerAIStateID.TIGHT_FOLLOW,
}

/// <summary>
/// Right is an alias of LeftToRight (0) and Left of RightToLeft (1); Both is 2.
/// </summary>
public enum GameDirection {
    LeftToRight,
    RightToLeft,
    Both,
    Right = LeftToRight,
    Left = RightToLeft,
}

public enum GameEvent {
    Jump,
    Land,
    LightFall,
    HeavyFall,
    FallFromLadder,
    KnockedOver,
    WingFlap,
    HitByArrow,
    GrappledByLittlePerson,
    AdvancedVideoSettingsChanged,
    BreakPlatform,
    BreakObject,
    DropObject,
    HangOnRope,
    HangOnLedge,
    PullUpOnLedge,
    PullUpOnLadder,
    LittlePersonDeath,
    HitByOwl,
    LandAfterFlight,
    Death,
    Slide,
    WolfHowl,
    WolfGrowl,
    WolfAttack,
    LittlePeopleFling,
    LittlePeopleDeath,
    LittlePeopleTalk,
    LittlePeopleTaunt,
    LittlePeopleShoot,
    LittlePeopleGrapple,
    BolaAttack,
    BolaConnected,
    EnduranceStateAlert,
    EnduranceStateStrained,
    EnduranceStateExhausted,
    GirlIsActivePlayer,
    CompanionIsActivePlayer,
    HuntingAttack,
    CameraExtentsReached,
    Stun,
    SpawnPlayers,
    PlayersSpawned,
    GamePause,
    GameResume,
    ZoneActivated,
    ObjectDisabled,
    Ragdoll,
    GameRestart,
    ZoneReady,
    AmmoImpact,
    SceneLoadCommence,
    SceneLoadProgress,
    SceneLoadComplete,
    CauseAndEffectActionFired,
    CauseAndEffectEventFired,
    BolaCESEventFired,
    PauseMenuCloseRequest,
    PauseMenuCloseApproved,
    BoatEntry,
    BoatExit,
    CaptureOccupancy,
    GamestateChange,
    LiftCarryEvent,
    ObjectSpawned,
    /// <summary>
    /// GirlSpawned and CompanionSpawned are aliases of GirlIsActivePlayer and
    /// CompanionIsActivePlayer, so an OnGameEventFn handler receives the same value for either name
    /// and cannot tell which one was raised.
    /// </summary>
    GirlSpawned = GirlIsActivePlayer,
    CompanionSpawned = CompanionIsActivePlayer,
}

public enum HuntingEventType {
    Stalk,
    Dash,
    Damage,
}

public enum InteractUsage {
    LiftCarryEnd,
    LadderGrab,
    RopeGrab,
    Grapple,
    Interaction,
    LadderMount,
    RopeMount,
    CauseEffectEvent,
    CommandCompanion,
}

public enum InteractionLocatorType {
    None,
    Dynamic,
    Explicit,
}

public enum InteractionType {
    Activate,
    PushPull,
    LiftCarry,
    ScrubbedAnim,
    Collectible,
    Dig,
    Consumable,
    WindGrab,
}

public enum InventoryModificationType {
    Add,
    Remove,
    Drop,
}

public enum IterativeLogicType {
    And,
    Or,
}

/// <summary>
/// ALL is an alias of Any (0).
/// </summary>
public enum JumpLandEventType {
    Any,
    Normal,
    Ledge,
    Brink,
    ALL = Any,
}

/// <summary>
/// Values are explicit and lie in 0 to 31, the range of Unity layer indices, with gaps left
/// unnamed; as a layer mask a value becomes 1 &lt;&lt; value, e.g. Player (8) gives 256.
/// </summary>
public enum LayerName {
    Default = 0,
    TransparentFx = 1,
    IgnoreRaycast = 2,
    Water = 4,
    Player = 8,
    IgnoreCollision = 9,
    Terrain = 10,
    Ammo = 11,
    PlayerProxy = 12,
    Design = 13,
    Enemies = 14,
    EnemyProxy = 15,
    FlightIgnored = 16,
    AmmoHitOnly = 21,
    Triggers = 22,
    Unidirectional = 23,
    FlyingPlayer = 26,
    SpentAmmo = 27,
    SurfaceEffectOnly = 28,
    AudioTrigger = 30,
    AudioListener = 31,
}

/// <summary>
/// Depart is an alias of Finish (2).
/// </summary>
public enum LedgeDangleEventType {
    Initiate,
    Start,
    Finish,
    Drop,
    Brink,
    Depart = Finish,
}

/// <summary>
/// RANGED_ATTACK is an alias of RANGE_ATTACK (1).
/// </summary>
public enum LittlePeopleAIStateID {
    PURSUE,
    RANGE_ATTACK,
    TAUNT,
    FLEE,
    TOSSED,
    AUTOMATON,
    RANGED_ATTACK = RANGE_ATTACK,
}

public enum ManslayerAIStateID {
    PURSUE,
    ATTACK,
    LOOT,
    AUTOMATON,
}

/// <summary>
/// AUTOMATON is the only state, so NUM_MOUSE_STATES is 1.
/// </summary>
public enum MouseAIStateID {
    AUTOMATON,
    NUM_MOUSE_STATES,
}

public enum NPCAIStateID {
    IDLE,
    FOLLOW,
    INTERACT,
}

/// <summary>
/// Light, Medium and Heavy are 0, 1 and 2, so weights compare numerically.
/// </summary>
public enum ObjectWeight {
    Light,
    Medium,
    Heavy,
}

public enum OwlAIStateID {
    IDLE,
    FLIGHT,
}

public enum ParticleRegisterType {
    None,
    Parent,
    Zone,
    All,
}

/// <summary>
/// NUM_PLAYER_STATES (8) counts FOLLOW through TIGHT_FOLLOW; the aliases after it reuse those
/// values and are not counted, e.g. TIGHTFOLLOW and TOOL_SELECT are both 7.
/// FoxBoyCompanionAIStateID takes three values from here, so reordering this enum changes that one
/// too.
/// </summary>
public enum PartnerAIStateID {
    FOLLOW,
    WAIT,
    AUTOMATON,
    SWIM_FOLLOW,
    SWIM_BUBBLE,
    CHASED,
    BEACON,
    TIGHT_FOLLOW,
    NUM_PLAYER_STATES,
    SWIM = SWIM_FOLLOW,
    SWIMFOLLOW = SWIM_FOLLOW,
    BUBBLE = SWIM_BUBBLE,
    CHASE = CHASED,
    TIGHTFOLLOW = TIGHT_FOLLOW,
    TOOL_SELECT = TIGHT_FOLLOW,
}

public enum PlayerHealthState {
    Alive,
    Dying,
    Dead,
}

/// <summary>
/// DeathActivePlayer is an alias of DeathActive (0).
/// </summary>
public enum PlayerResetType {
    DeathActive,
    DeathGirl,
    DeathFox,
    Teleport,
    SpawnOnCompanion,
    DeathActivePlayer = DeathActive,
}

public enum PlayerWaitType {
    PlayerChoice,
    Fear,
    Confusion,
    Awe,
    Hunting,
}

/// <summary>
/// NUM_PREDATOR_STATES is 10, counting PATROL through AUTOMATON; the four aliases after it reuse
/// ALERTED, PURSUE, STUNNED and FLEE.
/// </summary>
public enum PredatorAIStateID {
    PATROL,
    ALERTED,
    INTIMIDATE,
    PURSUE,
    ATTACK,
    STUNNED,
    FLEE,
    VICTORY,
    DEATH,
    AUTOMATON,
    NUM_PREDATOR_STATES,
    ALERTED_OBSERVE = ALERTED,
    PURSUING_CHASE = PURSUE,
    STUNNED_DAZED = STUNNED,
    FLEEING = FLEE,
}

/// <summary>
/// The five names after DEATH each alias an earlier state, leaving six distinct values, 0 to 5, and
/// no count member.
/// </summary>
public enum PreyAIStateID {
    IDLE,
    SCAN_FOR_DANGER,
    PANIC,
    EXPLORE,
    FLEE,
    DEATH,
    SCANNING = SCAN_FOR_DANGER,
    PANICKING = PANIC,
    EXPLORING = EXPLORE,
    FLEEING = FLEE,
    DEAD = DEATH,
}

/// <summary>
/// Add is an alias of Addition (0).
/// </summary>
public enum PublisherFormulaType {
    Addition,
    Multiplication,
    Add = Addition,
}

public enum PublisherTaskType {
    Position,
    Velocity,
    Health,
    Thumbstick,
    Distance,
    Formula,
    Random,
    WeatherEffect,
    AnimationPlayhead,
    Constant,
    BonePosition,
    AnimatorValue,
    Angle,
    VariableDB,
}

public enum PublisherTrigFunction {
    None,
    Sine,
    Cosine,
    Tangent,
    InverseSine,
    InverseCosine,
    InverseTangent,
}

public enum PublisherUpdateMethod {
    Override,
    Scaled,
    Additive,
    Lerped,
}

public enum PushPullDynamics {
    Never,
    TippingOnly,
    UntilFirstPush,
    WhenNotInteracting,
    Always,
}

public enum RopeDirection {
    Horizontal,
    Vertical,
}

public enum RopeHand {
    Left,
    Right,
    Both,
}

public enum RopeJumpTraversalDirection {
    Up,
    Down,
    Both,
}

/// <summary>
/// Base is an alias of Bottom (0).
/// </summary>
public enum RopeMountType {
    Bottom,
    Top,
    Middle,
    Base = Bottom,
}

/// <summary>
/// ABSCOND (5) is the only member, so default(SkyPeopleAIStateID), which is 0, has no name.
/// </summary>
public enum SkyPeopleAIStateID {
    ABSCOND = 5,
}

/// <summary>
/// Crouch is an alias of ForwardSliding (0), and None is 3 rather than 0, so default(SlideType) is
/// ForwardSliding.
/// </summary>
public enum SlideType {
    ForwardSliding,
    BackSliding,
    Both,
    None,
    Crouch = ForwardSliding,
}

public enum SlipperyDriftType {
    InMotion,
    Stopping,
    Landing,
    Falling,
    Turning,
    Ignore,
}

/// <summary>
/// Indirect is an alias of SpecificSpot (0).
/// </summary>
public enum SpawnerType {
    SpecificSpot,
    AreaBased,
    Indirect = SpecificSpot,
}

public enum SpiritActivatorType {
    Girl,
    Companion,
    EitherPlayer,
}

public enum SpiritObjectEventType {
    FinishAppearing,
    FinishDisappearing,
    LedgeGrab,
    JumpLand,
    StartMovingForward,
    StartMovingReverse,
    StopMoving,
    Activate,
    Deactivate,
    Attach,
    Detach,
    StartAppearing,
    StartDisappearing,
}

public enum SpiritPlatActionType {
    StartMovingForward,
    StartMovingReverse,
    StopMoving,
    Deactivate,
    LedgeTipLeft,
    LedgeTipRight,
    JumpDepression,
    Activate,
    AuthorizeMaterialization,
    Telegraph,
}

public enum SpiritPlatConditionType {
    IsInUse,
    InMotion,
}

public enum StepHeightReference {
    TransformPosition,
    Center,
    LeadingEdge,
    TrailingEdge,
}

public enum SurfaceWaterType {
    Placid,
    Swift,
    Rapids,
}

public enum TargetMotionType {
    Grounded,
    Flying,
    Immovable,
    FixedObstacle,
}

public enum TimeOfDayEventType {
    Midnight,
    Sunrise,
    Noon,
    Sunset,
    Reset,
}

public enum TimelineScrollMethod {
    NoScroll,
    Page,
    Continuous,
}

public enum TransformValueType {
    Position,
    Rotation,
    Scale,
}

public enum TransitionSource {
    EnvironmentTime,
    RealTime,
    WeatherSystem,
    WindStrength,
}

/// <summary>
/// MountAttempt and DismountAttempt alias Mount (0) and Dismount (1); an implicit value continues
/// from the member before it, even an alias, so Fall is 2, JumpOn 3 and JumpOff 4.
/// </summary>
public enum TraversalEventType {
    Mount,
    Dismount,
    MountAttempt = Mount,
    DismountAttempt = Dismount,
    Fall,
    JumpOn,
    JumpOff,
}

/// <summary>
/// Ladders is an alias of Ladder (0).
/// </summary>
public enum TraversalType {
    Ladder,
    Rope,
    Ladders = Ladder,
}

public enum WindPatternType {
    Time,
    Location,
    PARTICLE,
}

/// <summary>
/// Count (9) covers None through Crouch; the aliases after it map onto those nine, e.g. LedgeDown
/// and Drop are both 2 and LadderDown equals LadderSlide (4).
/// </summary>
public enum WptAdditionalCost {
    None,
    Ledge,
    Drop,
    Ladder,
    LadderSlide,
    VerticalRope,
    HorizontalRope,
    Slide,
    Crouch,
    Count,
    LedgeUp = Ledge,
    LedgeDown = Drop,
    LadderUp = Ladder,
    LadderDown = LadderSlide,
    RopeVertical = VerticalRope,
    RopeAcross = HorizontalRope,
    SlideUp = Slide,
    CrawlHeight = Crouch,
}

public enum ZoneManagerState {
    Idle,
    Loading,
}
