using UnityEngine;

/// <summary>
/// Lets a plain object (a GameSystem, an AI) draw a debug GUI: a component on a hidden GameObject
/// that forwards Unity's OnGUI to the IMonoBehaviourProxy it was given.
/// </summary>
public class MonoBehaviourProxy : MonoBehaviour
{
	private IMonoBehaviourProxy m_object;

	public static MonoBehaviourProxy Create()
	{
		GameObject go = new GameObject("MonoBehaviourProxy");
		go.hideFlags = HideFlags.HideAndDontSave;
		return go.AddComponent<MonoBehaviourProxy>();
	}

	public static void Destroy(MonoBehaviourProxy proxy)
	{
		if (proxy != null)
		{
			proxy.m_object = null;
			Object.Destroy(proxy.gameObject);
		}
	}

	public void SetObject(IMonoBehaviourProxy obj)
	{
		m_object = obj;
	}

	void OnGUI()
	{
		if (m_object != null)
		{
			m_object.OnGUIProxy();
		}
	}
}
