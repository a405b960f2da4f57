using UnityEngine;

/// <summary>
/// Math helpers shared by the characters, the AI, the cameras and the CES tasks.
/// </summary>
public static class MathUtils
{
	public enum AxisDirection
	{
		X_Axis,
		Y_Axis,
		Z_Axis
	}

	/// <summary>
	/// Tangent frame of a point on a curve
	/// </summary>
	public struct BasisVectors
	{
		public Vector3 Tangent;
		public Vector3 Normal;
		public Vector3 Binormal;
	}

	/// <summary>
	/// Real roots found by the EquationSolver; unused slots stay 0
	/// </summary>
	public class EquationSolution
	{
		public float[] u = new float[4];
	}

	public static float Square(this float value)
	{
		return value * value;
	}

	/// <summary>
	/// Returns value adjusted randomly by up to +/- percentage (0.25 = 25%) of itself
	/// </summary>
	public static float RandomAdjustByPercentage(float value, float percentage)
	{
		return value + value * Random.Range(-percentage, percentage);
	}

	public static bool Approximately(float a, float b)
	{
		return Mathf.Approximately(a, b);
	}

	public static bool Approximately(float a, float b, float epsilon)
	{
		return Mathf.Abs(a - b) <= epsilon;
	}

	public static bool IsValidFloat(float value)
	{
		return !float.IsNaN(value);
	}

	public static bool IsValidAndFiniteFloat(float value)
	{
		return !float.IsNaN(value) && !float.IsInfinity(value);
	}

	/// <summary>
	/// A rotation is valid when its components are finite numbers and it is not the zero quaternion
	/// </summary>
	public static bool IsValidRotation(ref Quaternion rotation)
	{
		if (!IsValidAndFiniteFloat(rotation.x) || !IsValidAndFiniteFloat(rotation.y) ||
			!IsValidAndFiniteFloat(rotation.z) || !IsValidAndFiniteFloat(rotation.w))
		{
			return false;
		}

		return (rotation.x * rotation.x + rotation.y * rotation.y + rotation.z * rotation.z + rotation.w * rotation.w) > Mathf.Epsilon;
	}

	/// <summary>
	/// Exponential smoothing: keeps smoothingFactor of the current value and moves the rest towards target
	/// </summary>
	public static float Smooth(float current, float target, float smoothingFactor)
	{
		return current * smoothingFactor + target * (1.0f - smoothingFactor);
	}

	public static class VectorUtils
	{
		/// <summary>
		/// Distance on the ground plane (y ignored)
		/// </summary>
		public static float HorizontalDistance(Vector3 a, Vector3 b)
		{
			return Mathf.Sqrt(HorizontalDistanceSquared(a, b));
		}

		public static float HorizontalDistanceSquared(Vector3 a, Vector3 b)
		{
			float dx = a.x - b.x;
			float dz = a.z - b.z;
			return dx * dx + dz * dz;
		}

		/// <summary>
		/// Where point projects on the line from start to end: 0 at start, 1 at end
		/// </summary>
		public static float InverseLerp(Vector3 point, Vector3 start, Vector3 end)
		{
			Vector3 segment = end - start;
			float lengthSq = segment.sqrMagnitude;
			if (lengthSq <= Mathf.Epsilon)
			{
				return 0.0f;
			}

			return Vector3.Dot(point - start, segment) / lengthSq;
		}

		/// <summary>
		/// True when point projects onto the segment between start and end
		/// </summary>
		public static bool IsPointBetweenPoints(Vector3 point, Vector3 start, Vector3 end)
		{
			float pct = InverseLerp(point, start, end);
			return pct >= 0.0f && pct <= 1.0f;
		}

		/// <summary>
		/// As IsPointBetweenPoints, on the XY plane (z ignored)
		/// </summary>
		public static bool IsPointBetweenPointsOnXY(Vector3 point, Vector3 start, Vector3 end)
		{
			point.z = 0.0f;
			start.z = 0.0f;
			end.z = 0.0f;
			return IsPointBetweenPoints(point, start, end);
		}

