// Stands in for Ultimate Rope Editor (UltimateRope, UltimateRopeLink): the rope component with its start object and
// its number of links, and the marker component on each link object. No rope physics are simulated here.
using UnityEngine;

/// <summary>A rope: it hangs from RopeStart and is made of TotalLinks link objects (its children).</summary>
public class UltimateRope : MonoBehaviour
{
	/// <summary>The object the rope starts from (its anchor).</summary>
	public GameObject RopeStart;
	/// <summary>How many links the rope has.</summary>
	public int TotalLinks;
}

/// <summary>Marks one link object of a rope.</summary>
public class UltimateRopeLink : MonoBehaviour
{
}
