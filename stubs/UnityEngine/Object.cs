// Stand-in for the Unity engine (UnityEngine): the base Object, with Unity's "destroyed equals null",
// Instantiate as a clone of a GameObject tree, Destroy at the end of the frame and FindObjectsOfType.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	[Flags]
	public enum HideFlags
	{
		None = 0,
		HideInHierarchy = 1,
		HideInInspector = 2,
		DontSaveInEditor = 4,
		NotEditable = 8,
		DontSave = 52,
		HideAndDontSave = 61
	}

	public class Object
	{
		static int s_nextInstanceId;

		readonly int m_instanceId;
		string m_name = "";
		internal bool m_destroyed;
		internal bool m_destroyQueued;

		public Object()
		{
			// IDs here count up from 1 for every new object. Unity gives objects created at run
			// time negative IDs, so code that looks at the sign sees a difference.
			m_instanceId = ++s_nextInstanceId;
		}

		public virtual string name
		{
			get { return m_name; }
			set { m_name = value; }
		}

		public HideFlags hideFlags { get; set; }

		public int GetInstanceID()
		{
			return m_instanceId;
		}

		public override string ToString()
		{
			return name + " (" + GetType().FullName + ")";
		}

		public override bool Equals(object other)
		{
			Object o = other as Object;
			if (other != null && o == null)
				return false;
			return this == o;
		}

		public override int GetHashCode()
		{
			return m_instanceId;
		}

		static bool IsNull(Object o)
		{
			return ReferenceEquals(o, null) || o.m_destroyed;
		}

		public static implicit operator bool(Object o)
		{
			return !IsNull(o);
		}

		public static bool operator ==(Object a, Object b)
		{
			bool aNull = IsNull(a), bNull = IsNull(b);
			if (aNull || bNull)
				return aNull && bNull;
			return ReferenceEquals(a, b);
		}

		public static bool operator !=(Object a, Object b)
		{
			return !(a == b);
		}

		// ----- instantiation -----

		public static Object Instantiate(Object original)
		{
			GameObject go = original as GameObject;
			if (go == null && original is Component && !IsNull(original))
				go = ((Component)original).gameObject;
			if (go == null)
				return Instantiate(original, Vector3.zero, Quaternion.identity);
			return Instantiate(original, go.transform.position, go.transform.rotation);
		}

		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
		{
			if (IsNull(original))
				throw new ArgumentException("The Object you want to instantiate is null.");
			GameObject go = original as GameObject;
			Component comp = original as Component;
			if (go == null && comp != null)
				go = comp.gameObject;
			if (go == null)
				return CloneAsset(original);

			GameObject clone = InstanceCloner.Clone(go, null, position, rotation);
			if (comp != null)
				return clone.m_components[go.m_components.IndexOf(comp)];
			return clone;
		}

		static Object CloneAsset(Object original)
		{
			Object copy = (Object)Activator.CreateInstance(original.GetType(), true);
			InstanceCloner.CopyFields(original, copy, new Dictionary<object, object>());
			copy.name = original.name + "(Clone)";
			if (copy is ScriptableObject)
				EngineHost.RegisterScriptableObject((ScriptableObject)copy);
			return copy;
		}

		// ----- destruction -----

		public static void Destroy(Object obj)
		{
			Destroy(obj, 0f);
		}

		public static void Destroy(Object obj, float t)
		{
			if (IsNull(obj))
				return;
			if (obj is Transform)
			{
				Debug.LogError("Destroying the transform component is not allowed.");
				return;
			}
			EngineHost.QueueDestroy(obj, t);
		}

		public static void DestroyImmediate(Object obj)
		{
			if (IsNull(obj))
				return;
			EngineHost.DestroyNow(obj);
		}

		public static void DestroyObject(Object obj)
		{
			Destroy(obj);
		}

		public static void DontDestroyOnLoad(Object target)
		{
			GameObject go = target as GameObject;
			if (go == null && target is Component)
				go = ((Component)target).gameObject;
			if (go != null)
				go.transform.root.gameObject.m_dontDestroyOnLoad = true;
		}

		// ----- search -----

		public static Object FindObjectOfType(Type type)
		{
			Object[] found = FindObjectsOfType(type);
			return found.Length > 0 ? found[0] : null;
		}

		public static Object[] FindObjectsOfType(Type type)
		{
			List<Object> result = new List<Object>();
			if (typeof(ScriptableObject).IsAssignableFrom(type))
			{
				foreach (ScriptableObject so in EngineHost.ScriptableObjects)
					if (type.IsInstanceOfType(so) && !so.m_destroyed)
						result.Add(so);
				return TypedArray(type, result);
			}
			foreach (GameObject go in EngineHost.SceneObjects)
			{
				if (go.m_destroyed || !go.activeInHierarchy)
					continue;
				if (type.IsInstanceOfType(go))
					result.Add(go);
				foreach (Component c in go.m_components)
					if (type.IsInstanceOfType(c) && !c.m_destroyed)
						result.Add(c);
			}
			return TypedArray(type, result);
		}

		// Unity's array has the asked element type, so `FindObjectsOfType(typeof(X)) as X[]` works.
		static Object[] TypedArray(Type type, List<Object> found)
		{
			Object[] result = (Object[])Array.CreateInstance(type, found.Count);
			found.CopyTo(result);
			return result;
		}

		public static T FindObjectOfType<T>() where T : Object
		{
			return (T)FindObjectOfType(typeof(T));
		}

		public static T[] FindObjectsOfType<T>() where T : Object
		{
			Object[] found = FindObjectsOfType(typeof(T));
			T[] result = new T[found.Length];
			Array.Copy(found, result, found.Length);
			return result;
		}
	}

	// Copies a GameObject tree the way Instantiate does: the serialized fields of every component
	// are copied, and references into the copied tree are pointed at the copies.
	internal static class InstanceCloner
	{
		public static GameObject Clone(GameObject source, Transform parent, Vector3 localPosition, Quaternion localRotation)
		{
			Dictionary<object, object> map = new Dictionary<object, object>();
			GameObject clone = CreateTree(source, parent, map);
			clone.name = source.name + "(Clone)";
			clone.transform.localPosition = localPosition;
			clone.transform.localRotation = localRotation;
			foreach (KeyValuePair<object, object> pair in new List<KeyValuePair<object, object>>(map))
			{
				Component src = pair.Key as Component;
				if (src != null && !(src is Transform))
					CopyFields(src, pair.Value, map);
			}
			EngineHost.Activate(clone);
			return clone;
		}

		static GameObject CreateTree(GameObject source, Transform parent, Dictionary<object, object> map)
		{
			GameObject copy = new GameObject(source.name, false);
			map[source] = copy;
			map[source.transform] = copy.transform;
			copy.SetActiveSilently(source.activeSelf);
			copy.layer = source.layer;
			copy.tag = source.tag;
			copy.hideFlags = source.hideFlags;
			Transform t = copy.transform;
			t.SetParentSilently(parent);
			t.localPosition = source.transform.localPosition;
			t.localRotation = source.transform.localRotation;
			t.localScale = source.transform.localScale;
			foreach (Component c in source.m_components)
			{
				if (c is Transform || c.m_destroyed)
					continue;
				Component cc = copy.AttachComponent(c.GetType());
				if (c is Behaviour)
					((Behaviour)cc).SetEnabledSilently(((Behaviour)c).enabled);
				map[c] = cc;
			}
			for (int i = 0; i < source.transform.childCount; i++)
				CreateTree(source.transform.GetChild(i).gameObject, t, map);
			EngineHost.RegisterSceneObject(copy);
			return copy;
		}

		const BindingFlags Fields = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

		static bool IsSerialized(FieldInfo f)
		{
			if (f.IsStatic || f.IsInitOnly || f.IsLiteral || f.IsDefined(typeof(NonSerializedAttribute), false))
				return false;
			if (typeof(Delegate).IsAssignableFrom(f.FieldType))
				return false;
			return f.IsPublic || f.IsDefined(typeof(SerializeField), true);
		}

		public static void CopyFields(object source, object target, Dictionary<object, object> map)
		{
			for (Type type = source.GetType(); type != null && type != typeof(MonoBehaviour) && type != typeof(Behaviour)
				&& type != typeof(Component) && type != typeof(Object) && type != typeof(object); type = type.BaseType)
			{
				foreach (FieldInfo f in type.GetFields(Fields))
				{
					if (!IsSerialized(f))
						continue;
					f.SetValue(target, CopyValue(f.GetValue(source), map, 0));
				}
			}
		}

		static object CopyValue(object value, Dictionary<object, object> map, int depth)
		{
			if (value == null || value is string || value.GetType().IsPrimitive || value.GetType().IsEnum)
				return value;
			object mapped;
			if (value is Object)
				return map.TryGetValue(value, out mapped) ? mapped : value;
			if (depth > 8)
				return value;
			Type type = value.GetType();
			if (type.IsArray)
			{
				Array src = (Array)value;
				Array dst = Array.CreateInstance(type.GetElementType(), src.Length);
				for (int i = 0; i < src.Length; i++)
					dst.SetValue(CopyValue(src.GetValue(i), map, depth + 1), i);
				return dst;
			}
			if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
			{
				IList src = (IList)value;
				IList dst = (IList)Activator.CreateInstance(type);
				foreach (object item in src)
					dst.Add(CopyValue(item, map, depth + 1));
				return dst;
			}
			if (type.IsDefined(typeof(SerializableAttribute), false) && !type.IsValueType && !(value is Delegate)
				&& type.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null)
			{
				object copy = Activator.CreateInstance(type, true);
				for (Type t = type; t != null && t != typeof(object); t = t.BaseType)
					foreach (FieldInfo f in t.GetFields(Fields))
						if (IsSerialized(f))
							f.SetValue(copy, CopyValue(f.GetValue(value), map, depth + 1));
				return copy;
			}
			// A serialized field whose type none of the cases above handle (a Dictionary, for
			// instance) ends up sharing the source's reference. Unity does not serialize such
			// fields, so its clone keeps the value that its own initializer gave.
			return value;
		}
	}
}
