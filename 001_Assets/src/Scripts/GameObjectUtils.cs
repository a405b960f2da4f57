using UnityEngine;
using System;
using System.Reflection;
using System.IO;

/// <summary>
/// Static helpers for finding components up the hierarchy, copying component values between objects
/// by reflection, and dumping the scene to a text file.
/// </summary>
public class GameObjectUtils {

	public GameObjectUtils() {}

	/// <summary>
	/// Checks obj itself first, then each parent in turn, so the nearest T wins. Returns null when
	/// obj is null or no ancestor has a T.
	/// </summary>
	public static T GetComponentInParents<T>(Transform obj) where T : Component {
		if (obj == null) {
			return null;
		}

		while (obj != null) {
			T t = obj.GetComponent<T>();
			if (t != null) {
				return t;
			}

			obj = obj.parent;
		}

		return null;
	}

	/// <summary>
	/// Copies T's public fields and public properties from source onto obj's existing T. Does
	/// nothing unless both objects exist and obj already has a T. If source has no T, obj's T is
	/// destroyed.
	/// </summary>
	public static void CopyComponent<T>(GameObject obj, GameObject source) where T : Component {
		// Have to have both objects to copy
		if (obj == null) {
			return;
		}
		if (source == null) {
			return;
		}
		var dst = obj.GetComponent<T>();
		var src = source.GetComponent<T>();
		// Check to make sure there is a dest component to copy (this allows conditional copying if the component is optional)
		if (dst == null) {
			return;
		}
		// If the source doesn't have the component that to copy than destroy the destination component wherever that may be.
		if (src == null) {
			UnityEngine.Object.Destroy(dst);
			return;
		}
		// Copy the values
		if( dst as Behaviour && src as Behaviour ) {
			Behaviour behSource = src as Behaviour;
			if( false == behSource.enabled ) {
				Behaviour behDst = dst as Behaviour;
				behDst.enabled = false;
			}
		}
		// Each field is copied in its own try, so one failing field is logged and the rest still
		// copy.
		FieldInfo[] fields = src.GetType().GetFields();
		foreach (var field in fields) {
			try {
				field.SetValue(dst, field.GetValue(src));
			} catch( System.Exception e ) {
				Logging.Log( string.Empty + e );
			}
		}
		PropertyInfo[] props = src.GetType().GetProperties();
		foreach (var prop in props) {
			try {
				// A property that cannot be read or set throws here. The catch logs it and moves
				// on to the next property.
				prop.SetValue(dst, prop.GetValue(src, null), null);
			} catch (System.Exception e) {
				Logging.Log(e.ToString());
			}
		}
	}

	/// <summary>
	/// Same as CopyComponent, but copies public fields only and leaves properties untouched.
	/// </summary>
	public static void CopyComponentValues<T>(GameObject obj, GameObject source) where T : Component {
		// Have to have both objects to copy
		if (obj == null) {
			return;
		}
		if (source == null) {
			return;
		}
		var dst = obj.GetComponent<T>();
		var src = source.GetComponent<T>();
		// Check to make sure there is a dest component to copy (this allows conditional copying if the component is optional)
		if (dst == null) {
			return;
		}
		// If the source doesn't have the component that to copy than destroy the destination component wherever that may be.
		if (src == null) {
			UnityEngine.Object.Destroy(dst);
			return;
		}
		// Copy the values
		if( dst as Behaviour && src as Behaviour ) {
			Behaviour behSource = src as Behaviour;
			if( false == behSource.enabled ) {
				Behaviour behDst = dst as Behaviour;
				behDst.enabled = false;
			}
		}
		FieldInfo[] fields = src.GetType().GetFields();
		foreach (var field in fields) {
			try {
				field.SetValue(dst, field.GetValue(src));
			} catch( System.Exception e ) {
				Logging.Log( string.Empty + e );
			}
		}
	}

