/*
 * Holds the BezierCurve a path follows; SplineJunction swaps it through SetSpline.
 */
using UnityEngine;

public class PathGuide : MonoBehaviour
{
    [SerializeField]
    private BezierCurve spline;
	
	public BezierCurve GetSpline()
	{
		return spline;
	}
	
	public void SetSpline(BezierCurve curve)
	{
		spline = curve;
	}
}
