/// <summary>
/// The steps of a change of animator state reported by BasicAnimation.AnimStateChanged.
/// </summary>
public enum AnimStateChangeType
{
	/// <summary>
	/// A full transition reports ExitTransition and EnterTransition, then later Exit and Enter.
	/// </summary>
	EnterTransition,
	Enter,
	ExitTransition,
	Exit
}
