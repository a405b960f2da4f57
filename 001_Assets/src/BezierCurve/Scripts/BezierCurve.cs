/*
 * Models a chain of cubic Bezier segments stored in curvePoints, where each segment uses four
 * consecutive entries and neighbouring segments share their end anchor, so n segments take 3n+1
 * entries. Start samples the curve into the m_drawPoints polyline and caches per-segment and total
 * arc lengths. In the editor, OnDrawGizmos redraws and checks the curve. Most position queries
 * pick a segment by where the query's x falls between the segment anchors' x values, so they
 * assume the curve advances along x. Percentage queries walk the cached lengths, which must be
 * recomputed after points move. The edit methods add, insert and remove points in groups of three
 * and then rename every point by its index.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Miviro;

/// <summary>
/// Entries are laid out as anchor, handle, handle, anchor, handle, handle, anchor and so on, so an
/// anchor sits at every multiple of 3 and segment k spans entries 3k to 3k+3.
/// </summary>
public class BezierCurve : Spline 
{
	public bool randomizeColors = false;
	
	[Range(1, 32)]
	public int curveResolution = 16;
	private int pointCount = 0;
    /// <summary>
    /// startPoint and endPoint are refreshed only by OnDrawGizmos when at least four points exist.
    /// GetDirection, CalculateSplinePointFromPercentage and AddSegment read them, so those methods
    /// see positions from the last gizmo pass.
    /// </summary>
    public Vector3 startPoint;
    public Vector3 endPoint;
    public Vector3 targetPosition;
    /// <summary>
    /// Only used by the closest-point gizmo, which draws when drawClosestPoint is on.
    /// </summary>
    public Transform m_target;

	/// <summary>
	/// Sum of segmentLengths; it stays 0 until GetCurveLength or RecomputeCurveLength runs.
	/// </summary>
	private float curveLength;
	public float CurveLength
	{
		get { return curveLength; }
		private set { curveLength = value; }
	}

	/// <summary>
	/// One arc-length estimate per segment; entry i covers curvePoints[3i] through
	/// curvePoints[3i+3].
	/// </summary>
	private float[] segmentLengths;
	public float[] SegmentLengths
	{
		get { return segmentLengths; }
		private set { segmentLengths = value; }
	}

	public List<Transform> curvePoints = new List<Transform>();
	public float scale = 20.0f;

	public bool enableCurveValidation = true;
	
	/// <summary>
	/// Sampled polyline through the curve. At runtime it is filled once in Start; in edit mode
	/// OnDrawGizmos rebuilds it on every pass. InterpolateClosestPointFromPosition and
	/// CalculatePercentageFromPosition read it.
	/// </summary>
	private List<Vector3> m_drawPoints;
	private bool drawClosestPoint;
	private bool drawControlLines = true;
	private bool drawControlPoints = true;
	/// <summary>
	/// Only stored and returned through TogglePiecewise and GetPiecewise.
	/// </summary>
	private bool pieceWise = true;

	/// <summary>
	/// Written only when CalculateSplinePointFromPosition is called with calcLastSegment set to
	/// true.
	/// </summary>
	private BezierSegment m_lastSegment;
	public BezierSegment GetLastSegment()
	{
		return m_lastSegment;
	}

	public int GetPointCount
	{
		get{return pointCount;}
	}

	void Start()
	{
		// The draw points and the lengths are independent, but percentage queries need the lengths
		// that the next call fills.
		CollectDrawPoints();
		GetCurveLength();
	}

	/// <summary>
	/// Recomputes the lengths rather than returning the cached value, then returns the new total.
	/// </summary>
	public float GetCurveLength()
	{
		curveLength = 0.0f;
		// For the 3n+1 layout this is n; for example 7 / 3 gives 2 segments.
		segmentLengths = new float[curvePoints.Count / 3];
		
		CalculateCurveLength(curvePoints, curveResolution, ref curveLength, ref segmentLengths);
		return curveLength;
	}

	/// <summary>
	/// Adds curveResolution+1 samples per segment, including both ends, so each shared anchor
	/// appears twice. With resolution 16 and 2 segments the list holds 34 points.
	/// </summary>
	private void CollectDrawPoints()
	{
		m_drawPoints = new List<Vector3>();

		// Fewer than four points form no segment, so the list is left empty.
		if (curvePoints.Count <= 3)
		{
			return;
		}

		// Stepping by 3 while i < Count-3 keeps i+3 in range, so each pass reads one full segment.
		for (int i = 0; i < curvePoints.Count - 3; i += 3)
		{
			Vector3 p1 = curvePoints[i].position;
			Vector3 cp1 = curvePoints[i + 1].position;
			Vector3 cp2 = curvePoints[i + 2].position;
			Vector3 p2 = curvePoints[i + 3].position;
			for (int j = 0; j <= curveResolution; j++)
			{
				float t = 1.0f / curveResolution;
				m_drawPoints.Add(CalculateBezierPoint(t * j, p1, cp1, cp2, p2));
			}
		}		
	}

	void OnDrawGizmos()
	{
		// In edit mode the polyline is rebuilt below on every pass so it follows points being
		// dragged. In play mode the list built by Start is drawn unchanged.
		if (!Application.isPlaying)
		{
			m_drawPoints = new List<Vector3>();
		}

		Gizmos.DrawIcon(transform.position, "icons_utility_curve.png");
		// Every curve point gets IconGizmo and BezierPoint components if they are missing, so the
		// lookups below find them.
		foreach (Transform t in curvePoints)
		{
			IconGizmo i_gizmo = t.GetComponent<IconGizmo>();
			if (!i_gizmo)
			{
				t.gameObject.AddComponent<IconGizmo>();
			}

			BezierPoint point = t.GetComponent<BezierPoint>();
			if (!point)
			{
				t.gameObject.AddComponent<BezierPoint>();
			}
		}
		
		if (curvePoints.Count > 3)
		{
			// The chord from the first to the last anchor gives the reference direction that the
			// validation below checks against.
			startPoint = curvePoints[0].position;
			endPoint = curvePoints[curvePoints.Count - 1].position;
			Vector3 direction = endPoint - startPoint;
			direction.Normalize();
			
			bool validCurve = true;

			for (int i = 0; i < curvePoints.Count - 3; i += 3)
			{
				IconGizmo g1 = curvePoints[i].GetComponent<IconGizmo>();
				IconGizmo g2 = curvePoints[i + 1].GetComponent<IconGizmo>();
				IconGizmo g3 = curvePoints[i + 2].GetComponent<IconGizmo>();
				IconGizmo g4 = curvePoints[i + 3].GetComponent<IconGizmo>();

				if (g1)
				{
					SplineJunction junction = g1.GetComponent<SplineJunction>();
					if (junction)
					{
						g1.Reset();
						g1.isJunctionPoint = true;
					}

					CameraModifier modifier = g1.GetComponent<CameraModifier>();
					if (modifier)
					{
						g1.hasModifier = true;
					}
				}

				if (g4)
				{
					SplineJunction junction = g4.GetComponent<SplineJunction>();
					if (junction)
					{
						g4.Reset();
						g4.isJunctionPoint = true;
					}
				}

				Vector3 p1 = curvePoints[i].position;
				Vector3 cp1 = curvePoints[i + 1].position;
				Vector3 cp2 = curvePoints[i + 2].position;
				Vector3 p2 = curvePoints[i + 3].position;
				
				// The two inner entries of every segment are marked as control points.
				if (g2)
				{
					g2.Reset();
					g2.isControlPoint = true;
				}

				if (g3)
				{
					g3.Reset();
					g3.isControlPoint = true;
				}

				// DrawGizmo is told whether control points are currently shown.
				if (drawControlPoints)
				{
					if (g2)
					{
						g2.DrawGizmo(true);
					}
					
					if (g3)
					{
						g3.DrawGizmo(true);
					}
				}
				else
				{
					if (g2)
					{
						g2.DrawGizmo(false);
					}

					if (g3)
					{
						g3.DrawGizmo(false);
					}
				}

				if (drawControlLines)
				{
					Gizmos.color = Color.white;
					Gizmos.DrawLine(p1, cp1);
					Gizmos.DrawLine(cp2, p2);
				}

				// Only draw segment points during edit mode
				if (!Application.isPlaying)
				{
					// Draw initial point
					if (i == 0)
					{
						// This t=0 sample and the j=0 sample in the loop below are the same point,
						// so the polyline starts with two equal entries.
						m_drawPoints.Add(CalculateBezierPoint(0.0f, p1, cp1, cp2, p2));
					}

					// Draw remaining points
					for (int j = 0; j <= curveResolution; j++)
					{
						float t = 1.0f / curveResolution;
						m_drawPoints.Add(CalculateBezierPoint(t * j, p1, cp1, cp2, p2));
					}
				}
				

				// Debug view for m_target: a yellow sphere at the nearest sample of this segment,
				// and 2-unit lines at the target for its binormal (green), tangent (blue) and
				// normal (red).
				if (drawClosestPoint && m_target != null)
				{
					Vector3 point = ClosestPointOnBezier(m_target.position, p1, cp1, cp2, p2, curveResolution);
					Gizmos.color = Color.yellow;
					Gizmos.DrawSphere(point, 0.25f);

					MathUtils.BasisVectors basisVectors = new MathUtils.BasisVectors();
					CalculateBasisVectorsFromPosition(m_target.position, ref basisVectors);

					Gizmos.color = Color.green;
					Gizmos.DrawLine(m_target.position, m_target.position + basisVectors.Binormal * 2);

					Gizmos.color = Color.blue;
					Gizmos.DrawLine(m_target.position, m_target.position + basisVectors.Tangent * 2);

					Gizmos.color = Color.red;
					Gizmos.DrawLine(m_target.position, m_target.position + basisVectors.Normal * 2);
				}

				// Each leg of the control polygon (p1 to cp1, cp1 to cp2, cp2 to p2) must not
				// point more than 90 degrees away from the chord. For example, with the chord
				// along +x, a cp1 placed at lower x than p1 gives a negative dot product; g2 is
				// flagged and the whole curve is drawn grey.
				if (enableCurveValidation)
				{
					Vector3 cp2_direction = cp2 - cp1;
					cp2_direction.Normalize();
					float cp2_dot = Vector3.Dot(direction, cp2_direction);
					if (cp2_dot < 0)
					{
						validCurve = false;
						if (g2)
						{
							g2.SetInError(true);
						}
						if (g3)
						{
							g3.SetInError(true);
						}
					}

					Vector3 cp1_direction = cp1 - p1;
					cp1_direction.Normalize();
					float cp1_dot = Vector3.Dot(direction, cp1_direction);
					if (cp1_dot < 0)
					{
						validCurve = false;
						if (g2)
						{
							g2.SetInError(true);
						}
					}

					Vector3 p2_direction = p2 - cp2;
					p2_direction.Normalize();
					float p2_dot = Vector3.Dot(direction, p2_direction);
					if (p2_dot < 0)
					{
						validCurve = false;
						if (g3)
						{
							g3.SetInError(true);
						}
					}
				}
			}

			if (randomizeColors)
			{
				// A fixed seed makes every repaint produce the same colour sequence. It also
				// resets UnityEngine.Random's shared state.
				Random.seed = 1521134250;
			}

			for (int i = 0; i < m_drawPoints.Count - 1; i++)
			{
				if (validCurve)
				{
					if (randomizeColors)
					{
						// The random RGB vector is normalized, so each colour has unit length as a
						// vector and alpha 1.
						Vector3 color = new Vector3(1.0f, 1.0f, 1.0f);
						color.x = Random.Range(0.0f, 1.0f);
						color.y = Random.Range(0.0f, 1.0f);
						color.z = Random.Range(0.0f, 1.0f);
						color.Normalize();

						Color final = new Color(color.x, color.y, color.z, 1.0f);
						Gizmos.color = final;
					}
					else
					{
						Gizmos.color = splineColor;
					}
				}
				else
				{
					// A single failed check anywhere in the curve greys out every line.
					Gizmos.color = Color.grey;
				}
				
				Gizmos.DrawLine(m_drawPoints[i], m_drawPoints[i + 1]);
			}
		}
		else
		{
			// Reached when there are fewer than four points, so not even one segment exists.
			Logging.LogError("There is no initial point for " + transform.name + ".  Please add one to make a curve!");
		}
	}
	
	/// <summary>
	/// Direction is start point to end point. No tangent blending
	/// </summary>
	public Vector3 GetDirection()
	{
		// Uses the cached anchors from the last gizmo pass. Unity's Normalize yields a zero vector
		// when the two anchors coincide.
		Vector3 direction = endPoint - startPoint;
		direction.Normalize();
		return direction;
	}

	/// <summary>
	/// Bernstein form of a cubic Bezier. At t=0.5 the weights are 0.125, 0.375, 0.375 and 0.125,
	/// and they always sum to 1.
	/// </summary>
	private static Vector3 CalculateBezierPoint(float t, Vector3 p1, Vector3 cp1, Vector3 cp2, Vector3 p2)
	{
		float u = 1.0f - t;
		Vector3 p = p1 * Mathf.Pow(u, 3.0f);
		p += cp1 * (3.0f * Mathf.Pow(u, 2.0f) * t);
		p += cp2 * (3.0f * Mathf.Pow(t, 2.0f) * u);
		p += p2 * Mathf.Pow(t, 3.0f);

		return p;
	}

	/// <summary>
	/// Derivative of the cubic, normalized so only its direction is returned. At t=0 it reduces to
	/// 3(cp1-p1), which points from p1 toward cp1; if the two coincide the result is zero.
	/// </summary>
	private Vector3 CalculateTangent(float t, Vector3 p1, Vector3 cp1, Vector3 cp2, Vector3 p2)
	{
		float u = 1.0f - t;
		Vector3 tangent = (-3.0f * p1 * Mathf.Pow(u, 2)) +
						  (cp1 * (3.0f * Mathf.Pow(u, 2) - 6.0f * u * t)) + 
						  (cp2 * (6.0f * u * t - 3.0f * Mathf.Pow(t, 2))) +
						  (3 * p2 * Mathf.Pow(t, 2));

		tangent.Normalize();
		return tangent;
	}

	/// <summary>
	/// The percentage is a fraction of the straight chord and is then resolved by x, not by arc
	/// length. For example, with the start at x=0 and the end at x=30, 0.5 looks up x=15.
	/// </summary>
	public Vector3 CalculateSplinePointFromPercentage(float percentage)
	{
		Vector3 position = Vector3.Lerp(startPoint, endPoint, Mathf.Clamp(percentage, 0.0f, 1.0f));
		return CalculateSplinePointFromPosition(position);
	}

	/// <summary>
	/// Takes the first segment whose anchor x values strictly bracket position.x and uses that x
	/// fraction directly as the Bezier parameter. For example, anchors at x 0 and 30 with position
	/// x 10 give t=1/3. If no segment brackets x, each segment overwrites the result with its own
	/// start anchor (x at or before it) or end anchor, so the last segment's choice is returned.
	/// With fewer than four points the result is the zero vector.
	/// </summary>
	public Vector3 CalculateSplinePointFromPosition(Vector3 position, bool calcLastSegment = false)
	{
		Vector3 resultPoint = new Vector3(0.0f, 0.0f, 0.0f);
		bool foundPoint = false;
		for (int i = 0; i < curvePoints.Count - 3; i += 3)
		{
			Vector3 subPosition = new Vector3();
			// Mathf.InverseLerp clamps to 0..1, and an x exactly at an anchor gives 0 or 1, which
			// goes to the fallback branch.
			subPosition.x = Mathf.InverseLerp(curvePoints[i].position.x, curvePoints[i + 3].position.x, position.x);

			if (subPosition.x > 0.0f && subPosition.x < 1.0f)
			{
				resultPoint = CalculateBezierPoint(subPosition.x, 
												   curvePoints[i].position, 
												   curvePoints[i + 1].position, 
												   curvePoints[i + 2].position,
												   curvePoints[i + 3].position);
				
				if (calcLastSegment)
				{
					m_lastSegment = new BezierSegment(curvePoints[i],
													  curvePoints[i + 1],
													  curvePoints[i + 2],
													  curvePoints[i + 3]);
				}

				foundPoint = true;
				break;
			}
			if (!foundPoint)
			{
				// Point is before or after the outer most bounds of the curve?
				if (subPosition.x <= 0.0f)
				{
					resultPoint = new Vector3(curvePoints[i].position.x, curvePoints[i].position.y, curvePoints[i].position.z);
				}
				else
				{
					resultPoint = new Vector3(curvePoints[i + 3].position.x, curvePoints[i + 3].position.y, curvePoints[i + 3].position.z);
				}
			}
		}

		return resultPoint;
	}

	/// <summary>
	/// Brute-force search over iterations+1 evenly spaced parameters. It compares squared
	/// distances, so no square root is needed; ties keep the earliest sample. The answer is always
	/// one of the samples, so accuracy depends on the resolution.
	/// </summary>
	private Vector3 ClosestPointOnBezier(Vector3 point, Vector3 p1, Vector3 cp1, Vector3 cp2, Vector3 p2, int iterations)
	{
		if (iterations < 1)
		{
			return new Vector3(0.0f, 0.0f, 0.0f);
		}

		float closestDistance = 0.0f;
		Vector3 closestPoint = new Vector3();
		for (int i = 0; i <= iterations; i++)
		{
			float t = (float)i / (float)iterations;
			Vector3 bezierPoint = CalculateBezierPoint(t, p1, cp1, cp2, p2);

			Vector3 pointToBezier = bezierPoint - point;
			float distanceToPoint = pointToBezier.x * pointToBezier.x + pointToBezier.y * pointToBezier.y + pointToBezier.z * pointToBezier.z;

			if (i == 0 || distanceToPoint < closestDistance)
			{
				closestDistance = distanceToPoint;
				closestPoint = bezierPoint;
			}
		}

		return closestPoint;
	}

	/// <summary>
	/// Same sampled search as ClosestPointOnBezier, but it also remembers the winning parameter to
	/// compute the tangent there. On the early return the tangent is left unchanged.
	/// </summary>
	private Vector3 ClosestPointAndTangentOnBezier(Vector3 point, Vector3 p1, Vector3 cp1, Vector3 cp2, Vector3 p2, int iterations, ref Vector3 tangent)
	{
		if (iterations < 1)
		{
			return new Vector3(0.0f, 0.0f, 0.0f);
		}

		float closestDistance = 0.0f;
		Vector3 closestPoint = new Vector3();
		float t = 0.0f;
		float timePerIteration = 1.0f / iterations;
		for (int i = 0; i <= iterations; i++)
		{
			float subT = i * timePerIteration;
			Vector3 bezierPoint = CalculateBezierPoint(subT, p1, cp1, cp2, p2);
			Vector3 pointToBezier = bezierPoint - point;
			float distanceToPoint = pointToBezier.x * pointToBezier.x + pointToBezier.y * pointToBezier.y + pointToBezier.z * pointToBezier.z;

			if (i == 0 || distanceToPoint < closestDistance)
			{
				closestDistance = distanceToPoint;
				closestPoint = bezierPoint;
				t = subT;
			}
		}

		tangent = CalculateTangent(t, p1, cp1, cp2, p2);
		return closestPoint;
	}

	/// <summary>
	/// Chooses the segment by x as CalculateSplinePointFromPosition does, then returns that
	/// segment's nearest sample to the position instead of evaluating it at the x fraction.
	/// </summary>
	public Vector3 CalculateClosestPointFromPosition(Vector3 position)
	{
		Vector3 resultPoint = new Vector3(0.0f, 0.0f, 0.0f);
		bool foundPoint = false;
		for (int i = 0; i < curvePoints.Count - 3; i += 3)
		{
			Vector3 subPosition = new Vector3();
			subPosition.x = Mathf.InverseLerp(curvePoints[i].position.x, curvePoints[i + 3].position.x, position.x);

			if (subPosition.x > 0.0f && subPosition.x < 1.0f)
			{
				resultPoint = ClosestPointOnBezier(position, 
												   curvePoints[i].position, 
												   curvePoints[i + 1].position, 
												   curvePoints[i + 2].position,
												   curvePoints[i + 3].position,
												   curveResolution);

				foundPoint = true;
				break;
			}
			if (!foundPoint)
			{
				// Point is before or after the outer most bounds of the curve?
				if (subPosition.x <= 0.0f)
				{
					resultPoint = new Vector3(curvePoints[i].position.x, curvePoints[i].position.y, curvePoints[i].position.z);
				}
				else
				{
					resultPoint = new Vector3(curvePoints[i + 3].position.x, curvePoints[i + 3].position.y, curvePoints[i + 3].position.z);
				}
			}
		}

		return resultPoint;
	}

	/// <summary>
	/// Works on the sampled polyline, so m_drawPoints must be filled by Start or a gizmo pass. For
	/// the first pair accepted, the result is the foot of the perpendicular from position onto the
	/// line through that pair. If no pair is accepted, it returns whichever end anchor is nearer by
	/// squared distance.
	/// </summary>
	public Vector3 InterpolateClosestPointFromPosition(Vector3 position)
    {
        // find two points in the array, p1 and p2, that surround position
        // assuming that it can only lie between two
        for (int i = 1; i < m_drawPoints.Count; i++)
        {
            float pct = MathUtils.VectorUtils.InverseLerp(position, m_drawPoints[i-1], m_drawPoints[i]);
            if (pct > 0.0f && pct < 1.0f)
            {
                Vector3 segmentDir = m_drawPoints[i] - m_drawPoints[i - 1];
                Vector3 p1ToPosition = position - m_drawPoints[i - 1];
                return m_drawPoints[i - 1] + Vector3.Project(p1ToPosition, segmentDir);
            }
        }

        Vector3 dist1 = position - curvePoints[0].position;
        Vector3 dist2 = position - curvePoints[curvePoints.Count - 1].position;
        if(dist1.sqrMagnitude < dist2.sqrMagnitude)
            return curvePoints[0].position;
        else return curvePoints[curvePoints.Count - 1].position;
    }

	public float CalculatePercentageFromPosition(Vector3 position, bool forward)
	{
		// The position is first snapped onto the polyline.
		Vector3 closestPoint = InterpolateClosestPointFromPosition(position);
		
		float distance = 0.0f;

        // The distance is the sum of the whole polyline steps before the step containing the point
        // on XY, plus the covered part of that step, divided by curveLength. For example, with
        // curveLength 100, two earlier steps of 10 and the point 40% into a third step of 10, the
        // result is 24/100 = 0.24. When forward is false, or no step contains the point, the
        // result is 0.
        if (forward)
        {
            for (int i = 1; i < m_drawPoints.Count; i++)
            {
                Vector3 curSegLength = m_drawPoints[i] - m_drawPoints[i - 1];
                if (MathUtils.VectorUtils.IsPointBetweenPointsOnXY(closestPoint, m_drawPoints[i - 1], m_drawPoints[i]))
                {
                    float pctBetweenPts = MathUtils.VectorUtils.InverseLerp(closestPoint, m_drawPoints[i - 1], m_drawPoints[i]);
                    distance += curSegLength.magnitude * pctBetweenPts;
                    return distance / curveLength;
                }
                else
                {
                    distance += curSegLength.magnitude;
                }
            }
        }

		return 0.0f;
	}

	/// <summary>
	/// After choosing the segment by x, all four points are moved to the query's y. Because the
	/// Bezier weights sum to 1, every sample lies at that height, so the search runs in the
	/// horizontal plane. The fallback anchors keep their own y.
	/// </summary>
	public Vector3 CalculateClosestHorizontalPointFromPosition(Vector3 position)
	{
		Vector3 resultPoint = new Vector3(0.0f, 0.0f, 0.0f);
		bool foundPoint = false;
		for (int i = 0; i < curvePoints.Count - 3; i += 3)
		{
			Vector3 subPosition = new Vector3();
			subPosition.x = Mathf.InverseLerp(curvePoints[i].position.x, curvePoints[i + 3].position.x, position.x);

			if (subPosition.x > 0.0f && subPosition.x < 1.0f)
			{
				Vector3 start_pos = new Vector3(curvePoints[i].position.x, position.y, curvePoints[i].position.z);
				Vector3 cp1_pos = new Vector3(curvePoints[i + 1].position.x, position.y, curvePoints[i + 1].position.z);
				Vector3 cp2_pos = new Vector3(curvePoints[i + 2].position.x, position.y, curvePoints[i + 2].position.z);
				Vector3 end_pos = new Vector3(curvePoints[i + 3].position.x, position.y, curvePoints[i + 3].position.z);
				resultPoint = ClosestPointOnBezier(position,
												   start_pos,
												   cp1_pos,
												   cp2_pos,
												   end_pos,
												   curveResolution);

				foundPoint = true;
				break;
			}
			if (!foundPoint)
			{
				// Point is before or after the outer most bounds of the curve?
				if (subPosition.x <= 0.0f)
				{
					resultPoint = new Vector3(curvePoints[i].position.x, curvePoints[i].position.y, curvePoints[i].position.z);
				}
				else
				{
					resultPoint = new Vector3(curvePoints[i + 3].position.x, curvePoints[i + 3].position.y, curvePoints[i + 3].position.z);
				}
			}
		}

		return resultPoint;
	}

	/// <summary>
	/// Like CalculateClosestPointFromPosition, but it also writes the tangent at the winning
	/// sample. The tangent is untouched when no segment brackets x.
	/// </summary>
	public Vector3 CalculateClosestPointAndTangentFromPosition(Vector3 position, ref Vector3 tangent)
	{
		Vector3 resultPoint = new Vector3(0.0f, 0.0f, 0.0f);
		bool foundPoint = false;
		for (int i = 0; i < curvePoints.Count - 3; i += 3)
		{
			Vector3 subPosition = new Vector3();
			subPosition.x = Mathf.InverseLerp(curvePoints[i].position.x, curvePoints[i + 3].position.x, position.x);

			if (subPosition.x > 0.0f && subPosition.x < 1.0f)
			{
				resultPoint = ClosestPointAndTangentOnBezier(position, 
															 curvePoints[i].position, 
															 curvePoints[i + 1].position, 
															 curvePoints[i + 2].position,
															 curvePoints[i + 3].position,
															 curveResolution,
															 ref tangent);
				
				foundPoint = true;
				break;
			}
			if (!foundPoint)
			{
				// Point is before or after the outer most bounds of the curve?
				if (subPosition.x <= 0.0f)
				{
					resultPoint = new Vector3(curvePoints[i].position.x, curvePoints[i].position.y, curvePoints[i].position.z);
				}
				else
				{
					resultPoint = new Vector3(curvePoints[i + 3].position.x, curvePoints[i + 3].position.y, curvePoints[i + 3].position.z);
				}
			}
		}
		return resultPoint;
	}

	/// <summary>
	/// Removing y and renormalizing keeps only the horizontal heading; a vertical tangent becomes
	/// the zero vector.
	/// </summary>
	public Vector3 CalculateClosestPointAndHorizontalTangentFromPosition(Vector3 position, ref Vector3 tangent)
	{
		Vector3 resultPoint = CalculateClosestPointAndTangentFromPosition(position, ref tangent);
		tangent.y = 0.0f;
		tangent.Normalize();
		return resultPoint;
	}

	/// <summary>
	/// Vector3.Project divides by up's squared length, so up need not be unit length. The tangent
	/// loses its component along up and is renormalized.
	/// </summary>
	public Vector3 CalculateClosestPointAndYawOnlyTangentFromPosition(Vector3 position, Vector3 up, ref Vector3 tangent)
	{
		Vector3 resultPoint = CalculateClosestPointAndTangentFromPosition(position, ref tangent);
		tangent -= Vector3.Project(tangent, up);
		tangent.Normalize();
		return resultPoint;
	}

	/// <summary>
	/// The tangent is taken at the x fraction of the bracketing segment. The normal is up ×
	/// tangent, which is horizontal and perpendicular to the tangent, and the binormal completes
	/// the frame. For example, a tangent of (1,0,0) gives the normal (0,0,-1) and the binormal
	/// (0,1,0). It returns false and leaves basisVectors untouched when no segment brackets x.
	/// </summary>
	public bool CalculateBasisVectorsFromPosition(Vector3 position, ref MathUtils.BasisVectors basisVectors)
	{
		for (int i = 0; i < curvePoints.Count - 3; i += 3)
		{
			Vector3 subPosition = new Vector3();
			subPosition.x = Mathf.InverseLerp(curvePoints[i].position.x, curvePoints[i + 3].position.x, position.x);

			if (subPosition.x > 0.0f && subPosition.x < 1.0f)
			{
				basisVectors.Tangent = CalculateTangent(subPosition.x, curvePoints[i].position, curvePoints[i + 1].position, curvePoints[i + 2].position, curvePoints[i + 3].position); ;
				basisVectors.Normal = Vector3.Cross(Vector3.up, basisVectors.Tangent);
				basisVectors.Normal.Normalize();
				basisVectors.Binormal = Vector3.Cross(basisVectors.Tangent, basisVectors.Normal);
				basisVectors.Binormal.Normalize();
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// Needs segmentLengths from GetCurveLength or RecomputeCurveLength. It walks the cumulative
	/// segment lengths to the target arc length and uses the fraction into that segment as the
	/// Bezier parameter. For example, with lengths [10, 30] and pct 0.5, the target is 20; segment
	/// 1 ends at 40, so 1-(20/30) gives t of about 0.333.
	/// </summary>
	public bool CalculateBasisVectorsFromPercentage(float pct, bool forward, ref MathUtils.BasisVectors basisVectors)
	{
		float currentLength = 0.0f;
		float desiredLength = Mathf.Clamp01(pct) * curveLength;
		
		if (forward)
		{
			for (int i = 0; i < segmentLengths.Length; i++)
			{
				float length = segmentLengths[i];
				currentLength += length;

				if (currentLength >= desiredLength)
				{
					float subPercentage = Mathf.Clamp01((currentLength - desiredLength) / length);
					subPercentage = 1.0f - subPercentage;
					int index = i * 3;

					basisVectors.Tangent = CalculateTangent(subPercentage, curvePoints[index].position, curvePoints[index + 1].position, curvePoints[index + 2].position, curvePoints[index + 3].position);
					basisVectors.Normal = Vector3.Cross(Vector3.up, basisVectors.Tangent);
					basisVectors.Normal.Normalize();
					basisVectors.Binormal = Vector3.Cross(basisVectors.Tangent, basisVectors.Normal);
					basisVectors.Binormal.Normalize();
					return true;
				}
			}
		}
		else
		{
			// Walks segments from the end and feeds their points in reverse (index down to
			// index-3), so the tangent points toward the start of the curve. For the last of two
			// segments, index is 6 and the points are 6, 5, 4 and 3.
			for (int i = segmentLengths.Length - 1; i > -1; i--)
			{
				float length = segmentLengths[i];
				currentLength += length;

				if (currentLength >= desiredLength)
				{
					float subPercentage = Mathf.Clamp01((currentLength - desiredLength) / length);
					subPercentage = 1.0f - subPercentage;

					int index = (i + 1) * 3;
					basisVectors.Tangent = CalculateTangent(subPercentage, curvePoints[index].position, curvePoints[index - 1].position, curvePoints[index - 2].position, curvePoints[index - 3].position);
					basisVectors.Normal = Vector3.Cross(Vector3.up, basisVectors.Tangent);
					basisVectors.Normal.Normalize();
					basisVectors.Binormal = Vector3.Cross(basisVectors.Tangent, basisVectors.Normal);
					basisVectors.Binormal.Normalize();
					return true;
				}
			}
		}
		return false;
	}

	/// <summary>
	/// Like its two siblings below, this forwards to CalculateBasisVectorsFromPosition and writes
	/// the ref argument only on success.
	/// </summary>
	public bool CalculateTangentFromPosition(Vector3 position, ref Vector3 tangent)
	{
		MathUtils.BasisVectors bv = new MathUtils.BasisVectors();
		bool success = CalculateBasisVectorsFromPosition(position, ref bv);
		if (success) 
			tangent = bv.Tangent;
		return success;
	}

	public bool CalculateNormalFromPosition(Vector3 position, ref Vector3 normal)
	{
		MathUtils.BasisVectors bv = new MathUtils.BasisVectors();
		bool success = CalculateBasisVectorsFromPosition(position, ref bv);
		if (success)
			normal = bv.Normal;
		return success;
	}

	public bool CalculateBinormalFromPosition(Vector3 position, ref Vector3 binormal)
	{
		MathUtils.BasisVectors bv = new MathUtils.BasisVectors();
		bool success = CalculateBasisVectorsFromPosition(position, ref bv);
		if (success)
			binormal = bv.Binormal;
		return success;
	}

	/// <summary>
	/// Like its two siblings below, this forwards to CalculateBasisVectorsFromPercentage and writes
	/// the ref argument only on success.
	/// </summary>
	public bool CalculateTangentFromPercentage(float pct, bool forward, ref Vector3 tangent)
	{
		MathUtils.BasisVectors bv = new MathUtils.BasisVectors();
		bool success = CalculateBasisVectorsFromPercentage(pct, forward, ref bv);
		if (success)
			tangent = bv.Tangent;
		return success;
	}

	public bool CalculateNormalFromPercentage(float pct, bool forward, ref Vector3 normal)
	{
		MathUtils.BasisVectors bv = new MathUtils.BasisVectors();
		bool success = CalculateBasisVectorsFromPercentage(pct, forward, ref bv);
		if (success)
			normal = bv.Normal;
		return success;
	}

	public bool CalculateBinormalFromPercentage(float pct, bool forward, ref Vector3 binormal)
	{
		MathUtils.BasisVectors bv = new MathUtils.BasisVectors();
		bool success = CalculateBasisVectorsFromPercentage(pct, forward, ref bv);
		if (success)
			binormal = bv.Binormal;
		return success;
	}

	/// <summary>
	/// Backward queries are mirrored, so t 0.25 becomes 0.75. Within the chosen segment, the arc
	/// fraction is used as the Bezier parameter. For example, with lengths [10, 30] and t 0.5 the
	/// target is 20; segment 0 ends at 10, so segment 1 is used with t = 10/30.
	/// </summary>
	public Vector3 CalculatePositionFromPercentage(float t, bool forward)
	{
		t = forward ? t : 1.0f - t;

		Vector3 position = new Vector3(0.0f, 0.0f, 0.0f);
		
		if (curveLength == 0.0f)
		{
			Logging.LogWarning("Zero Length! ");
			return position;
		}

		float desiredLength = Mathf.Clamp(curveLength * Mathf.Clamp(t, 0.0f, 1.0f), 0.0f, curveLength);
		float currentLength = 0.0f;
		int index = 0;
		for (int i = 0; i < curvePoints.Count - 3; i += 3)
		{
			float subCurveLength = segmentLengths[index];
			// The Approximately check catches a cumulative sum that rounding leaves just below the
			// target, such as at t=1.
			if (currentLength + subCurveLength >= desiredLength || Mathf.Approximately(currentLength + subCurveLength, desiredLength))
			{
				float subPercentage = Mathf.Clamp((desiredLength - currentLength) / subCurveLength, 0.0f, 1.0f);
				position = CalculateBezierPoint(subPercentage, curvePoints[i].position, curvePoints[i + 1].position, curvePoints[i + 2].position, curvePoints[i + 3].position);

				return position;
			}

			currentLength += subCurveLength;
			index++;
		}

		return position;
	}

	/// <summary>
	/// The caller sizes resultSegmentLengths to points.Count / 3; each entry is filled from the
	/// four points starting at 3i.
	/// </summary>
	private static void CalculateCurveLength(IList<Transform> points, int curveResolution, ref float resultCurveLength, ref float[] resultSegmentLengths)
	{
		resultCurveLength = 0.0f;
		for (int i = 0; i < points.Count / 3; i++)
		{
			int index = i * 3;
			resultSegmentLengths[i] = CalculateSegmentLength(points[index].position,
														     points[index + 1].position, 
														     points[index + 2].position, 
														     points[index + 3].position,
														     curveResolution);

			resultCurveLength += resultSegmentLengths[i];
		}
	}

	/// <summary>
	/// Sums the chords between iterations+1 samples. This never exceeds the true arc length and
	/// approaches it as iterations grows. Evenly spaced collinear points such as x 0, 10, 20 and 30
	/// give exactly 30.
	/// </summary>
	private static float CalculateSegmentLength(Vector3 p1, Vector3 cp1, Vector3 cp2, Vector3 p2, int iterations)
	{
		float length = 0.0f;
		Vector3 lastPoint = new Vector3();

		for (int i = 0; i <= iterations; i++)
		{
			float t = (float)i / (float)iterations;
			Vector3 bezierPoint = CalculateBezierPoint(t, p1, cp1, cp2, p2);

			if (i == 0)
			{
				lastPoint = bezierPoint;
			}
			else
			{
				Vector3 distanceTo = bezierPoint - lastPoint;
				float squareMag = distanceTo.x * distanceTo.x + distanceTo.y * distanceTo.y + distanceTo.z * distanceTo.z;
				length += Mathf.Sqrt(squareMag);
				lastPoint = bezierPoint;
			}
		}
		return length;
	}

	/// <summary>
	/// Appends to curvePoints and parents the object under the given transform. BezierPoint is
	/// added only when addComponent is set.
	/// </summary>
	private Transform AddPoint(string name, Transform parent, Vector3 position, bool addComponent)
	{
		GameObject point = new GameObject(name);
		point.transform.position = position;
		point.transform.parent = parent;
		curvePoints.Add(point.transform);

		if (addComponent)
		{
			point.AddComponent<BezierPoint>();
		}

		return point.transform;
	}

	/// <summary>
	/// Same as AddPoint but inserts at index, shifting later entries up by one.
	/// </summary>
	private Transform InsertPoint(string name, int index, Transform parent, Vector3 position, bool addComponent)
	{
		GameObject point = new GameObject(name);
		point.transform.position = position;
		point.transform.parent = parent;
		curvePoints.Insert(index, point.transform);
		
		if (addComponent)
		{
			point.AddComponent<BezierPoint>();
		}

		return point.transform;
	}

	/// <summary>
	/// Names follow list order, so after an insert or remove every point is renumbered; points with
	/// a SplineJunction get a suffix.
	/// </summary>
	private void RefactorPointNames()
	{
		for (int i = 0; i < curvePoints.Count; i++)
		{
			SplineJunction junction = curvePoints[i].GetComponent<SplineJunction>();
			if (junction == null)
			{
				curvePoints[i].gameObject.name = "point" + i;
			}
			else
			{
				curvePoints[i].gameObject.name = "point" + i + " (junction)";
			}
		}
	}

	/// <summary>
	/// With a curve present, the three new points are placed along the chord direction at scale,
	/// 2*scale and 3*scale beyond the last anchor. For example, with scale 20 along +x from x 60
	/// they go to x 80, 100 and 120. Otherwise a first segment is built along +x from the curve's
	/// own position.
	/// </summary>
	public void AddSegment()
	{
		if (curvePoints.Count >= 4)
		{
			Transform last = curvePoints[curvePoints.Count - 1];
			Vector3 direction = endPoint - startPoint;
			direction.Normalize();
			Transform cp1 = AddPoint("point_cp", transform, last.position + direction * scale, false);
			Transform cp2 = AddPoint("point_cp", transform, last.position + direction * (scale * 2.0f), false);
			Transform p2 = AddPoint("point", transform, last.position + direction * (scale * 3.0f), true);
			// Parenting the handles to the new anchor makes them follow it when it is moved.
			cp1.parent = p2;
			cp2.parent = p2;
		}
		else
		{
			Vector3 direction = new Vector3(1.0f, 0.0f, 0.0f);
			Transform initial_point = AddPoint("point", transform, transform.position + direction, true);
			Transform cp1 = AddPoint("point_cp", transform, transform.position + direction * scale, false);
			cp1.parent = initial_point;
			Transform cp2 = AddPoint("point_cp", transform, transform.position + direction * (scale * 2.0f), false);
			Transform final_point = AddPoint("point", transform, transform.position + direction * (scale * 3.0f), true);
			cp2.parent = final_point;
		}

		RefactorPointNames();
	}

	public void ToggleDrawControlLines()
	{
		drawControlLines = !drawControlLines;
	}

	public bool GetDrawControlLines()
	{
		return drawControlLines;
	}

	public void TogglePiecewise()
	{
		pieceWise = !pieceWise;
	}

	public bool GetPiecewise()
	{
		return pieceWise;
	}

	public void ToggleControlPointRendering()
	{
		drawControlPoints = !drawControlPoints;
	}

	public bool GetControlPointRendering()
	{
		return drawControlPoints;
	}

	public void ToggleDrawClosestPoint()
	{
		drawClosestPoint = !drawClosestPoint;
	}

	public bool GetDrawClosestPoint()
	{
		return drawClosestPoint;
	}

	/// <summary>
	/// Removes the given entry together with the entries on either side; for an interior anchor
	/// these are its two handles, which keeps the stride of 3. The first and last entries are never
	/// removed.
	/// </summary>
	public void RemovePoint(Transform trans)
	{
		if (!trans)
		{
			return;
		}

		for (int i = 0; i < curvePoints.Count; i++)
		{
			if (curvePoints[i] == trans && i < curvePoints.Count - 1 && i > 0)
			{
				DestroyImmediate(curvePoints[i - 1].gameObject);
				DestroyImmediate(curvePoints[i + 1].gameObject);
				DestroyImmediate(curvePoints[i].gameObject);
				curvePoints.RemoveRange(i - 1, 3);
				RefactorPointNames();
				break;
			}
		}
	}

	/// <summary>
	/// Splits the segment that starts at the given anchor. The new anchor goes at the segment's
	/// t=0.5 point, with handles along the tangent there at one eighth of the anchor-to-anchor
	/// distance; for anchors 40 apart, the handles sit 5 units away.
	/// </summary>
	public void InsertPoint(Transform startPoint)
	{
		if (!startPoint)
		{
			return;
		}

		for (int i = 0; i < curvePoints.Count; i++)
		{
			if (curvePoints[i] == startPoint)
			{
				if (i == 0 || i <= curvePoints.Count - 4)
				{
					Transform nextStartPoint = curvePoints[i + 3];
					Vector3 distanceVector = nextStartPoint.position - curvePoints[i].position;
					float distance = distanceVector.magnitude;
					Vector3 tangent = CalculateTangent(0.5f, curvePoints[i].position, curvePoints[i + 1].position, curvePoints[i + 2].position, curvePoints[i + 3].position);
					tangent.Normalize();
					Vector3 p1 = CalculateBezierPoint(0.5f, curvePoints[i].position, curvePoints[i + 1].position, curvePoints[i + 2].position, curvePoints[i + 3].position);
					// All three are inserted at i+2, so they end up in reverse order: old handle,
					// cp2 (behind along the tangent), the new anchor, cp1 (ahead), old handle.
					// This keeps the stride-3 layout intact.
					Transform cp1 = InsertPoint("point_cp", i + 2, transform, p1 + tangent * (distance * 0.125f), true);
					Transform p2 = InsertPoint("point", i + 2, transform, p1, true);
					Transform cp2 = InsertPoint("point_cp", i + 2, transform, p1 - tangent * (distance * 0.125f), true);

					cp1.parent = p2;
					cp2.parent = p2;

					RefactorPointNames();
					break;
				}
			}
		}
	}

	/// <summary>
	/// Appends to the caller's list without clearing it. Each segment gives 17 samples at a fixed
	/// resolution of 16, and each sample is followed by a copy raised 1 unit in y, so 34 vertices
	/// per segment describe a strip one unit tall.
	/// </summary>
	public void GetSplineVerts(ref List<Vector3> verts)
	{
		for (int i = 0; i < curvePoints.Count - 3; i += 3)
		{
			Vector3 p1 = curvePoints[i].position;
			Vector3 cp1 = curvePoints[i + 1].position;
			Vector3 cp2 = curvePoints[i + 2].position;
			Vector3 p2 = curvePoints[i + 3].position;

			float t = 1.0f / 16;
			for (int j = 0; j <= 16; j++)
			{
				Vector3 bp = CalculateBezierPoint(t * j, p1, cp1, cp2, p2);
				verts.Add(bp);

				bp.y++;
				verts.Add(bp);
			}
		}
	}

	/// <summary>
	/// Same work as GetCurveLength without the return value; call it after points move so
	/// percentage queries use the new layout.
	/// </summary>
	public void RecomputeCurveLength()
	{
		curveLength = 0.0f;
		segmentLengths = new float[curvePoints.Count / 3];
		CalculateCurveLength(curvePoints, curveResolution, ref curveLength, ref segmentLengths);
	}
};
