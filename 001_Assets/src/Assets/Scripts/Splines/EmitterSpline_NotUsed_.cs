using UnityEngine;

namespace Miviro
{
	/// <summary>
	/// Holds only the editor draw colour. No spline data is stored here.
	/// </summary>
	public class Spline : MonoBehaviour
	{
        /// <summary>The color to draw this spline with in the editor.</summary>
        [SerializeField]
        protected Color splineColor = Color.magenta;
	}
}
