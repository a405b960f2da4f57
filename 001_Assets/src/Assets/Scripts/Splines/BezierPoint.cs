/*
 * An empty component that marks a GameObject as a Bezier point.
 */
using UnityEngine;

public class BezierPoint : MonoBehaviour
{
}
