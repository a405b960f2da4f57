using System.Globalization;
using System.Text;

/// <summary>
/// String conversions used by the data loaders, the console and the profile files
/// </summary>
public static class StringUtils
{
	public static int StringToInteger(string str)
	{
		return StringToInteger(str, 0);
	}

	/// <summary>
	/// The integer in str, or defaultValue when str is not one
	/// </summary>
	public static int StringToInteger(string str, int defaultValue)
	{
		int value;
		if (str != null && int.TryParse(str.Trim(), NumberStyles.Integer, CultureInfo.InvariantCulture, out value))
		{
			return value;
		}
		return defaultValue;
	}

	/// <summary>
	/// The number in str, or defaultValue when str is not one
	/// </summary>
	public static float StringToFloat(string str, float defaultValue)
	{
		float value;
		if (str != null && float.TryParse(str.Trim(), NumberStyles.Float, CultureInfo.InvariantCulture, out value))
		{
			return value;
		}
		return defaultValue;
	}

	public static byte[] StringToASCIIBytes(string str)
	{
		return Encoding.ASCII.GetBytes(str);
	}

	public static byte[] StringToBytes(string str)
	{
		return Encoding.UTF8.GetBytes(str);
	}

	/// <summary>
	/// XORs each character of str with the key, repeated; applying it twice gives str back
	/// </summary>
	public static string TransformXor(string str, string key)
	{
		StringBuilder result = new StringBuilder(str.Length);
		for (int i = 0; i < str.Length; i++)
		{
			result.Append((char)(str[i] ^ key[i % key.Length]));
		}
		return result.ToString();
	}
}
