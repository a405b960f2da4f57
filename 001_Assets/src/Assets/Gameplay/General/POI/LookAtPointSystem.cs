/*
 * A point-of-interest system for LookAtPoint that adds no members of its own.
 */
using UnityEngine;

public class LookAtPointSystem : PointOfInterestSystemBase<LookAtPoint>
{

}
