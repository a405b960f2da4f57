using System;

/// <summary>
/// Plain (non-MonoBehaviour) singleton: the one T is created on first use.
/// </summary>
public class Singleton<T> where T : class
{
	private static T s_instance;

	public static T Instance
	{
		get
		{
			if (s_instance == null)
			{
				s_instance = (T)Activator.CreateInstance(typeof(T), true);
			}
			return s_instance;
		}
	}
}
