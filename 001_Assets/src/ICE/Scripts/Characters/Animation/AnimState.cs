/*
 * Holds shared Animator lookups for the player's animation states as static fields and constants.
 * The static ints cache Animator.StringToHash of full "Layer.State" paths, so a state can be
 * matched against a hashed path without hashing again each frame. The const strings name Animator
 * parameters and animation events. A hash matches only while the layer and state names in the
 * Animator still equal these strings exactly.
 */
using UnityEngine;

/// <summary>
/// The class containing the common code for all state classes
/// </summary>
public class PlayerSharedAnimation
{
	/// <summary>
	/// The hashes of the animator state names.
	/// </summary>
	public static int s_waitChoiceState = Animator.StringToHash("Waiting.WaitByChoice");
	public static int s_waitFearState = Animator.StringToHash("Waiting.WaitInFear");
	public static int s_waitConfusionState = Animator.StringToHash("Waiting.WaitInConfusion");
	public static int s_waitAweState = Animator.StringToHash("Waiting.WaitInAwe");
	public static int s_abandonedState = Animator.StringToHash("Waiting.Abandoned");
	
	/// <summary>
	/// The layer prefix is part of the hashed path. "Cover.CoverCuddleIntro" and
	/// "CuddleFidget.CoverCuddleIntro" therefore give two different hashes, even though the state
	/// name is the same.
	/// </summary>
	public static int s_cuddleIntroState = Animator.StringToHash("Cover.CoverCuddleIntro");
	public static int s_cuddleIdleState = Animator.StringToHash("Cover.CoverCuddleIdle");
	public static int s_cuddleOutroState = Animator.StringToHash("Cover.CoverCuddleOutro");
	public static int s_windHunkerInState = Animator.StringToHash("Cover.HunkerIn");
	public static int s_windHunkerIdleFwdState = Animator.StringToHash("Cover.HunkerIdleFwd");
	public static int s_windHunkerIdleBkwdState = Animator.StringToHash("Cover.HunkerIdleBkwd");
	public static int s_windHunkerOutState = Animator.StringToHash("Cover.HunkerOut");
	
	public static int s_driftState = Animator.StringToHash("Swimming.DriftLoop");
	public static int s_boatIdleState = Animator.StringToHash("Specialized.BoatIdle");
	public static int s_grabbedState = Animator.StringToHash("Deaths.Grabbed");
	public static int s_grabbedLoopState = Animator.StringToHash("Deaths.GrabbedLoop");
	public static int s_tackleState = Animator.StringToHash("Specialized.TackleCinematic");
	public static int s_spiritPlummetLandState = Animator.StringToHash("LandOnSpiritCinematic.SpiritPlummetLand");
	
	public static int s_mournFwdState = Animator.StringToHash("Deaths.MournFwd");
	public static int s_mournBkwdState = Animator.StringToHash("Deaths.MournBkwd");
	
	public static int s_reachedExtentsIntroState = Animator.StringToHash("Stops.ReachedExtentsIntro");
	public static int s_reachedExtentsLoopState = Animator.StringToHash("Stops.ReachedExtentsLoop");
	public static int s_reachedExtentsOutroState = Animator.StringToHash("Stops.ReachedExtentsOutro");
	
	/// <summary>
	/// These repeat the Cover cuddle state names under the CuddleFidget layer. They need their own
	/// hashes, because the layer prefix changes the result.
	/// </summary>
	public static int s_fidgetCuddleIntroState = Animator.StringToHash("CuddleFidget.CoverCuddleIntro");
	public static int s_fidgetCuddleIdleState = Animator.StringToHash("CuddleFidget.CoverCuddleIdle");
	public static int s_fidgetCuddleOutroState = Animator.StringToHash("CuddleFidget.CoverCuddleOutro");
	
	public static int s_fidgetCoverState = Animator.StringToHash("CuddleFidget.TakeCover");
	public static int s_fidgetCoverIdleState = Animator.StringToHash("CuddleFidget.TakeCoverIdle");
	public static int s_fidgetCoverRiseState = Animator.StringToHash("CuddleFidget.TakeCoverRise");
	
	public static int s_fidgetPetBeckonState = Animator.StringToHash("Petting.PetBeckon");
	public static int s_fidgetPetIdleState = Animator.StringToHash("Petting.PetIdle");
	public static int s_fidgetPettingState = Animator.StringToHash("Petting.PetFox");
	public static int s_fidgetSimplePettingState = Animator.StringToHash("Petting.SimplePet");
	
