/// <summary>
/// The animator layers of a Mecanim controller, by index.
/// </summary>
public enum AnimLayerType
{
	/// <summary>
	/// The values are layer indices, and AddAnimationState rejects any at or past the animator's
	/// layer count.
	/// </summary>
	Main = 0,
	Fidget = 1,
	Wind = 2,
	Other = 3
}
