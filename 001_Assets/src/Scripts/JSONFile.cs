/*
 * Builds a JSON object in memory and writes it pretty-printed to a file, or reads resource text
 * and hands each top-level member of a JSON object to a callback. CreateEntry adds a new empty
 * object under the key ENTRY and returns it for filling.
 */
using System;
using System.IO;
using UnityEngine;

public class JSONFile {
	
	private JSONObject m_root;
	
	public JSONFile() {
		m_root = new JSONObject(JSONObject.Type.OBJECT);
	}
	
	public JSONObject CreateEntry() {
		JSONObject obj = new JSONObject(JSONObject.Type.OBJECT);
		m_root.AddField("ENTRY", obj);
		return obj;
	}
	
	public bool Save(string filename) {
		try {
			using (StreamWriter outfile = new StreamWriter(filename)) {
					outfile.Write(m_root.Print(true));
					return true;
			}
		} catch (System.Exception e) {
			Logging.Log(string.Empty + e);
		}
		return false;
	}
	
	public delegate void JSONObjectCallback(JSONObject obj);
	public delegate void JSONObjectSuccessfulReadCallback();	
	
	public bool Load(string filename, JSONObjectSuccessfulReadCallback read, JSONObjectCallback fn) {
		try {
			string input = FileSystem.LoadResourceText(filename);

			// read is called once, before parsing, and only for non-empty text; empty text still
			// makes Load return true.
			if (input.Length > 0) {
				read();
				var json = new JSONObject(input);
				if (json == null) {
					Logging.LogError("[JSONFile] - failed to parse JSON file...");
				}
				switch (json.type) {
					case JSONObject.Type.OBJECT:
						for (int i = 0; i < json.list.Count; i++) {
							var obj = json.list[i];
							fn(obj);
						}
					break;
				}
			}
			return true;
		} catch (System.Exception e) {
			Logging.LogError(string.Empty + e);
		}
		return false;
	}
}
