/// <summary>
/// Reads typed fields of a JSONObject record, with a default when the field is missing or of the wrong kind
/// </summary>
public static class JSONUtil
{
	public static string GetString(JSONObject obj, string key, string defaultValue)
	{
		string value = defaultValue;
		if (!obj.GetField(ref value, key))
		{
			return defaultValue;
		}
		return value;
	}

	public static bool GetBool(JSONObject obj, string key)
	{
		return GetBool(obj, key, false);
	}

	public static bool GetBool(JSONObject obj, string key, bool defaultValue)
	{
		bool value = defaultValue;
		if (!obj.GetField(ref value, key))
		{
			return defaultValue;
		}
		return value;
	}

	public static int GetInt(JSONObject obj, string key)
	{
		int value = 0;
		if (!obj.GetField(ref value, key))
		{
			return 0;
		}
		return value;
	}

	public static float GetFloat(JSONObject obj, string key)
	{
		float value = 0.0f;
		if (!obj.GetField(ref value, key))
		{
			return 0.0f;
		}
		return value;
	}
}
