// Stand-in for the Unity engine (UnityEngine): GameObject, its components, active flags, tags, layers and messages.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public enum SendMessageOptions
	{
		RequireReceiver = 0,
		DontRequireReceiver = 1
	}

	public sealed class GameObject : Object
	{
		internal readonly List<Component> m_components = new List<Component>();
		readonly Transform m_transform;
		bool m_activeSelf = true;
		internal bool m_dontDestroyOnLoad;
		internal bool m_inScene;
		string m_tag = "Untagged";

		public GameObject() : this("New Game Object")
		{
		}

		public GameObject(string name) : this(name, true)
		{
		}

		internal GameObject(string name, bool inScene)
		{
			this.name = name;
			m_transform = new Transform();
			m_transform.m_gameObject = this;
			m_components.Add(m_transform);
			if (inScene)
				EngineHost.RegisterSceneObject(this);
		}

		public Transform transform { get { return m_transform; } }
		public GameObject gameObject { get { return this; } }
		/// <summary>
		/// Any int is kept here; Unity logs an error for a layer outside 0 to 31.
		/// </summary>
		public int layer { get; set; }

		public string tag
		{
			get { return m_tag; }
			// Any string is taken as a tag here, unlike Unity, which throws for a tag that is not
			// defined in the tag manager.
			set { m_tag = value; }
		}

		public bool CompareTag(string tag)
		{
			return m_tag == tag;
		}

		// ----- activation -----

		public bool activeSelf { get { return m_activeSelf; } }

		public bool activeInHierarchy
		{
			get
			{
				for (Transform t = m_transform; t != null; t = t.parent)
					if (!t.gameObject.m_activeSelf)
						return false;
				return true;
			}
		}

		public void SetActive(bool value)
		{
			if (value == m_activeSelf)
				return;
			bool wasActive = activeInHierarchy;
			m_activeSelf = value;
			if (wasActive != activeInHierarchy)
			{
				if (value)
					EngineHost.Activate(this);
				else
					EngineHost.Deactivate(this);
			}
		}

		internal void SetActiveSilently(bool value)
		{
			m_activeSelf = value;
		}

		// ----- components -----

		public Component AddComponent(Type componentType)
		{
			foreach (RequireComponent req in componentType.GetCustomAttributes(typeof(RequireComponent), true))
			{
				foreach (Type required in new Type[] { req.m_Type0, req.m_Type1, req.m_Type2 })
					if (required != null && GetComponent(required) == null)
						AddComponent(required);
			}
			Component c = AttachComponent(componentType);
			if (m_inScene && activeInHierarchy)
				EngineHost.Awaken(c);
			return c;
		}

		public Component AddComponent(string className)
		{
			Type type = EngineHost.FindType(className);
			if (type == null || !typeof(Component).IsAssignableFrom(type))
			{
				Debug.LogError("AddComponent: script '" + className + "' couldn't be found.");
				return null;
			}
			return AddComponent(type);
		}

		public T AddComponent<T>() where T : Component
		{
			return (T)AddComponent(typeof(T));
		}

		internal Component AttachComponent(Type componentType)
		{
			Component c = (Component)Activator.CreateInstance(componentType, true);
			c.m_gameObject = this;
			m_components.Add(c);
			return c;
		}

		public Component GetComponent(Type type)
		{
			foreach (Component c in m_components)
				if (type.IsInstanceOfType(c) && !c.m_destroyed)
					return c;
			return null;
		}

		public Component GetComponent(string type)
		{
			foreach (Component c in m_components)
				if ((c.GetType().Name == type || c.GetType().FullName == type) && !c.m_destroyed)
					return c;
			return null;
		}

		public T GetComponent<T>() where T : Component
		{
			return (T)GetComponent(typeof(T));
		}

		public Component[] GetComponents(Type type)
		{
			List<Component> result = new List<Component>();
			foreach (Component c in m_components)
				if (type.IsInstanceOfType(c) && !c.m_destroyed)
					result.Add(c);
			return result.ToArray();
		}

		public T[] GetComponents<T>() where T : Component
		{
			List<T> result = new List<T>();
			foreach (Component c in m_components)
				if (c is T && !c.m_destroyed)
					result.Add((T)c);
			return result.ToArray();
		}

		public Component GetComponentInChildren(Type type)
		{
			if (!activeInHierarchy)
				return null;
			Component c = GetComponent(type);
			if (c != null)
				return c;
			for (int i = 0; i < m_transform.childCount; i++)
			{
				c = m_transform.GetChild(i).gameObject.GetComponentInChildren(type);
				if (c != null)
					return c;
			}
			return null;
		}

		public T GetComponentInChildren<T>() where T : Component
		{
			return (T)GetComponentInChildren(typeof(T));
		}

		public Component[] GetComponentsInChildren(Type type, bool includeInactive = false)
		{
			List<Component> result = new List<Component>();
			CollectInChildren(type, includeInactive, result);
			return result.ToArray();
		}

		public T[] GetComponentsInChildren<T>() where T : Component
		{
			return GetComponentsInChildren<T>(false);
		}

		public T[] GetComponentsInChildren<T>(bool includeInactive) where T : Component
		{
			List<Component> found = new List<Component>();
			CollectInChildren(typeof(T), includeInactive, found);
			T[] result = new T[found.Count];
			for (int i = 0; i < found.Count; i++)
				result[i] = (T)found[i];
			return result;
		}

		void CollectInChildren(Type type, bool includeInactive, List<Component> result)
		{
			if (!includeInactive && !activeInHierarchy)
				return;
			foreach (Component c in m_components)
				if (type.IsInstanceOfType(c) && !c.m_destroyed)
					result.Add(c);
			for (int i = 0; i < m_transform.childCount; i++)
				m_transform.GetChild(i).gameObject.CollectInChildren(type, includeInactive, result);
		}

		public Rigidbody rigidbody { get { return GetComponent<Rigidbody>(); } }
		public Collider collider { get { return GetComponent<Collider>(); } }
		public Renderer renderer { get { return GetComponent<Renderer>(); } }

		// ----- messages -----

		public void SendMessage(string methodName)
		{
			SendMessage(methodName, null, SendMessageOptions.RequireReceiver);
		}

		public void SendMessage(string methodName, object value)
		{
			SendMessage(methodName, value, SendMessageOptions.RequireReceiver);
		}

		public void SendMessage(string methodName, object value, SendMessageOptions options)
		{
			bool received = false;
			foreach (Component c in m_components.ToArray())
				if (c is MonoBehaviour && !c.m_destroyed)
					received |= EngineHost.SendMessageTo((MonoBehaviour)c, methodName, value);
			if (!received && options == SendMessageOptions.RequireReceiver)
				Debug.LogError("SendMessage " + methodName + " has no receiver!");
		}

		public void SendMessageUpwards(string methodName, object value, SendMessageOptions options)
		{
			bool received = false;
			for (Transform t = m_transform; t != null; t = t.parent)
				foreach (Component c in t.gameObject.m_components.ToArray())
					if (c is MonoBehaviour && !c.m_destroyed)
						received |= EngineHost.SendMessageTo((MonoBehaviour)c, methodName, value);
			if (!received && options == SendMessageOptions.RequireReceiver)
				Debug.LogError("SendMessage " + methodName + " has no receiver!");
		}

		public void BroadcastMessage(string methodName, SendMessageOptions options)
		{
			BroadcastMessage(methodName, null, options);
		}

		public void BroadcastMessage(string methodName, object parameter, SendMessageOptions options)
		{
			List<MonoBehaviour> receivers = new List<MonoBehaviour>();
			foreach (Component c in GetComponentsInChildren(typeof(MonoBehaviour)))
				receivers.Add((MonoBehaviour)c);
			bool received = false;
			foreach (MonoBehaviour mb in receivers)
				received |= EngineHost.SendMessageTo(mb, methodName, parameter);
			if (!received && options == SendMessageOptions.RequireReceiver)
				Debug.LogError("BroadcastMessage " + methodName + " has no receiver!");
		}

		// ----- search -----

		public static GameObject Find(string name)
		{
			if (name.Contains("/"))
			{
				string[] parts = name.Trim('/').Split('/');
				foreach (GameObject go in EngineHost.SceneObjects)
				{
					if (go.m_destroyed || go.transform.parent != null || go.name != parts[0] || !go.activeInHierarchy)
						continue;
					Transform t = go.transform;
					for (int i = 1; i < parts.Length && t != null; i++)
						t = t.FindChild(parts[i]);
					if (t != null && t.gameObject.activeInHierarchy)
						return t.gameObject;
				}
				return null;
			}
			foreach (GameObject go in EngineHost.SceneObjects)
				if (!go.m_destroyed && go.name == name && go.activeInHierarchy)
					return go;
			return null;
		}
	}
}
