// Stands in for Unity's engine (the PhysX side of UnityEngine): plain physics over collider bounds (world axis-aligned boxes), not real shapes.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	// ===== enums =====

	public enum ForceMode
	{
		Force = 0,
		Acceleration = 5,
		Impulse = 1,
		VelocityChange = 2
	}

	[Flags]
	public enum RigidbodyConstraints
	{
		None = 0,
		FreezePositionX = 2,
		FreezePositionY = 4,
		FreezePositionZ = 8,
		FreezeRotationX = 16,
		FreezeRotationY = 32,
		FreezeRotationZ = 64,
		FreezePosition = 14,
		FreezeRotation = 112,
		FreezeAll = 126
	}

	[Flags]
	public enum CollisionFlags
	{
		None = 0,
		Sides = 1,
		Above = 2,
		Below = 4,
		CollidedSides = 1,
		CollidedAbove = 2,
		CollidedBelow = 4
	}

	/// <summary>Unity 5's per-query trigger option; here only so that the Unity 5 spelling of Raycast (maxDistance:) binds.</summary>
	public enum QueryTriggerInteraction
	{
		UseGlobal = 0,
		Ignore = 1,
		Collide = 2
	}

	// ===== layers =====

	public struct LayerMask
	{
		static readonly string[] s_layerNames = new string[32];
		static readonly object s_lock = new object();

		int m_Mask;

		static LayerMask()
		{
			s_layerNames[0] = "Default";
			s_layerNames[1] = "TransparentFX";
			s_layerNames[2] = "Ignore Raycast";
			s_layerNames[4] = "Water";
			s_layerNames[5] = "UI";
		}

		public static implicit operator int(LayerMask mask)
		{
			return mask.m_Mask;
		}

		public static implicit operator LayerMask(int intVal)
		{
			LayerMask mask;
			mask.m_Mask = intVal;
			return mask;
		}

		public static string LayerToName(int layer)
		{
			if (layer < 0 || layer > 31)
				return "";
			lock (s_lock)
				return s_layerNames[layer] ?? "";
		}

		/// <summary>The index of a named layer. The game's own layer names are in project settings that are not here:
		/// an unknown name gets the next free user layer (8 to 31) and keeps it for the run; -1 when none is left.</summary>
		public static int NameToLayer(string layerName)
		{
			if (string.IsNullOrEmpty(layerName))
				return -1;
			lock (s_lock)
			{
				for (int i = 0; i < 32; i++)
					if (s_layerNames[i] == layerName)
						return i;
				for (int i = 8; i < 32; i++)
				{
					if (s_layerNames[i] == null)
					{
						s_layerNames[i] = layerName;
						return i;
					}
				}
			}
			return -1;
		}

		public override string ToString()
		{
			return m_Mask.ToString();
		}
	}

	// ===== query results and messages =====

	public struct RaycastHit
	{
		Vector3 m_Point;
		Vector3 m_Normal;
		float m_Distance;
		Vector3 m_Barycentric;
		Vector2 m_UV;
		Collider m_Collider;

		internal RaycastHit(Collider collider, Vector3 point, Vector3 normal, float distance)
		{
			m_Point = point;
			m_Normal = normal;
			m_Distance = distance;
			m_Barycentric = Vector3.zero;
			m_UV = Vector2.zero;
			m_Collider = collider;
		}

		public Vector3 point { get { return m_Point; } set { m_Point = value; } }
		public Vector3 normal { get { return m_Normal; } set { m_Normal = value; } }
		public float distance { get { return m_Distance; } set { m_Distance = value; } }
		/// <summary>
		/// Always Vector2.zero here; Unity fills it for hits on a MeshCollider.
		/// </summary>
		public Vector2 textureCoord { get { return m_UV; } }
		public Collider collider { get { return m_Collider; } }

		public Rigidbody rigidbody
		{
			get { return m_Collider != null ? m_Collider.attachedRigidbody : null; }
		}

		/// <summary>The Transform of the rigidbody that was hit, or of the collider when it has none (as Unity documents it).</summary>
		public Transform transform
		{
			get
			{
				Rigidbody body = rigidbody;
				if (body != null)
					return body.transform;
				return m_Collider != null ? m_Collider.transform : null;
			}
		}
	}

	public struct ContactPoint
	{
		Vector3 m_Point;
		Vector3 m_Normal;
		Collider m_ThisCollider;
		Collider m_OtherCollider;

		internal ContactPoint(Vector3 point, Vector3 normal, Collider thisCollider, Collider otherCollider)
		{
			m_Point = point;
			m_Normal = normal;
			m_ThisCollider = thisCollider;
			m_OtherCollider = otherCollider;
		}

		public Vector3 point { get { return m_Point; } }
		public Vector3 normal { get { return m_Normal; } }
		public Collider thisCollider { get { return m_ThisCollider; } }
		public Collider otherCollider { get { return m_OtherCollider; } }
	}

	public class Collision : IEnumerable
	{
		internal Vector3 m_RelativeVelocity;
		internal Rigidbody m_Rigidbody;
		internal Collider m_Collider;
		internal GameObject m_GameObject;
		internal Transform m_Transform;
		internal ContactPoint[] m_Contacts = new ContactPoint[0];
		/// <summary>The collider that was hit.</summary>
		public Collider collider { get { return m_Collider; } }
		/// <summary>The GameObject of the rigidbody that was hit, or of the collider.</summary>
		public GameObject gameObject { get { return m_GameObject; } }
		public Transform transform { get { return m_Transform; } }
		public ContactPoint[] contacts { get { return m_Contacts; } }

		public IEnumerator GetEnumerator()
		{
			return m_Contacts.GetEnumerator();
		}
	}

	public class ControllerColliderHit
	{
		internal CharacterController m_Controller;
		internal Collider m_Collider;
		internal Vector3 m_Point;
		internal Vector3 m_Normal;
		internal Vector3 m_MoveDirection;
		internal float m_MoveLength;
		public GameObject gameObject { get { return m_Collider != null ? m_Collider.gameObject : null; } }
		public Transform transform { get { return m_Collider != null ? m_Collider.transform : null; } }
		public Vector3 point { get { return m_Point; } }
		public Vector3 moveDirection { get { return m_MoveDirection; } }
		public float moveLength { get { return m_MoveLength; } }
	}

	// ===== colliders =====

	/// <summary>A collider is its world axis-aligned bounds here. The base one (and MeshCollider) is the object's unit box.</summary>
	public class Collider : Component
	{
		[SerializeField] bool m_Enabled = true;
		[SerializeField] bool m_IsTrigger;

		public bool enabled
		{
			get { return m_Enabled; }
			set { m_Enabled = value; }
		}

		public bool isTrigger
		{
			get { return m_IsTrigger; }
			set { m_IsTrigger = value; }
		}

		/// <summary>World axis-aligned bounds.</summary>
		public virtual Bounds bounds
		{
			get { return Physics.BoxBounds(transform, Vector3.zero, Vector3.one); }
		}

		/// <summary>The Rigidbody on this object or on the nearest parent that has one.</summary>
		public Rigidbody attachedRigidbody
		{
			get { return Physics.FindBody(transform); }
		}

		public Vector3 ClosestPointOnBounds(Vector3 position)
		{
			Bounds b = bounds;
			return Physics.Clamp(position, b.min, b.max);
		}
	}

	public class BoxCollider : Collider
	{
		[SerializeField] Vector3 m_Center = Vector3.zero;
		[SerializeField] Vector3 m_Size = Vector3.one;

		public Vector3 center { get { return m_Center; } set { m_Center = value; } }
		public Vector3 size { get { return m_Size; } set { m_Size = value; } }

		public override Bounds bounds
		{
			get { return Physics.BoxBounds(transform, m_Center, m_Size); }
		}
	}

	public class SphereCollider : Collider
	{
		[SerializeField] Vector3 m_Center = Vector3.zero;
		[SerializeField] float m_Radius = 0.5f;

		public Vector3 center { get { return m_Center; } set { m_Center = value; } }
		public float radius { get { return m_Radius; } set { m_Radius = value; } }

		public override Bounds bounds
		{
			get
			{
				Transform t = transform;
				Vector3 s = t.lossyScale;
				float scale = Math.Max(Math.Abs(s.x), Math.Max(Math.Abs(s.y), Math.Abs(s.z)));
				float r = Math.Abs(m_Radius) * scale;
				return new Bounds(t.TransformPoint(m_Center), new Vector3(r * 2f, r * 2f, r * 2f));
			}
		}
	}

	public class CapsuleCollider : Collider
	{
		[SerializeField] Vector3 m_Center = Vector3.zero;
		[SerializeField] float m_Radius = 0.5f;
		[SerializeField] float m_Height = 2f;
		[SerializeField] int m_Direction = 1;

		public Vector3 center { get { return m_Center; } set { m_Center = value; } }
		public float radius { get { return m_Radius; } set { m_Radius = value; } }
		public float height { get { return m_Height; } set { m_Height = value; } }
		/// <summary>The axis of the capsule: 0 = x, 1 = y, 2 = z.</summary>
		public int direction { get { return m_Direction; } set { m_Direction = value; } }

		public override Bounds bounds
		{
			get
			{
				float d = Math.Abs(m_Radius) * 2f;
				float h = Math.Max(Math.Abs(m_Height), d);
				Vector3 size = new Vector3(d, d, d);
				if (m_Direction == 0)
					size.x = h;
				else if (m_Direction == 2)
					size.z = h;
				else
					size.y = h;
				return Physics.BoxBounds(transform, m_Center, size);
			}
		}
	}

	/// <summary>The bounds of its sharedMesh carried by the transform when it has vertices, else the bounds of the object's
	/// Renderer, else the object's unit box.</summary>
	public class MeshCollider : Collider
	{
		[SerializeField] Mesh m_SharedMesh;

		public override Bounds bounds
		{
			get
			{
				if (m_SharedMesh != null && m_SharedMesh.vertexCount > 0)
				{
					Bounds local = m_SharedMesh.bounds;
					return Physics.BoxBounds(transform, local.center, local.size);
				}
				Renderer r = GetComponent<Renderer>();
				if (r != null)
				{
					Bounds b = r.bounds;
					if (b.size.sqrMagnitude > 0f)
						return b;
				}
				return base.bounds;
			}
		}
	}

	/// <summary>An upright capsule moved by script. Move is plain (no sliding along walls); it only lands on the top of
	/// non-trigger colliders under it.</summary>
	public class CharacterController : Collider
	{
		[SerializeField] Vector3 m_Center = Vector3.zero;
		[SerializeField] float m_Radius = 0.5f;
		[SerializeField] float m_Height = 2f;
		Vector3 m_Velocity;
		bool m_DetectCollisions = true;

		public Vector3 center { get { return m_Center; } set { m_Center = value; } }
		/// <summary>The velocity of the last Move (displacement / Time.deltaTime).</summary>
		public Vector3 velocity { get { return m_Velocity; } }
		public bool detectCollisions { get { return m_DetectCollisions; } set { m_DetectCollisions = value; } }

		/// <summary>The capsule's box: it stays upright whatever the rotation; radius scales with x/z, height with y.</summary>
		public override Bounds bounds
		{
			get
			{
				Transform t = transform;
				Vector3 s = t.lossyScale;
				float r = Math.Abs(m_Radius) * Math.Max(Math.Abs(s.x), Math.Abs(s.z));
				float h = Math.Max(Math.Abs(m_Height * s.y), r * 2f);
				return new Bounds(t.TransformPoint(m_Center), new Vector3(r * 2f, h, r * 2f));
			}
		}
	}

	// ===== rigidbodies =====

	/// <summary>Integrated by Physics.Simulate: gravity, drag, forces, constraints; it stops on the top of static colliders under it.</summary>
	public class Rigidbody : Component
	{
		Vector3 m_Velocity;
		Vector3 m_AngularVelocity;
		[SerializeField] float m_Mass = 1f;
		[SerializeField] float m_Drag = 0f;
		[SerializeField] float m_AngularDrag = 0.05f;
		[SerializeField] bool m_UseGravity = true;
		[SerializeField] bool m_IsKinematic;
		[SerializeField] RigidbodyConstraints m_Constraints;
		bool m_DetectCollisions = true;
		float m_MaxAngularVelocity = 7f;
		Vector3 m_CenterOfMass;

		// Added since the last step: accelerations (Force / mass, Acceleration) and velocity changes (Impulse / mass, VelocityChange).
		internal Vector3 m_PendingAcceleration;
		internal Vector3 m_PendingVelocityChange;
		internal Vector3 m_PendingAngularAcceleration;
		internal Vector3 m_PendingAngularVelocityChange;
		internal int m_SleepSteps;
		// The velocity of the last step before it was stopped on a collider (for Collision.relativeVelocity).
		internal Vector3 m_ImpactVelocity;

		public Vector3 velocity
		{
			get { return m_Velocity; }
			set
			{
				m_Velocity = value;
				if (value.sqrMagnitude > 0f)
					m_SleepSteps = 0;
			}
		}

		public Vector3 angularVelocity
		{
			get { return m_AngularVelocity; }
			set
			{
				m_AngularVelocity = value;
				if (value.sqrMagnitude > 0f)
					m_SleepSteps = 0;
			}
		}

		public float mass { get { return m_Mass; } set { m_Mass = Math.Max(value, 1e-7f); } }
		public float drag { get { return m_Drag; } set { m_Drag = Math.Max(value, 0f); } }
		public float angularDrag { get { return m_AngularDrag; } set { m_AngularDrag = Math.Max(value, 0f); } }
		public bool useGravity { get { return m_UseGravity; } set { m_UseGravity = value; } }
		public bool isKinematic { get { return m_IsKinematic; } set { m_IsKinematic = value; } }
		public RigidbodyConstraints constraints { get { return m_Constraints; } set { m_Constraints = value; } }
		public bool detectCollisions { get { return m_DetectCollisions; } set { m_DetectCollisions = value; } }
		public float maxAngularVelocity { get { return m_MaxAngularVelocity; } set { m_MaxAngularVelocity = value; } }

		public bool freezeRotation
		{
			get { return (m_Constraints & RigidbodyConstraints.FreezeRotation) == RigidbodyConstraints.FreezeRotation; }
			set
			{
				if (value)
					m_Constraints |= RigidbodyConstraints.FreezeRotation;
				else
					m_Constraints &= ~RigidbodyConstraints.FreezeRotation;
			}
		}
		/// <summary>
		/// The local center of mass stays zero here, so this is always the transform's origin.
		/// Unity works out the center of mass from the body's colliders.
		/// </summary>
		public Vector3 worldCenterOfMass { get { return transform.TransformPoint(m_CenterOfMass); } }

		/// <summary>
		/// Writes the transform at once. Unity's Rigidbody.position moves the body and updates the
		/// transform only after the next physics step.
		/// </summary>
		public Vector3 position
		{
			get { return transform.position; }
			set { transform.position = value; }
		}

		// ----- forces -----

		public void AddForce(Vector3 force)
		{
			AddForce(force, ForceMode.Force);
		}

		public void AddForce(Vector3 force, ForceMode mode)
		{
			switch (mode)
			{
				case ForceMode.Force: m_PendingAcceleration += force / m_Mass; break;
				case ForceMode.Acceleration: m_PendingAcceleration += force; break;
				case ForceMode.Impulse: m_PendingVelocityChange += force / m_Mass; break;
				default: m_PendingVelocityChange += force; break;
			}
			m_SleepSteps = 0;
		}

		/// <summary>
		/// For Force and Impulse the torque is divided by mass here. Unity divides by the body's
		/// inertia tensor, so there the spin that a given torque produces depends on the body's
		/// shape and size, and here it does not.
		/// </summary>
		public void AddTorque(Vector3 torque, ForceMode mode)
		{
			switch (mode)
			{
				case ForceMode.Force: m_PendingAngularAcceleration += torque / m_Mass; break;
				case ForceMode.Acceleration: m_PendingAngularAcceleration += torque; break;
				case ForceMode.Impulse: m_PendingAngularVelocityChange += torque / m_Mass; break;
				default: m_PendingAngularVelocityChange += torque; break;
			}
			m_SleepSteps = 0;
		}

		/// <summary>The force acts on the center of mass and, through the lever arm, as a torque.</summary>
		public void AddForceAtPosition(Vector3 force, Vector3 position)
		{
			AddForceAtPosition(force, position, ForceMode.Force);
		}

		public void AddForceAtPosition(Vector3 force, Vector3 position, ForceMode mode)
		{
			AddForce(force, mode);
			AddTorque(Vector3.Cross(position - worldCenterOfMass, force), mode);
		}

		// ----- sleeping -----

		/// <summary>Plain: not kinematic and (put to sleep, or both velocities about zero).</summary>
		public bool IsSleeping()
		{
			if (m_IsKinematic)
				return false;
			if (m_SleepSteps > 0)
				return true;
			return m_Velocity.sqrMagnitude < 0.005f && m_AngularVelocity.sqrMagnitude < 0.005f;
		}

		internal void ClearPending()
		{
			m_PendingAcceleration = Vector3.zero;
			m_PendingVelocityChange = Vector3.zero;
			m_PendingAngularAcceleration = Vector3.zero;
			m_PendingAngularVelocityChange = Vector3.zero;
		}

		internal void SetVelocitiesSilently(Vector3 velocity, Vector3 angularVelocity)
		{
			m_Velocity = velocity;
			m_AngularVelocity = angularVelocity;
		}
	}

	// ===== joints (kept, not simulated) =====

	public class Joint : Component
	{
		[SerializeField] Rigidbody m_ConnectedBody;
		[SerializeField] Vector3 m_Anchor = Vector3.zero;
		[SerializeField] Vector3 m_Axis = Vector3.right;
		[SerializeField] Vector3 m_ConnectedAnchor = Vector3.zero;

		public Rigidbody connectedBody { get { return m_ConnectedBody; } set { m_ConnectedBody = value; } }
	}

	public class FixedJoint : Joint
	{
	}

	public class HingeJoint : Joint
	{
	}

	public class SpringJoint : Joint
	{
	}

	public class ConfigurableJoint : Joint
	{
		[SerializeField] Vector3 m_SecondaryAxis = Vector3.up;
		[SerializeField] Quaternion m_TargetRotation = Quaternion.identity;
	}

	// ===== cloth (kept, not simulated) =====

	public class Cloth : Component
	{
		[SerializeField] bool m_Enabled = true;

		public bool enabled { get { return m_Enabled; } set { m_Enabled = value; } }
	}

	public class InteractiveCloth : Cloth
	{

		/// <summary>No cloth is simulated: the force is accepted and nothing is kept.</summary>
		public void AddForceAtPosition(Vector3 force, Vector3 position, float radius)
		{
		}
	}

	// ===== the physics world =====

	public static class Physics
	{
		public const int IgnoreRaycastLayer = 1 << 2;
		public const int DefaultRaycastLayers = ~IgnoreRaycastLayer;
		public const int AllLayers = ~0;

		// Bounds closer than this count as touching (resting contacts keep their OnCollisionStay).
		const float ContactTolerance = 1e-3f;
		// A body whose bottom is at most this far below a top still lands on it.
		const float LandingTolerance = 0.05f;

		static Vector3 s_gravity = new Vector3(0f, -9.81f, 0f);
		static bool s_raycastsHitTriggers = true;

		static readonly bool[,] s_ignoredLayers = new bool[32, 32];
		static readonly HashSet<PairKey> s_ignoredPairs = new HashSet<PairKey>();
		static readonly Dictionary<PairKey, PairState> s_triggerPairs = new Dictionary<PairKey, PairState>();
		static readonly Dictionary<PairKey, PairState> s_collisionPairs = new Dictionary<PairKey, PairState>();
		static int s_step;

		public static Vector3 gravity { get { return s_gravity; } set { s_gravity = value; } }

		public static bool GetIgnoreLayerCollision(int layer1, int layer2)
		{
			if (layer1 < 0 || layer1 > 31 || layer2 < 0 || layer2 > 31)
				return false;
			return s_ignoredLayers[layer1, layer2];
		}

		// ----- Raycast -----

		public static bool Raycast(Vector3 origin, Vector3 direction, float distance = Mathf.Infinity, int layerMask = DefaultRaycastLayers)
		{
			RaycastHit hit;
			return Cast(origin, origin, 0f, direction, distance, layerMask, s_raycastsHitTriggers, out hit);
		}

		public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float distance = Mathf.Infinity, int layerMask = DefaultRaycastLayers)
		{
			return Cast(origin, origin, 0f, direction, distance, layerMask, s_raycastsHitTriggers, out hitInfo);
		}

		public static bool Raycast(Ray ray, float distance = Mathf.Infinity, int layerMask = DefaultRaycastLayers)
		{
			RaycastHit hit;
			return Cast(ray.origin, ray.origin, 0f, ray.direction, distance, layerMask, s_raycastsHitTriggers, out hit);
		}

		public static bool Raycast(Ray ray, out RaycastHit hitInfo, float distance = Mathf.Infinity, int layerMask = DefaultRaycastLayers)
		{
			return Cast(ray.origin, ray.origin, 0f, ray.direction, distance, layerMask, s_raycastsHitTriggers, out hitInfo);
		}

		public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance, int layerMask, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
		{
			return Cast(origin, origin, 0f, direction, maxDistance, layerMask, HitsTriggers(queryTriggerInteraction), out hitInfo);
		}

		/// <summary>Every hit along the ray, nearest first.</summary>
		public static RaycastHit[] RaycastAll(Ray ray, float distance = Mathf.Infinity, int layerMask = DefaultRaycastLayers)
		{
			return CastAll(ray.origin, ray.origin, 0f, ray.direction, distance, layerMask, s_raycastsHitTriggers);
		}

		public static RaycastHit[] RaycastAll(Vector3 origin, Vector3 direction, float distance = Mathf.Infinity, int layermask = DefaultRaycastLayers)
		{
			return CastAll(origin, origin, 0f, direction, distance, layermask, s_raycastsHitTriggers);
		}

		// ----- SphereCast: a ray against bounds grown by the radius -----

		public static bool SphereCast(Vector3 origin, float radius, Vector3 direction, out RaycastHit hitInfo, float distance = Mathf.Infinity, int layerMask = DefaultRaycastLayers)
		{
			return Cast(origin, origin, radius, direction, distance, layerMask, s_raycastsHitTriggers, out hitInfo);
		}

		public static bool SphereCast(Ray ray, float radius, float distance = Mathf.Infinity, int layerMask = DefaultRaycastLayers)
		{
			RaycastHit hit;
			return Cast(ray.origin, ray.origin, radius, ray.direction, distance, layerMask, s_raycastsHitTriggers, out hit);
		}

		public static bool SphereCast(Ray ray, float radius, out RaycastHit hitInfo, float distance = Mathf.Infinity, int layerMask = DefaultRaycastLayers)
		{
			return Cast(ray.origin, ray.origin, radius, ray.direction, distance, layerMask, s_raycastsHitTriggers, out hitInfo);
		}

		// ----- CapsuleCast: the segment's box grown by the radius, swept from the segment's middle -----

		public static bool CapsuleCast(Vector3 point1, Vector3 point2, float radius, Vector3 direction, float distance = Mathf.Infinity, int layerMask = DefaultRaycastLayers)
		{
			RaycastHit hit;
			return Cast(point1, point2, radius, direction, distance, layerMask, s_raycastsHitTriggers, out hit);
		}

		public static bool CapsuleCast(Vector3 point1, Vector3 point2, float radius, Vector3 direction, out RaycastHit hitInfo, float distance = Mathf.Infinity, int layerMask = DefaultRaycastLayers)
		{
			return Cast(point1, point2, radius, direction, distance, layerMask, s_raycastsHitTriggers, out hitInfo);
		}

		public static RaycastHit[] CapsuleCastAll(Vector3 point1, Vector3 point2, float radius, Vector3 direction, float distance = Mathf.Infinity, int layermask = DefaultRaycastLayers)
		{
			return CastAll(point1, point2, radius, direction, distance, layermask, s_raycastsHitTriggers);
		}

		// ----- overlap tests (triggers included) -----

		public static bool CheckSphere(Vector3 position, float radius, int layerMask = DefaultRaycastLayers)
		{
			foreach (Collider c in Candidates(layerMask, true))
				if (SphereTouches(c.bounds, position, radius))
					return true;
			return false;
		}

		public static bool CheckCapsule(Vector3 start, Vector3 end, float radius, int layermask = DefaultRaycastLayers)
		{
			foreach (Collider c in Candidates(layermask, true))
				if (CapsuleTouches(c.bounds, start, end, radius))
					return true;
			return false;
		}

		/// <summary>The colliders whose bounds touch the sphere (Unity 4 also tested only bounds here).</summary>
		public static Collider[] OverlapSphere(Vector3 position, float radius, int layerMask = AllLayers)
		{
			List<Collider> result = new List<Collider>();
			foreach (Collider c in Candidates(layerMask, true))
				if (SphereTouches(c.bounds, position, radius))
					result.Add(c);
			return result.ToArray();
		}

		// ===== internals: geometry =====

		internal static Vector3 Clamp(Vector3 p, Vector3 min, Vector3 max)
		{
			return new Vector3(Math.Max(min.x, Math.Min(max.x, p.x)), Math.Max(min.y, Math.Min(max.y, p.y)), Math.Max(min.z, Math.Min(max.z, p.z)));
		}

		static Vector3 Abs(Vector3 v)
		{
			return new Vector3(Math.Abs(v.x), Math.Abs(v.y), Math.Abs(v.z));
		}

		/// <summary>The world bounds of a local box (center, size) carried by the transform (rotation and scale included).</summary>
		internal static Bounds BoxBounds(Transform t, Vector3 center, Vector3 size)
		{
			Vector3 half = size * 0.5f;
			Vector3 c = t.TransformPoint(center);
			Vector3 ex = t.TransformPoint(center + new Vector3(half.x, 0f, 0f)) - c;
			Vector3 ey = t.TransformPoint(center + new Vector3(0f, half.y, 0f)) - c;
			Vector3 ez = t.TransformPoint(center + new Vector3(0f, 0f, half.z)) - c;
			Vector3 extents = Abs(ex) + Abs(ey) + Abs(ez);
			return new Bounds(c, extents * 2f);
		}

		internal static Rigidbody FindBody(Transform t)
		{
			for (; t != null; t = t.parent)
			{
				Rigidbody body = t.GetComponent<Rigidbody>();
				if (body != null)
					return body;
			}
			return null;
		}

		internal static bool IsInHierarchy(Transform t, Transform root)
		{
			for (; t != null; t = t.parent)
				if (ReferenceEquals(t, root))
					return true;
			return false;
		}

		internal static bool OverlapXZ(Vector3 minA, Vector3 maxA, Vector3 minB, Vector3 maxB)
		{
			const float eps = 1e-4f;
			return minA.x < maxB.x - eps && minB.x < maxA.x - eps && minA.z < maxB.z - eps && minB.z < maxA.z - eps;
		}

		static bool Overlap(Vector3 minA, Vector3 maxA, Vector3 minB, Vector3 maxB, float tolerance)
		{
			return minA.x <= maxB.x + tolerance && minB.x <= maxA.x + tolerance
				&& minA.y <= maxB.y + tolerance && minB.y <= maxA.y + tolerance
				&& minA.z <= maxB.z + tolerance && minB.z <= maxA.z + tolerance;
		}

		/// <summary>Slab test of a ray (dir normalized) against a box. A ray that starts inside the box does not hit it
		/// (as in Unity); the normal is the face that was entered.</summary>
		internal static bool RayBox(Vector3 origin, Vector3 dir, Vector3 min, Vector3 max, float maxDistance, out float distance, out Vector3 normal)
		{
			distance = 0f;
			normal = Vector3.zero;
			float tEnter = float.NegativeInfinity, tExit = float.PositiveInfinity;
			int axis = -1;
			float sign = 0f;
			for (int i = 0; i < 3; i++)
			{
				float o = origin[i], d = dir[i], lo = min[i], hi = max[i];
				if (Math.Abs(d) < 1e-9f)
				{
					if (o < lo || o > hi)
						return false;
					continue;
				}
				float t1 = (lo - o) / d, t2 = (hi - o) / d;
				float near = Math.Min(t1, t2), far = Math.Max(t1, t2);
				if (near > tEnter)
				{
					tEnter = near;
					axis = i;
					sign = d > 0f ? -1f : 1f;
				}
				if (far < tExit)
					tExit = far;
			}
			if (axis < 0 || tEnter > tExit || tEnter < 0f || tEnter > maxDistance)
				return false;
			distance = tEnter;
			Vector3 n = Vector3.zero;
			n[axis] = sign;
			normal = n;
			return true;
		}

		/// <summary>Squared distance between the segment a-b and a box, with the closest points (the distance is convex along the segment).</summary>
		static float SegmentBox(Vector3 a, Vector3 b, Vector3 min, Vector3 max, out Vector3 onSegment, out Vector3 onBox)
		{
			Vector3 ab = b - a;
			if (ab.sqrMagnitude < 1e-12f)
			{
				onSegment = a;
				onBox = Clamp(a, min, max);
				return (onBox - a).sqrMagnitude;
			}
			float lo = 0f, hi = 1f;
			for (int i = 0; i < 30; i++)
			{
				float m1 = lo + (hi - lo) / 3f, m2 = hi - (hi - lo) / 3f;
				Vector3 p1 = a + ab * m1, p2 = a + ab * m2;
				if ((Clamp(p1, min, max) - p1).sqrMagnitude <= (Clamp(p2, min, max) - p2).sqrMagnitude)
					hi = m2;
				else
					lo = m1;
			}
			onSegment = a + ab * ((lo + hi) * 0.5f);
			onBox = Clamp(onSegment, min, max);
			return (onBox - onSegment).sqrMagnitude;
		}

		static bool SphereTouches(Bounds b, Vector3 center, float radius)
		{
			Vector3 p = Clamp(center, b.min, b.max);
			return (p - center).sqrMagnitude <= radius * radius;
		}

		static bool CapsuleTouches(Bounds b, Vector3 start, Vector3 end, float radius)
		{
			Vector3 min = b.min, max = b.max;
			Vector3 r = new Vector3(radius, radius, radius);
			if (!Overlap(Vector3.Min(start, end) - r, Vector3.Max(start, end) + r, min, max, 0f))
				return false;
			Vector3 onSegment, onBox;
			return SegmentBox(start, end, min, max, out onSegment, out onBox) <= radius * radius;
		}

		// ===== internals: queries =====

		static bool HitsTriggers(QueryTriggerInteraction q)
		{
			if (q == QueryTriggerInteraction.Ignore)
				return false;
			if (q == QueryTriggerInteraction.Collide)
				return true;
			return s_raycastsHitTriggers;
		}

		/// <summary>The enabled colliders on active objects in the scene.</summary>
		internal static List<Collider> LiveColliders()
		{
			Object[] found = Object.FindObjectsOfType(typeof(Collider));
			List<Collider> result = new List<Collider>(found.Length);
			foreach (Object o in found)
			{
				Collider c = o as Collider;
				if (c != null && c.enabled)
					result.Add(c);
			}
			return result;
		}

		static List<Collider> Candidates(int layerMask, bool triggers)
		{
			List<Collider> all = LiveColliders();
			List<Collider> result = new List<Collider>(all.Count);
			foreach (Collider c in all)
			{
				if ((layerMask & (1 << c.gameObject.layer)) == 0)
					continue;
				if (c.isTrigger && !triggers)
					continue;
				result.Add(c);
			}
			return result;
		}

		/// <summary>Sweeps a capsule (p1, p2, radius; a sphere when p1 == p2, a ray when the radius is 0 too) along direction
		/// against the bounds of one collider: a ray from the segment's middle against the bounds grown by the capsule's box.</summary>
		static bool CastOne(Collider c, Vector3 p1, Vector3 p2, float radius, Vector3 dir, float distance, out RaycastHit hit)
		{
			hit = new RaycastHit();
			Bounds b = c.bounds;
			Vector3 min = b.min, max = b.max;
			Vector3 mid = (p1 + p2) * 0.5f;
			Vector3 grow = Abs(p2 - p1) * 0.5f + new Vector3(radius, radius, radius);
			float t;
			Vector3 n;
			if (!RayBox(mid, dir, min - grow, max + grow, distance, out t, out n))
				return false;
			Vector3 point;
			if (radius <= 0f && (p2 - p1).sqrMagnitude < 1e-12f)
				point = mid + dir * t;
			else
			{
				Vector3 onSegment;
				SegmentBox(p1 + dir * t, p2 + dir * t, min, max, out onSegment, out point);
			}
			hit = new RaycastHit(c, point, n, t);
			return true;
		}

		static bool Cast(Vector3 p1, Vector3 p2, float radius, Vector3 direction, float distance, int layerMask, bool triggers, out RaycastHit hitInfo)
		{
			hitInfo = new RaycastHit();
			if (direction.sqrMagnitude < 1e-12f || distance < 0f || float.IsNaN(distance))
				return false;
			Vector3 dir = direction.normalized;
			bool found = false;
			foreach (Collider c in Candidates(layerMask, triggers))
			{
				RaycastHit hit;
				if (CastOne(c, p1, p2, radius, dir, distance, out hit) && (!found || hit.distance < hitInfo.distance))
				{
					hitInfo = hit;
					found = true;
				}
			}
			return found;
		}

		static RaycastHit[] CastAll(Vector3 p1, Vector3 p2, float radius, Vector3 direction, float distance, int layerMask, bool triggers)
		{
			List<RaycastHit> hits = new List<RaycastHit>();
			if (direction.sqrMagnitude < 1e-12f || distance < 0f || float.IsNaN(distance))
				return hits.ToArray();
			Vector3 dir = direction.normalized;
			foreach (Collider c in Candidates(layerMask, triggers))
			{
				RaycastHit hit;
				if (CastOne(c, p1, p2, radius, dir, distance, out hit))
					hits.Add(hit);
			}
			hits.Sort(delegate(RaycastHit a, RaycastHit b) { return a.distance.CompareTo(b.distance); });
			return hits.ToArray();
		}

		/// <summary>Sweeps a box (center, half extents) against the colliders, skipping those of one body.</summary>
		internal static bool SweepBox(Vector3 center, Vector3 halfExtents, Vector3 direction, float distance, int layerMask, bool triggers, Rigidbody skip, out RaycastHit hitInfo)
		{
			hitInfo = new RaycastHit();
			if (direction.sqrMagnitude < 1e-12f || distance < 0f)
				return false;
			Vector3 dir = direction.normalized;
			bool found = false;
			foreach (Collider c in Candidates(layerMask, triggers))
			{
				if (skip != null && ReferenceEquals(c.attachedRigidbody, skip))
					continue;
				Bounds b = c.bounds;
				Vector3 min = b.min, max = b.max;
				float t;
				Vector3 n;
				if (!RayBox(center, dir, min - halfExtents, max + halfExtents, distance, out t, out n))
					continue;
				if (found && t >= hitInfo.distance)
					continue;
				hitInfo = new RaycastHit(c, Clamp(center + dir * t, min, max), n, t);
				found = true;
			}
			return found;
		}

		// ===== internals: simulation =====

		struct PairKey : IEquatable<PairKey>
		{
			public readonly Collider A;
			public readonly Collider B;

			public PairKey(Collider x, Collider y)
			{
				if (x.GetInstanceID() <= y.GetInstanceID())
				{
					A = x;
					B = y;
				}
				else
				{
					A = y;
					B = x;
				}
			}

			public bool Equals(PairKey other)
			{
				return ReferenceEquals(A, other.A) && ReferenceEquals(B, other.B);
			}

			public override bool Equals(object obj)
			{
				return obj is PairKey && Equals((PairKey)obj);
			}

			public override int GetHashCode()
			{
				return A.GetInstanceID() * 486187739 + B.GetInstanceID();
			}
		}

		class PairState
		{
			public int Step;
			public Collision ForA;
			public Collision ForB;
		}

		internal static bool IgnoresPair(Collider a, Collider b)
		{
			if (GetIgnoreLayerCollision(a.gameObject.layer, b.gameObject.layer))
				return true;
			return s_ignoredPairs.Count > 0 && s_ignoredPairs.Contains(new PairKey(a, b));
		}

		static bool DetectsCollisions(Collider c, Rigidbody body)
		{
			if (body != null && !body.detectCollisions)
				return false;
			CharacterController cc = c as CharacterController;
			return cc == null || cc.detectCollisions;
		}

		/// <summary>Forgets every contact and ignore rule and restores the settings (for a fresh start of the player).</summary>
		internal static void ResetState()
		{
			s_triggerPairs.Clear();
			s_collisionPairs.Clear();
			s_ignoredPairs.Clear();
			Array.Clear(s_ignoredLayers, 0, s_ignoredLayers.Length);
			s_gravity = new Vector3(0f, -9.81f, 0f);
			s_raycastsHitTriggers = true;
		}

		/// <summary>One physics step: rigidbodies move, then trigger and collision messages are sent.</summary>
		internal static void Simulate(float deltaTime)
		{
			s_step++;
			if (s_ignoredPairs.Count > 0)
				s_ignoredPairs.RemoveWhere(delegate(PairKey k) { return k.A == null || k.B == null; });

			List<Collider> colliders = LiveColliders();
			int n = colliders.Count;
			Rigidbody[] bodyOf = new Rigidbody[n];
			Vector3[] mins = new Vector3[n], maxs = new Vector3[n];
			bool[] dynamic = new bool[n];
			for (int i = 0; i < n; i++)
			{
				bodyOf[i] = colliders[i].attachedRigidbody;
				dynamic[i] = bodyOf[i] != null || colliders[i] is CharacterController;
				Bounds b = colliders[i].bounds;
				mins[i] = b.min;
				maxs[i] = b.max;
			}

			if (deltaTime > 0f)
			{
				bool moved = false;
				foreach (Object o in Object.FindObjectsOfType(typeof(Rigidbody)))
				{
					Rigidbody body = o as Rigidbody;
					if (body == null)
						continue;
					if (body.isKinematic)
					{
						body.ClearPending();
						continue;
					}
					Integrate(body, deltaTime, colliders, bodyOf, mins, maxs);
					moved = true;
				}
				if (moved)
				{
					for (int i = 0; i < n; i++)
					{
						if (bodyOf[i] == null)
							continue;
						Bounds b = colliders[i].bounds;
						mins[i] = b.min;
						maxs[i] = b.max;
					}
				}
			}

			// ----- contacts -----
			List<KeyValuePair<string, object[]>> messages = new List<KeyValuePair<string, object[]>>();
			for (int i = 0; i < n; i++)
			{
				if (!dynamic[i])
					continue;
				Collider a = colliders[i];
				if (!DetectsCollisions(a, bodyOf[i]))
					continue;
				for (int j = 0; j < n; j++)
				{
					if (j == i || (dynamic[j] && j < i))
						continue;
					Collider b = colliders[j];
					if (bodyOf[i] != null && ReferenceEquals(bodyOf[i], bodyOf[j]))
						continue;
					if (!DetectsCollisions(b, bodyOf[j]))
						continue;
					if (!Overlap(mins[i], maxs[i], mins[j], maxs[j], ContactTolerance))
						continue;
					if (IgnoresPair(a, b))
						continue;

					PairKey key = new PairKey(a, b);
					if (a.isTrigger || b.isTrigger)
					{
						PairState state;
						bool stay = s_triggerPairs.TryGetValue(key, out state);
						if (!stay)
							s_triggerPairs[key] = state = new PairState();
						state.Step = s_step;
						string message = stay ? "OnTriggerStay" : "OnTriggerEnter";
						QueueTo(messages, a, bodyOf[i], message, b);
						QueueTo(messages, b, bodyOf[j], message, a);
					}
					else
					{
						bool movingA = bodyOf[i] != null && !bodyOf[i].isKinematic;
						bool movingB = bodyOf[j] != null && !bodyOf[j].isKinematic;
						if (!movingA && !movingB)
							continue;
						PairState state;
						bool stay = s_collisionPairs.TryGetValue(key, out state);
						if (!stay)
							s_collisionPairs[key] = state = new PairState();
						state.Step = s_step;
						Collision forA = MakeCollision(a, bodyOf[i], mins[i], maxs[i], b, bodyOf[j], mins[j], maxs[j]);
						Collision forB = MakeCollision(b, bodyOf[j], mins[j], maxs[j], a, bodyOf[i], mins[i], maxs[i]);
						if (ReferenceEquals(key.A, a))
						{
							state.ForA = forA;
							state.ForB = forB;
						}
						else
						{
							state.ForA = forB;
							state.ForB = forA;
						}
						string message = stay ? "OnCollisionStay" : "OnCollisionEnter";
						QueueTo(messages, a, bodyOf[i], message, forA);
						QueueTo(messages, b, bodyOf[j], message, forB);
					}
				}
			}

			// ----- pairs that stopped touching (or whose collider was disabled, deactivated or destroyed) -----
			foreach (KeyValuePair<PairKey, PairState> pair in new List<KeyValuePair<PairKey, PairState>>(s_triggerPairs))
			{
				if (pair.Value.Step == s_step)
					continue;
				s_triggerPairs.Remove(pair.Key);
				Collider a = pair.Key.A, b = pair.Key.B;
				QueueTo(messages, a, null, "OnTriggerExit", b);
				QueueTo(messages, b, null, "OnTriggerExit", a);
			}
			foreach (KeyValuePair<PairKey, PairState> pair in new List<KeyValuePair<PairKey, PairState>>(s_collisionPairs))
			{
				if (pair.Value.Step == s_step)
					continue;
				s_collisionPairs.Remove(pair.Key);
				QueueTo(messages, pair.Key.A, null, "OnCollisionExit", pair.Value.ForA);
				QueueTo(messages, pair.Key.B, null, "OnCollisionExit", pair.Value.ForB);
			}

			foreach (KeyValuePair<string, object[]> m in messages)
			{
				GameObject go = (GameObject)m.Value[0];
				if (go != null && go.activeInHierarchy)
					go.SendMessage(m.Key, m.Value[1], SendMessageOptions.DontRequireReceiver);
			}
		}

		/// <summary>Queues a message for a collider's object and, when different, its rigidbody's object (as Unity does).</summary>
		static void QueueTo(List<KeyValuePair<string, object[]>> messages, Collider target, Rigidbody body, string message, object argument)
		{
			if (target == null)
				return;
			GameObject go = target.gameObject;
			if (body == null)
				body = target.attachedRigidbody;
			messages.Add(new KeyValuePair<string, object[]>(message, new object[] { go, argument }));
			if (body != null && !ReferenceEquals(body.gameObject, go))
				messages.Add(new KeyValuePair<string, object[]>(message, new object[] { body.gameObject, argument }));
		}

		static Vector3 VelocityOf(Collider c, Rigidbody body)
		{
			if (body != null)
				return body.isKinematic ? body.velocity : body.m_ImpactVelocity;
			CharacterController cc = c as CharacterController;
			return cc != null ? cc.velocity : Vector3.zero;
		}

		/// <summary>What "self" receives: the other collider, one contact at the closest point of the other's bounds to self's
		/// center, with the normal along the axis of least overlap, pointing from the other towards self.</summary>
		static Collision MakeCollision(Collider self, Rigidbody selfBody, Vector3 selfMin, Vector3 selfMax, Collider other, Rigidbody otherBody, Vector3 otherMin, Vector3 otherMax)
		{
			Vector3 selfCenter = (selfMin + selfMax) * 0.5f, otherCenter = (otherMin + otherMax) * 0.5f;
			Vector3 point = Clamp(selfCenter, otherMin, otherMax);
			int axis = 0;
			float least = float.PositiveInfinity;
			for (int k = 0; k < 3; k++)
			{
				float overlap = Math.Min(selfMax[k], otherMax[k]) - Math.Max(selfMin[k], otherMin[k]);
				if (overlap < least)
				{
					least = overlap;
					axis = k;
				}
			}
			Vector3 normal = Vector3.zero;
			normal[axis] = selfCenter[axis] >= otherCenter[axis] ? 1f : -1f;

			Collision collision = new Collision();
			collision.m_Collider = other;
			collision.m_Rigidbody = otherBody;
			collision.m_GameObject = otherBody != null ? otherBody.gameObject : other.gameObject;
			collision.m_Transform = otherBody != null ? otherBody.transform : other.transform;
			collision.m_RelativeVelocity = VelocityOf(other, otherBody) - VelocityOf(self, selfBody);
			collision.m_Contacts = new ContactPoint[] { new ContactPoint(point, normal, self, other) };
			return collision;
		}

		/// <summary>Gravity, forces, drag, constraints, then the move; a downward move stops on the top of a static
		/// non-trigger collider that the body was above.</summary>
		static void Integrate(Rigidbody body, float dt, List<Collider> colliders, Rigidbody[] bodyOf, Vector3[] mins, Vector3[] maxs)
		{
			if (body.m_SleepSteps > 0)
			{
				body.m_SleepSteps--;
				body.ClearPending();
				return;
			}

			Vector3 v = body.velocity, w = body.angularVelocity;
			if (body.useGravity)
				v += s_gravity * dt;
			v += body.m_PendingAcceleration * dt + body.m_PendingVelocityChange;
			w += body.m_PendingAngularAcceleration * dt + body.m_PendingAngularVelocityChange;
			body.ClearPending();
			v *= 1f / (1f + body.drag * dt);
			w *= 1f / (1f + body.angularDrag * dt);
			float maxW = body.maxAngularVelocity;
			if (maxW >= 0f && w.sqrMagnitude > maxW * maxW)
				w = w.normalized * maxW;

			RigidbodyConstraints k = body.constraints;
			if ((k & RigidbodyConstraints.FreezePositionX) != 0) v.x = 0f;
			if ((k & RigidbodyConstraints.FreezePositionY) != 0) v.y = 0f;
			if ((k & RigidbodyConstraints.FreezePositionZ) != 0) v.z = 0f;
			if ((k & RigidbodyConstraints.FreezeRotationX) != 0) w.x = 0f;
			if ((k & RigidbodyConstraints.FreezeRotationY) != 0) w.y = 0f;
			if ((k & RigidbodyConstraints.FreezeRotationZ) != 0) w.z = 0f;

			body.m_ImpactVelocity = v;
			Vector3 delta = v * dt;

			// This is the only response to contact: a falling body stops on top of a static
			// non-trigger collider. Bodies moving sideways or upward pass through everything, and
			// dynamic or kinematic bodies pass through each other. Unity's solver instead
			// separates every touching pair of non-trigger colliders and bounces or slides them.
			if (delta.y < 0f && body.detectCollisions)
			{
				float lift = 0f;
				bool landed = false;
				for (int i = 0; i < colliders.Count; i++)
				{
					if (!ReferenceEquals(bodyOf[i], body) || colliders[i].isTrigger)
						continue;
					Collider own = colliders[i];
					Vector3 min0 = mins[i], max0 = maxs[i];
					Vector3 min1 = min0 + delta, max1 = max0 + delta;
					for (int j = 0; j < colliders.Count; j++)
					{
						Collider other = colliders[j];
						if (bodyOf[j] != null || other.isTrigger)
							continue;
						Vector3 smin = mins[j], smax = maxs[j];
						float top = smax.y;
						if (min0.y < top - LandingTolerance || min1.y >= top)
							continue;
						if (!OverlapXZ(min1, max1, smin, smax) || IgnoresPair(own, other))
							continue;
						lift = Math.Max(lift, top - min1.y);
						landed = true;
					}
				}
				if (landed)
				{
					delta.y += lift;
					if (v.y < 0f)
						v.y = 0f;
				}
			}

			Transform t = body.transform;
			if (delta.sqrMagnitude > 0f)
				t.position = t.position + delta;
			float speed = w.magnitude;
			if (speed > 1e-6f)
				t.rotation = Quaternion.AngleAxis(speed * dt * Mathf.Rad2Deg, w / speed) * t.rotation;
			body.SetVelocitiesSilently(v, w);
		}
	}
}