	public static int s_fidgetReachOutState = Animator.StringToHash("Fidgets.ReachOut");
	public static int s_fidgetHoodieWaitState = Animator.StringToHash("Surprise.HoodieWaiting");
	public static int s_fidgetHoodieSurpriseState = Animator.StringToHash("Surprise.HoodieSurprise");
	
	public static int s_reverseLedgeHangState = Animator.StringToHash("Hang.LedgeHangReverse");
	
	public static int s_boatDiveTipState = Animator.StringToHash("BoatTransitions.DiveTip");
	public static int s_boatDiveSideState = Animator.StringToHash("BoatTransitions.DiveSide");
	public static int s_boatClimbTipState = Animator.StringToHash("BoatTransitions.ClimbTip");
	public static int s_boatClimbSideState = Animator.StringToHash("BoatTransitions.ClimbSide");
	
	#region PARAMETERS
	
	/// <summary>
	/// The parameter names must equal the Animator's parameter names. The shown state classes pass
	/// the same text as literals, for example "Wait" in PlayerWaitState, so a rename here does not
	/// reach them.
	/// </summary>
	public const string PARAM_WAIT = "Wait";
	public const string PARAM_WAIT_STYLE = "WaitStyle";
	public const string PARAM_WIND_CUDDLE = "Cuddle";
	public const string PARAM_TACKLE = "TackleCinematic";
	public const string PARAM_ICE_FLOES_INTRO = "IceFloesIntro";
	
	// Transition animations
	public const string PARAM_DRIFT = "Drift";
	public const string PARAM_WHALE_FLOOD = "WhaleFlood"; // flood intro
	public const string PARAM_WHALE_INTRO = "WhaleIntro";
	public const string PARAM_WHALE_EXT_OUTRO = "WhaleExtOutro";
	
	/// <summary>
	/// PlayerBoatIdleState clears "BoatIdle" on entering. PlayerGrabbedState clears both "Grabbed"
	/// and "GrabbedAlt" on entering, so either flag can start that state and neither stays set
	/// afterwards.
	/// </summary>
	public const string PARAM_BOAT_IDLE = "BoatIdle";
	public const string PARAM_GRABBED = "Grabbed";
	public const string PARAM_GRABBED_ALT = "GrabbedAlt";
	public const string PARAM_SPIRIT_PLUMMET = "SpiritPlummet";
	
	/// <summary>
	/// The hunker states clear "Hunker" when a non-AI player releases the special input while
	/// m_canHunkerDown is set. PlayerHunkerDownState also clears it when falling, and
	/// PlayerHunkerOutState clears it on exit.
	/// </summary>
	public const string PARAM_WIND_HUNKER = "Hunker";
	public const string PARAM_MOURN = "Mourn";
	
	/// <summary>
	/// The extents intro and loop states clear "Extents" once ExtentsAreBeingObeyed returns true.
	/// The loop state also clears it when the camera event reports this player on screen on both
	/// axes. "Abandoned" is cleared when PlayerAbandonedState is entered.
	/// </summary>
	public const string PARAM_EXTENTS = "Extents";
	public const string PARAM_ABANDONED = "Abandoned";
	
	public const string PARAM_FEAR = "Fear";
	public const string PARAM_FEAR_DECORATOR = "FearDecoration";
	
	#endregion
	
	#region ANIMATION EVENTS
	
	/// <summary>
	/// Event names are compared as plain strings against the name handed to OnAnimationEventFired.
	/// They must match the event names set on the clips.
	/// </summary>
	public const string EVENT_GRAB_ROTATION = "EventGrabRotation";
	public const string EVENT_KNOCKBACK_LEDGE = "EventKnockbackLedgeAllowed";
	
	#endregion
	
	#region FIDGETS
	
	public const string PARAM_INSTABILITY = "Instability";
	public const string PARAM_PET = "Pet";
	
	public const string PARAM_SURPRISE = "FidgetSurprise";
	
	#endregion
	
	/// <summary>
	/// These are further Animator parameter names. Like the others, they must match the Animator
	/// exactly.
	/// </summary>
	public const string PARAM_PLUMMET_HEIGHT = "PlummetHeight";
	public const string PARAM_RAPIDS = "Rapids";
}
