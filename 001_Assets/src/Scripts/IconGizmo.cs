/*
 * Draws an editor icon at the object's position, chosen by flags. The error icon wins over all
 * others, control points get their own icon, and junction or modifier points draw nothing. Any
 * other point gets the main icon. Reset clears every flag except drawGizmo.
 */
using UnityEngine;

public class IconGizmo : MonoBehaviour {

public bool isControlPoint = false;
public bool isJunctionPoint = false;
public bool hasModifier = false;
public bool inError = false;
public bool drawGizmo = true;

public void Reset() {
	isControlPoint = false;
	isJunctionPoint = false;
	hasModifier = false;
	inError = false;
}

public void SetInError(bool error) {
	inError = error;
}

public void DrawGizmo(bool value) {
	drawGizmo = value;
}

void OnDrawGizmos() {
	if (drawGizmo == false) {
		return;
	}
	
	if (inError == true) {
		Gizmos.DrawIcon (transform.position, "icons_utility_curvePoint_error.png", false);
		return;
	}
	else if (isControlPoint == true) {
		Gizmos.DrawIcon (transform.position, "icons_utility_curvePoint.png", false);
	}
	else if (isJunctionPoint == true) {
		return;
	}
	else if (hasModifier == true) 
	{
		return;
	}
	else {
		Gizmos.DrawIcon (transform.position, "icons_utility_curvePointMain.png", false);
	}
}
}
