using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Component that carries the CES object currently shown in an element window, together with the
/// system it belongs to.
/// </summary>
public class CESObjectHolder : MonoBehaviour
{
	[SerializeField]
	public CES2Object m_subjectObject;
	
	public virtual CES2Object SubjectObject
	{
		get
		{
			return m_subjectObject;
		}
		set
		{
			m_subjectObject = value;
		}
	}
	
	public CESObjectType CommonType { get; set; }
	
	public CauseAndEffectSystem System { get; set;} 
	
	public List<CES2Object> MarqueeSelections { get; set; }
	
	//for the element windows, when we select an element from a dropdown, we need
	//to Elem Get the event from the main CES Object vs. using the local CES (Publisher
	//window uses sub CES) 
	
	public virtual CES2Object GetSubscriptionFromID(int id)
	{
		// System must be set before this is called; the id is resolved in that CES.
		return System.FindObjectByID(id);
	}
}
