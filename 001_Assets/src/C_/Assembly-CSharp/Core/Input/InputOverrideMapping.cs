/*
 * Reads one JSON override file into device-name fragments, key remaps, axis-index remaps and a
 * Y-invert flag. Load gives JSONFile two callbacks. DataFileOpened runs Reset, and
 * HandleJSONObject handles each object, which may add to any or all of those collections. The
 * constructor leaves the collections null, so objects can only be handled after Reset has run.
 */
using System.Collections.Generic;
using UnityEngine;

namespace MIVIRO
{
	public class InputOverrideMapping
	{
		public List<string> m_names;

		public Dictionary<KeyCode, KeyCode> m_mapping;

		public Dictionary<int, int> m_axisMapping;

		public bool m_invertY;

		public InputOverrideMapping()
		{
		}

		private void Reset()
		{
			this.m_names = new List<string>();
			this.m_mapping = new Dictionary<KeyCode, KeyCode>();
			this.m_axisMapping = new Dictionary<int, int>();
			this.m_invertY = false;
		}

		public bool Load(string filename)
		{
			JSONFile jsonfile = new JSONFile();
			return jsonfile.Load(filename, new JSONFile.JSONObjectSuccessfulReadCallback(this.DataFileOpened), new JSONFile.JSONObjectCallback(this.HandleJSONObject));
		}

		private void DataFileOpened()
		{
			this.Reset();
		}

		private void HandleJSONObject(JSONObject obj)
		{
			string @string = JSONUtil.GetString(obj, "NAME", string.Empty);
			if (@string.Length > 0)
			{
				this.m_names.Add(@string);
			}
			string string2 = JSONUtil.GetString(obj, "OLD", string.Empty);
			string string3 = JSONUtil.GetString(obj, "NEW", string.Empty);
			if (string2.Length > 0 && string3.Length > 0)
			{
				KeyCode old = KeyCodeUtils.ConvertStringToKeyCode(string2);
				KeyCode @new = KeyCodeUtils.ConvertStringToKeyCode(string3);
				// A second object remapping the same OLD key makes Dictionary.Add throw
				// ArgumentException. The same holds for a repeated OLDAXIS.
				this.m_mapping.Add(old, @new);
			}
			string string4 = JSONUtil.GetString(obj, "OLDAXIS", string.Empty);
			string string5 = JSONUtil.GetString(obj, "NEWAXIS", string.Empty);
			if (string4.Length > 0 && string5.Length > 0)
			{
				int @int = StringUtils.StringToInteger(string4, 0);
				int int2 = StringUtils.StringToInteger(string5, 0);
				this.m_axisMapping.Add(@int, int2);
			}
			// Only ever sets the flag, so one INVERTY true anywhere in the file wins.
			bool @bool = JSONUtil.GetBool(obj, "INVERTY", false);
			if (@bool)
			{
				this.m_invertY = true;
			}
		}
	}
}