		public static bool ApproximatelyXY(Vector3 a, Vector3 b, float epsilon)
		{
			return Mathf.Abs(a.x - b.x) <= epsilon && Mathf.Abs(a.y - b.y) <= epsilon;
		}

		/// <summary>
		/// The forward vector flattened onto the plane perpendicular to axis, normalized
		/// </summary>
		public static Vector3 CalculateAxisAlignedForwardVector(Vector3 axis, Vector3 forward)
		{
			Vector3 normal = axis.normalized;
			Vector3 flattened = forward - normal * Vector3.Dot(forward, normal);
			return flattened.normalized;
		}

		/// <summary>
		/// Mirrors vector across the plane spanned by forward and the side axis (the up component is flipped)
		/// </summary>
		public static Vector3 CalculateMirroredVector(Vector3 vector, Vector3 forward, Vector3 up)
		{
			Vector3 side = Vector3.Cross(up, forward);
			return forward * Vector3.Dot(vector, forward) - up * Vector3.Dot(vector, up) + side * Vector3.Dot(vector, side);
		}
	}

	public static class IntersectionTest
	{
		/// <summary>
		/// Axis aligned box given by its center and half extents
		/// </summary>
		public static bool CheckPointInBoundingBox(Vector3 point, Vector3 center, Vector3 halfExtents)
		{
			return Mathf.Abs(point.x - center.x) <= halfExtents.x &&
				Mathf.Abs(point.y - center.y) <= halfExtents.y &&
				Mathf.Abs(point.z - center.z) <= halfExtents.z;
		}

		public static bool CheckPointInBoundingSphere(Vector3 point, Vector3 center, float radius)
		{
			return (point - center).sqrMagnitude <= radius * radius;
		}

		/// <summary>
		/// Capsule given by the centers of its two end spheres and its radius
		/// </summary>
		public static bool CheckPointInBoundingCapsule(Vector3 point, Vector3 end1, Vector3 end2, float radius)
		{
			float pct = Mathf.Clamp01(VectorUtils.InverseLerp(point, end1, end2));
			Vector3 closest = end1 + (end2 - end1) * pct;
			return (point - closest).sqrMagnitude <= radius * radius;
		}
	}

	/// <summary>
	/// Real roots of quadratic and quartic polynomials (after Schwarze, Graphics Gems I)
	/// </summary>
	public static class EquationSolver
	{
		private const double EQN_EPS = 1e-9;

		private static bool IsZero(double x)
		{
			return x > -EQN_EPS && x < EQN_EPS;
		}

		private static double CubeRoot(double x)
		{
			return x < 0.0 ? -System.Math.Pow(-x, 1.0 / 3.0) : System.Math.Pow(x, 1.0 / 3.0);
		}

		/// <summary>
		/// a*x^2 + b*x + c = 0
		/// </summary>
		public static void CalculateQuadratic(float a, float b, float c, out EquationSolution solution)
		{
			solution = new EquationSolution();
			double[] roots = new double[2];
			int num = SolveQuadric(c / (double)a, b / (double)a, roots, 0);
			for (int i = 0; i < num; ++i)
			{
				solution.u[i] = (float)roots[i];
			}
		}

		/// <summary>
		/// a*x^4 + b*x^3 + c*x^2 + d*x + e = 0
		/// </summary>
		public static void CalculateQuartic(float a, float b, float c, float d, float e, out EquationSolution solution)
		{
			solution = new EquationSolution();
			double[] roots = new double[4];
			int num = SolveQuartic(b / (double)a, c / (double)a, d / (double)a, e / (double)a, roots);
			for (int i = 0; i < num; ++i)
			{
				solution.u[i] = (float)roots[i];
			}
		}

