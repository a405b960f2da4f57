using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Layer masks for the physics queries of the game, built from the game's layer names
/// </summary>
public static class PhysicsUtils
{
	private static readonly int s_playerLayer = 1 << LayerMask.NameToLayer("Player");
	private static readonly int s_enemiesLayer = 1 << LayerMask.NameToLayer("Enemies");
	private static readonly int s_triggersLayer = 1 << LayerMask.NameToLayer("Triggers");
	private static readonly int s_ignoreCollisionLayer = 1 << LayerMask.NameToLayer("IgnoreCollision");
	private static readonly int s_unidirectionalLayer = 1 << LayerMask.NameToLayer("Unidirectional");

	// everything that is solid: not the Ignore Raycast layer, not trigger volumes, not objects set aside in IgnoreCollision
	private static readonly int s_solidMask = Physics.DefaultRaycastLayers & ~(s_triggersLayer | s_ignoreCollisionLayer);

	public static readonly int IgnoreCollisionMask = s_solidMask;
	public static readonly int IgnoreTriggersMask = s_solidMask;
	public static readonly int IgnorePlayerMask = s_solidMask & ~s_playerLayer;
	public static readonly int IgnoreEnemiesMask = s_solidMask & ~s_enemiesLayer;
	public static readonly int IgnoreCharactersMask = s_solidMask & ~(s_playerLayer | s_enemiesLayer);
	// flying characters also pass through the one way platforms
	public static readonly int IgnoreCharactersFlightMask = IgnoreCharactersMask & ~s_unidirectionalLayer;
	public static readonly int SurfaceEffectMask = IgnoreCharactersMask;
	public static readonly int OnlyPlayersMask = s_playerLayer;
	public static readonly int OnlyTriggersMask = s_triggersLayer;

	/// <summary>
	/// Sorts raycast hits nearest first
	/// </summary>
	public class RaycastHitDistanceComparer : IComparer<RaycastHit>
	{
		public int Compare(RaycastHit a, RaycastHit b)
		{
			return a.distance.CompareTo(b.distance);
		}
	}
}
