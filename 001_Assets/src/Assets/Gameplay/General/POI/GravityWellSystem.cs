using UnityEngine;

// Keeps the gravity wells of the loaded zones; a swimming character asks it
// which wells pull on its position (GetPointInfluence)
public class GravityWellSystem : PointOfInterestSystemBase<GravityWell>
{

}
