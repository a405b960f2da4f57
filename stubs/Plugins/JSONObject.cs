// Stands in for JSONObject (the "JSONObject" JSON library for Unity): a JSON value tree that keeps the keys of an
// object in order, duplicates included (the game's JSONFile writes and reads back many "ENTRY" fields in one object).
// Reading goes through .NET's System.Text.Json Utf8JsonReader; printing escapes strings so that they read back the same.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using System.Text.Json;

public class JSONObject
{
	public enum Type
	{
		NULL,
		STRING,
		NUMBER,
		OBJECT,
		ARRAY,
		BOOL,
		/// <summary>Already printed JSON kept in <c>str</c>, printed as it is.</summary>
		BAKED,
	}

	const int MaxDepth = 512;

	public Type type = Type.NULL;
	/// <summary>The values of an object or an array, in order.</summary>
	public List<JSONObject> list = new List<JSONObject>();
	/// <summary>The keys of an object, one per value of <c>list</c>, in order (a key may repeat).</summary>
	public List<string> keys = new List<string>();
	public string str;
	/// <summary>A number's value.</summary>
	public float n;
	/// <summary>A whole number's value, exact (used when <c>useInt</c>).</summary>
	public long i;
	/// <summary>True when the number is whole and is printed without a decimal point.</summary>
	public bool useInt;
	public bool b;

	public JSONObject()
	{
	}

	public JSONObject(Type t)
	{
		type = t;
	}

	public JSONObject(bool value)
	{
		type = Type.BOOL;
		b = value;
	}

	public JSONObject(float value)
	{
		type = Type.NUMBER;
		n = value;
	}

	public JSONObject(int value)
	{
		SetInteger(value);
	}

	public JSONObject(long value)
	{
		SetInteger(value);
	}

	/// <summary>Parses the JSON text; text that is not JSON gives a NULL object.</summary>
	public JSONObject(string json)
	{
		Parse(json);
	}

	void SetInteger(long value)
	{
		type = Type.NUMBER;
		i = value;
		n = value;
		useInt = true;
	}

	// ----- factories -----

	/// <summary>A string value (the string constructor parses JSON instead).</summary>
	public static JSONObject CreateStringObject(string value)
	{
		JSONObject o = new JSONObject();
		if (value == null)
		{
			return o;
		}
		o.type = Type.STRING;
		o.str = value;
		return o;
	}

	// ----- arrays -----

	/// <summary>Appends a value. An array (or a NULL object, which becomes an array) gets it as its next element;
	/// an object merges the fields of an object value (any other value goes under the key "").</summary>
	public void Add(JSONObject value)
	{
		if (value == null)
		{
			return;
		}
		// On an object the library turns it into an array and appends; this stub keeps it an
		// object and merges the value's fields.
		if (type == Type.OBJECT)
		{
			if (value.type == Type.OBJECT)
			{
				for (int k = 0; k < value.list.Count; k++)
				{
					keys.Add(value.keys[k]);
					list.Add(value.list[k]);
				}
			}
			else
			{
				keys.Add(string.Empty);
				list.Add(value);
			}
			return;
		}
		if (type != Type.ARRAY)
		{
			type = Type.ARRAY;
			keys.Clear();
			list.Clear();
		}
		list.Add(value);
	}

	// ----- objects -----

	/// <summary>Adds a field at the end, even when the key is there already. A non-object becomes an object.</summary>
	public void AddField(string name, JSONObject value)
	{
		if (type != Type.OBJECT)
		{
			Type was = type;
			type = Type.OBJECT;
			keys.Clear();
			if (was == Type.ARRAY)
			{
				for (int k = 0; k < list.Count; k++)
				{
					keys.Add(k.ToString(CultureInfo.InvariantCulture));
				}
			}
			else
			{
				list.Clear();
			}
		}
		keys.Add(name ?? string.Empty);
		// A null value is stored here as a NULL field; the library skips the whole call when the
		// value is null.
		list.Add(value ?? new JSONObject());
	}

	public void AddField(string name, string value) { AddField(name, CreateStringObject(value)); }
	public void AddField(string name, bool value) { AddField(name, new JSONObject(value)); }
	public void AddField(string name, int value) { AddField(name, new JSONObject(value)); }
	public void AddField(string name, float value) { AddField(name, new JSONObject(value)); }

