using UnityEngine;

/// <summary>
/// A scene object a cause and effect object refers to, and the kind of object referring to it.
/// </summary>
public class CESReferenceObject {
	public GameObject		m_gameObj;
	public CESObjectType	m_objectType	= CESObjectType.None;

	public CESReferenceObject() {}
	public CESReferenceObject(GameObject gameObj, CESObjectType objectType) {
		m_gameObj = gameObj;
		m_objectType = objectType;
	}
}
