using UnityEngine;

namespace MIVIRO {
	/// <summary>
	/// Base class for common code for the Audio system.
	/// </summary>
	[RequireComponent(typeof(Collider))]
	public abstract class AudioTriggerBase : MonoBehaviour {
		public enum AabbFillType {
			None = 0,
			Fill = 1
		}

		#region Attributes

		private Collider m_collider;
		private AudioListener m_listener;

		#endregion

		#region Tools
		/* http://forum.unity3d.com/threads/32954/#post-1262037 */
		protected static Bounds AdjustBounds(Bounds bounds, Vector3 delta)
		{
			// The delta applies to each side, so the size changes by twice the delta.
			var newMin = bounds.min - delta;
			var newMax = bounds.max + delta;

			// Make sure Min <= Max. If Min > Max, a strange thing will happen:
			// Min and Max will be swapped, and the delta will be applied the other way:
			// Min grows and Max shrinks.
			if (newMin.x > newMax.x) {
				// Collapses a shrunk-past-zero axis to its midpoint. With min 0, max 2 and a delta
				// of -3, the ends become 3 and -1, so both are set to 1.
				newMin.x = newMax.x = (newMin.x + newMax.x) / 2;
			}

			if (newMin.y > newMax.y) {
				newMin.y = newMax.y = (newMin.y + newMax.y) / 2;
			}

			if (newMin.z > newMax.z) {
				newMin.z = newMax.z = (newMin.z + newMax.z) / 2;
			}

			// Rebuilt from the centre and the full size.
			return new Bounds((newMin+newMax)*0.5f, newMax-newMin);
		}

		/* http://answers.unity3d.com/questions/62644/distance-between-a-point-and-a-mesh.html#answer-489439 */
		protected static Vector3 ClosestPointOnAabb(Vector3 point, Bounds aabb)
		{
			Vector3 result = point;
			// A point already inside the box comes back unchanged.
			result.x = Mathf.Clamp(result.x, aabb.min.x, aabb.max.x);
			result.y = Mathf.Clamp(result.y, aabb.min.y, aabb.max.y);
			result.z = Mathf.Clamp(result.z, aabb.min.z, aabb.max.z);
    			return result;
		}
		#endregion

		#region Properties

		protected Collider Collider {
			get { return m_collider; }
			private set { m_collider = value; }
			
		}

		protected AudioListener Listener {
			get { return m_listener; }
			private set { m_listener = value; }
		}
		#endregion

		#region MonoBehaviour
		protected virtual void Awake()
		{
			// get collider
			Collider = gameObject.GetComponent<Collider>();
			// Subclasses rely on Collider, and RequireComponent keeps one on the object.
			DebugTools.Assert(Collider != null, "AudioTriggerBase.Awake - m_collider is null!");
		}

		protected virtual void OnDestroy()
		{
			// shutdown remaining coroutines
			StopAllCoroutines();

			// clean inner references
			Collider = null;
			Listener = null;
		}

		protected virtual void OnTriggerEnter(Collider other)
		{
			// is listener?
			var listener = other.gameObject.GetComponent<AudioListener>();
			if (listener != null) {
				// we have a listener, is inside!!!
				Listener = listener;
			} else {
				Logging.LogInEditor("AudioTriggerBase.OnTriggerEnter - a non-AudioListener GameObject named [" + other.gameObject.name + "] has entered an AudioTrigger GameObject named [" + gameObject.name + "]!");
			}
		}

		protected virtual void OnTriggerExit(Collider other)
		{
			// is listener?
			var listener = other.gameObject.GetComponent<AudioListener>();
			if (listener != null) {
				// we have a listener, is outside
				Listener = null;
			} else {
				Logging.LogInEditor("AudioTriggerBase.OnTriggerExit - a non-AudioListener GameObject named [" + other.gameObject.name + "] has exited an AudioTrigger GameObject named [" + gameObject.name + "]!");
			}
		}
		#endregion
	}
}