	static JSONObject FromObject(object value)
	{
		if (value == null)
		{
			return new JSONObject();
		}
		JSONObject jo = value as JSONObject;
		if (jo != null)
		{
			return jo;
		}
		if (value is string)
		{
			return CreateStringObject((string)value);
		}
		if (value is bool)
		{
			return new JSONObject((bool)value);
		}
		if (value is Enum)
		{
			return new JSONObject(Convert.ToInt64(value, CultureInfo.InvariantCulture));
		}
		if (value is sbyte || value is byte || value is short || value is ushort || value is int || value is uint || value is long)
		{
			return new JSONObject(Convert.ToInt64(value, CultureInfo.InvariantCulture));
		}
		if (value is ulong || value is float || value is double || value is decimal)
		{
			return new JSONObject(Convert.ToSingle(value, CultureInfo.InvariantCulture));
		}
		return CreateStringObject(Convert.ToString(value, CultureInfo.InvariantCulture));
	}

	/// <summary>Replaces the first field of that name, or adds it.</summary>
	public void SetField(string name, JSONObject value)
	{
		// The library removes the old field and adds the new one at the end; this stub replaces it
		// in place, so the order of keys is kept.
		int index = type == Type.OBJECT ? keys.IndexOf(name) : -1;
		if (index >= 0)
		{
			list[index] = value ?? new JSONObject();
			return;
		}
		AddField(name, value);
	}

	/// <summary>The first value under that key, or null.</summary>
	public JSONObject GetField(string name)
	{
		if (type != Type.OBJECT)
		{
			return null;
		}
		int index = keys.IndexOf(name);
		return index >= 0 ? list[index] : null;
	}

	/// <summary>Sets field to the field's text when the field is there (not null); true when it was.</summary>
	public bool GetField(ref string field, string name)
	{
		JSONObject o = GetField(name);
		if (o == null || o.type == Type.NULL)
		{
			return false;
		}
		field = o.type == Type.STRING ? o.str : o.Print();
		return true;
	}

	public bool GetField(ref bool field, string name)
	{
		JSONObject o = GetField(name);
		if (o == null)
		{
			return false;
		}
		// The library reads the b field whatever the type; this stub also turns numbers (non-zero
		// is true) and true/false text into a bool.
		switch (o.type)
		{
			case Type.BOOL:
				field = o.b;
				return true;
			case Type.NUMBER:
				field = o.AsDouble() != 0.0;
				return true;
			case Type.STRING:
				bool parsed;
				if (bool.TryParse(o.str, out parsed))
				{
					field = parsed;
					return true;
				}
				return false;
			default:
				return false;
		}
	}

	public bool GetField(ref double field, string name)
	{
		JSONObject o = GetField(name);
		double d;
		if (o == null || !o.TryGetDouble(out d))
		{
			return false;
		}
		field = d;
		return true;
	}

	public bool GetField(ref float field, string name)
	{
		double d = 0.0;
		if (!GetField(ref d, name))
		{
			return false;
		}
		field = (float)d;
		return true;
	}

	public bool GetField(ref int field, string name)
	{
		double d = 0.0;
		if (!GetField(ref d, name))
		{
			return false;
		}
		field = (int)d;
		return true;
	}

	public bool GetField(ref uint field, string name)
	{
		double d = 0.0;
		if (!GetField(ref d, name) || d < 0.0)
		{
			return false;
		}
		field = (uint)d;
		return true;
	}

	double AsDouble()
	{
		return useInt ? i : n;
	}

	bool TryGetDouble(out double d)
	{
		d = 0.0;
		if (type == Type.NUMBER)
		{
			d = AsDouble();
			return true;
		}
		if (type == Type.STRING)
		{
			return double.TryParse(str, NumberStyles.Float, CultureInfo.InvariantCulture, out d);
		}
		return false;
	}

	/// <summary>get: the first value under the key (or null); set: replaces the first one, or adds the field.</summary>
	public JSONObject this[string name]
	{
		get { return GetField(name); }
		set { SetField(name, value); }
	}

	// ----- parsing -----

	void Parse(string json)
	{
		type = Type.NULL;
		keys.Clear();
		list.Clear();
		if (string.IsNullOrEmpty(json))
		{
			return;
		}
		string text = json.Length > 0 && json[0] == '\uFEFF' ? json.Substring(1) : json;
		if (text.Trim().Length == 0)
		{
			return;
		}
		JsonReaderOptions options = new JsonReaderOptions();
		options.CommentHandling = JsonCommentHandling.Skip;
		options.AllowTrailingCommas = true;
		options.MaxDepth = MaxDepth;
		try
		{
			Utf8JsonReader reader = new Utf8JsonReader(Encoding.UTF8.GetBytes(text), options);
			if (!reader.Read())
			{
				return;
			}
			JSONObject parsed = ReadValue(ref reader);
			CopyFrom(parsed);
		}
		catch (JsonException e)
		{
			UnityEngine.Debug.LogWarning("JSONObject: not JSON (" + e.Message + ")");
			type = Type.NULL;
			keys.Clear();
			list.Clear();
		}
	}