	/// <summary>
	/// Copies only the property whose name matches propertyName, ignoring case. Unlike the other
	/// copy methods, a missing source component leaves the destination in place.
	/// </summary>
	public static void CopyComponentPropertyValue<T>(string propertyName, GameObject obj, GameObject source) where T : Component {
		// Have to have both objects to copy
		if (obj == null) {
			return;
		}
		if (source == null) {
			return;
		}
		var dst = obj.GetComponent<T>();
		var src = source.GetComponent<T>();
		// Check to make sure there is a dest component to copy (this allows conditional copying if the component is optional)
		if (dst == null) {
			return;
		}
		if( src == null )
		{
			return;
		}
		PropertyInfo[] props = src.GetType().GetProperties();
		foreach (var prop in props) {
			try {
				// The case-insensitive compare means "Enabled" and "enabled" both match.
				if( string.Compare( prop.Name, propertyName, true ) == 0 )
					prop.SetValue(dst, prop.GetValue(src, null), null);
			} catch (System.Exception e) {
				Logging.Log(e.ToString());
			}
		}
	}

	/// <summary>
	/// Uses the first U found on each object or its descendants, then copies T between the objects
	/// holding those U's. Logs an error and stops if either side has no U.
	/// </summary>
	public static void CopyComponentPropertyValueInChild<T, U>(string propertyName, GameObject dst, GameObject source ) where T : Component where U : Component {
		// Have to have both objects to copy
		if( dst == null ) {
			return;
		}
		if( source == null ) {
			return;
		}
		Component dstComp = dst.GetComponentInChildren<U>();
		if( dstComp == null ) {
			Logging.LogError("Could not find component " + typeof(U).ToString() + " in destination object!" );
			return;
		}
		Component srcComp = source.GetComponentInChildren<U>();
		if( srcComp == null ) {
			Logging.LogError("Could not find component " + typeof(U).ToString() + " in source object!" );
			return;
		}
		CopyComponentPropertyValue<T>( propertyName, dstComp.gameObject, srcComp.gameObject );
	}

	public static void CopyComponentValuesInChild<T, U>(GameObject dst, GameObject src ) where T : Component where U : Component {
		// Have to have both objects to copy
		if( dst == null ) {
			return;
		}
		if( src == null ) {
			return;
		}
		Component dstComp = dst.GetComponentInChildren<U>();
		if( dstComp == null ) {
			Logging.LogError("Could not find component " + typeof(U).ToString() + " in destination object!" );
			return;
		}
		Component srcComp = src.GetComponentInChildren<U>();
		if( srcComp == null ) {
			Logging.LogError("Could not find component " + typeof(U).ToString() + " in source object!" );
			return;
		}
		CopyComponentValues<T>(dstComp.gameObject, srcComp.gameObject);
	}

	/// <summary>
	/// Writes every GameObject found, with each component and all its instance fields including
	/// non-public ones, to filename. An existing file is overwritten.
	/// </summary>
	public static void DumpObjectsToFile(string filename) {
		GameObject[] objects = UnityEngine.Object.FindObjectsOfType(typeof (GameObject)) as GameObject[];
		System.Text.StringBuilder builder = new System.Text.StringBuilder();
		builder.Append(objects.Length + " active objects...").Append("\n");
		int objIndex = 0;
		foreach (var obj in objects) {
			builder.Append("[" + objIndex + "]-------------------------------").Append("\n");
			builder.Append(obj.name + " Pos: " + obj.transform.position.ToString()).Append("\n");
			Component[] components = obj.GetComponents<Component>();
			foreach (var comp in components) {
				string enabled = string.Empty;
				if( comp as Behaviour ) {
					Behaviour behaviour = comp as Behaviour;
					if( behaviour.enabled ) {
						enabled = " - Enabled";
					}else{
						enabled = " - Disabled";
					}
				}
				if( comp != null && comp.GetType() != null ) {
					builder.Append("  [" + comp.GetType().ToString() + "]" + enabled ).Append("\n");
					foreach (var field in comp.GetType().GetFields(BindingFlags.Public | BindingFlags.Instance | BindingFlags.NonPublic)) {
						try {
							builder.Append("    " + field.Name + " [" + field.FieldType + "] " + field.GetValue(comp)).Append("\n");
						} catch( System.Exception e ) {
							// A field that cannot be read is logged and left out; the rest of the
							// dump goes on.
							Logging.LogError( string.Empty + e );
						}
					}
				} else {
					builder.Append(" [null behavior type]");
				}
			}
			objIndex++;
		}
		using (StreamWriter outfile = new StreamWriter(filename)) {
			outfile.Write(builder.ToString());
		}
	}

}
