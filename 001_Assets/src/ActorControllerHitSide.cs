/// <summary>
/// The side of the character's capsule that an ActorControllerHit touched.
/// </summary>
public enum ActorControllerHitSide
{
	Top,
	Bottom,
	FrontSide,
	BackSide
}