		// x^2 + c1*x + c0 = 0
		private static int SolveQuadric(double c0, double c1, double[] roots, int offset)
		{
			double p = c1 / 2.0;
			double q = c0;
			double D = p * p - q;

			if (IsZero(D))
			{
				roots[offset] = -p;
				return 1;
			}
			if (D < 0.0)
			{
				return 0;
			}

			double sqrtD = System.Math.Sqrt(D);
			roots[offset] = sqrtD - p;
			roots[offset + 1] = -sqrtD - p;
			return 2;
		}

		// x^3 + A*x^2 + B*x + C = 0
		private static int SolveCubic(double A, double B, double C, double[] roots)
		{
			double sqA = A * A;
			double p = 1.0 / 3.0 * (-1.0 / 3.0 * sqA + B);
			double q = 1.0 / 2.0 * (2.0 / 27.0 * A * sqA - 1.0 / 3.0 * A * B + C);
			double cbP = p * p * p;
			double D = q * q + cbP;
			int num;

			if (IsZero(D))
			{
				if (IsZero(q))
				{
					roots[0] = 0.0;
					num = 1;
				}
				else
				{
					double u = CubeRoot(-q);
					roots[0] = 2.0 * u;
					roots[1] = -u;
					num = 2;
				}
			}
			else if (D < 0.0)
			{
				double phi = 1.0 / 3.0 * System.Math.Acos(-q / System.Math.Sqrt(-cbP));
				double t = 2.0 * System.Math.Sqrt(-p);
				roots[0] = t * System.Math.Cos(phi);
				roots[1] = -t * System.Math.Cos(phi + System.Math.PI / 3.0);
				roots[2] = -t * System.Math.Cos(phi - System.Math.PI / 3.0);
				num = 3;
			}
			else
			{
				double sqrtD = System.Math.Sqrt(D);
				roots[0] = CubeRoot(sqrtD - q) - CubeRoot(sqrtD + q);
				num = 1;
			}

			double sub = 1.0 / 3.0 * A;
			for (int i = 0; i < num; ++i)
			{
				roots[i] -= sub;
			}
			return num;
		}

		// x^4 + A*x^3 + B*x^2 + C*x + D = 0
		private static int SolveQuartic(double A, double B, double C, double D, double[] roots)
		{
			double sqA = A * A;
			double p = -3.0 / 8.0 * sqA + B;
			double q = 1.0 / 8.0 * sqA * A - 1.0 / 2.0 * A * B + C;
			double r = -3.0 / 256.0 * sqA * sqA + 1.0 / 16.0 * sqA * B - 1.0 / 4.0 * A * C + D;
			int num;

			if (IsZero(r))
			{
				// y * (y^3 + p*y + q) = 0
				num = SolveCubic(0.0, p, q, roots);
				roots[num++] = 0.0;
			}
			else
			{
				// resolvent cubic, then two quadrics
				double[] cubicRoots = new double[3];
				SolveCubic(-1.0 / 2.0 * p, -r, 1.0 / 2.0 * r * p - 1.0 / 8.0 * q * q, cubicRoots);
				double z = cubicRoots[0];

				double u = z * z - r;
				double v = 2.0 * z - p;

				if (IsZero(u))
				{
					u = 0.0;
				}
				else if (u > 0.0)
				{
					u = System.Math.Sqrt(u);
				}
				else
				{
					return 0;
				}

				if (IsZero(v))
				{
					v = 0.0;
				}
				else if (v > 0.0)
				{
					v = System.Math.Sqrt(v);
				}
				else
				{
					return 0;
				}

				num = SolveQuadric(z - u, q < 0.0 ? -v : v, roots, 0);
				num += SolveQuadric(z + u, q < 0.0 ? v : -v, roots, num);
			}

			double sub = 1.0 / 4.0 * A;
			for (int i = 0; i < num; ++i)
			{
				roots[i] -= sub;
			}
			return num;
		}
	}
}
