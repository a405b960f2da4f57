using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Logic container of a cause and effect object. Tasks live on hidden, inactive GameObjects
/// and are driven by their parent object rather than by the engine.
/// </summary>
public abstract class CESTask : MonoBehaviour {

	/// <summary>
	/// Returns the asset path of the icon used to fill the object selector button
	/// </summary>
	public abstract string GetTaskIconPath();

	/// <summary>
	/// Validates the task's scene references and lists the objects it refers to.
	/// </summary>
	public virtual void AddReferences(CES2Object theObject, ref List<CESReferenceObject> referenceList) {}

	/// <summary>
	/// Per-frame update while the parent is active.
	/// </summary>
	public virtual void DoUpdate() {}

	/// <summary>
	/// Release anything the task subscribed to.
	/// </summary>
	public virtual void Term() {}

	public virtual Color GetExtraColor()				{ return Color.white; }
	public virtual bool HasExtraText()					{ return false; }
	public virtual string GetExtraText()				{ return string.Empty; }
	public virtual bool ExtraTextDisplaysInEditMode()	{ return false; }
	public virtual bool UsesProgressBar()				{ return false; }

	public virtual float ProgressBarPct {
		get { return 0.0f; }
	}
}