	void CopyFrom(JSONObject other)
	{
		type = other.type;
		list = other.list;
		keys = other.keys;
		str = other.str;
		n = other.n;
		i = other.i;
		useInt = other.useInt;
		b = other.b;
	}

	static JSONObject ReadValue(ref Utf8JsonReader reader)
	{
		switch (reader.TokenType)
		{
			case JsonTokenType.StartObject:
			{
				JSONObject o = new JSONObject(Type.OBJECT);
				while (reader.Read() && reader.TokenType != JsonTokenType.EndObject)
				{
					string key = reader.GetString();
					reader.Read();
					o.keys.Add(key);
					o.list.Add(ReadValue(ref reader));
				}
				return o;
			}
			case JsonTokenType.StartArray:
			{
				JSONObject a = new JSONObject(Type.ARRAY);
				while (reader.Read() && reader.TokenType != JsonTokenType.EndArray)
				{
					a.list.Add(ReadValue(ref reader));
				}
				return a;
			}
			case JsonTokenType.String:
				return CreateStringObject(reader.GetString());
			case JsonTokenType.Number:
			{
				long whole;
				if (reader.TryGetInt64(out whole))
				{
					return new JSONObject(whole);
				}
				return new JSONObject((float)reader.GetDouble());
			}
			case JsonTokenType.True:
				return new JSONObject(true);
			case JsonTokenType.False:
				return new JSONObject(false);
			default:
				return new JSONObject(Type.NULL);
		}
	}

	// ----- printing -----

	public string Print()
	{
		return Print(false);
	}

	/// <summary>The JSON text; pretty puts each field and element on its own line, indented with tabs.</summary>
	public string Print(bool pretty)
	{
		StringBuilder sb = new StringBuilder();
		Write(sb, 0, pretty);
		return sb.ToString();
	}

	public override string ToString()
	{
		return Print();
	}

	void Write(StringBuilder sb, int depth, bool pretty)
	{
		switch (type)
		{
			case Type.STRING:
				WriteString(sb, str);
				break;
			case Type.NUMBER:
				WriteNumber(sb);
				break;
			case Type.BOOL:
				sb.Append(b ? "true" : "false");
				break;
			case Type.BAKED:
				sb.Append(str);
				break;
			case Type.OBJECT:
			case Type.ARRAY:
				WriteContainer(sb, depth, pretty);
				break;
			default:
				sb.Append("null");
				break;
		}
	}

	void WriteContainer(StringBuilder sb, int depth, bool pretty)
	{
		bool isObject = type == Type.OBJECT;
		sb.Append(isObject ? '{' : '[');
		if (list.Count > 0)
		{
			for (int k = 0; k < list.Count; k++)
			{
				if (k > 0)
				{
					sb.Append(',');
				}
				if (pretty)
				{
					sb.Append('\n');
					sb.Append('\t', depth + 1);
				}
				if (isObject)
				{
					WriteString(sb, k < keys.Count ? keys[k] : string.Empty);
					sb.Append(pretty ? ": " : ":");
				}
				JSONObject value = list[k];
				if (value == null)
				{
					sb.Append("null");
				}
				else
				{
					value.Write(sb, depth + 1, pretty);
				}
			}
			if (pretty)
			{
				sb.Append('\n');
				sb.Append('\t', depth);
			}
		}
		sb.Append(isObject ? '}' : ']');
	}

	void WriteNumber(StringBuilder sb)
	{
		if (useInt)
		{
			sb.Append(i.ToString(CultureInfo.InvariantCulture));
			return;
		}
		if (float.IsNaN(n) || float.IsInfinity(n))
		{
			sb.Append("null");
			return;
		}
		sb.Append(n.ToString("R", CultureInfo.InvariantCulture));
	}

	static void WriteString(StringBuilder sb, string s)
	{
		// The library prints str between quotes as it stands; this stub escapes it, and the reader
		// unescapes it again.
		sb.Append('"');
		if (s != null)
		{
			foreach (char c in s)
			{
				switch (c)
				{
					case '"': sb.Append("\\\""); break;
					case '\\': sb.Append("\\\\"); break;
					case '\b': sb.Append("\\b"); break;
					case '\f': sb.Append("\\f"); break;
					case '\n': sb.Append("\\n"); break;
					case '\r': sb.Append("\\r"); break;
					case '\t': sb.Append("\\t"); break;
					default:
						if (c < ' ' || c == '\u2028' || c == '\u2029')
						{
							sb.Append("\\u");
							sb.Append(((int)c).ToString("x4", CultureInfo.InvariantCulture));
						}
						else
						{
							sb.Append(c);
						}
						break;
				}
			}
		}
		sb.Append('"');
	}
}
