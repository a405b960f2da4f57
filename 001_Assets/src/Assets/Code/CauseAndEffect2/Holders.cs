/*
 * Editor components that each hold one CES2Object; every SubjectObject override just forwards to
 * the base field. Only the publisher holder changes behaviour, sending ID lookups to the formula
 * being edited, and CESSerializedFormula stores one CES2Formula.
 */
using UnityEngine;

//Non-generic types so that SerializeField works in the editor
public class CESEventHolder : CESObjectHolder
{    
	/// <summary>
	/// Passes straight through, so the value lives in the base m_subjectObject field.
	/// </summary>
	public override CES2Object SubjectObject
	{
		get
		{
			return base.SubjectObject;
		}
		set
		{
			base.SubjectObject = value;
		}
	}
}

public class CESActionHolder : CESObjectHolder
{   
	public override CES2Object SubjectObject
	{
		get
		{
			return base.SubjectObject;
		}
		set
		{
			base.SubjectObject = value;
		}
	}
}

public class CESConditionHolder : CESObjectHolder
{    
	public override CES2Object SubjectObject
	{
		get
		{
			return base.SubjectObject;
		}
		set
		{
			base.SubjectObject = value;
		}
	}
}

public class CESTerminatorHolder : CESObjectHolder
{    
	public override CES2Object SubjectObject
	{
		get
		{
			return base.SubjectObject;
		}
		set
		{
			base.SubjectObject = value;
		}
	}
}

public class CESPublisherHolder : CESObjectHolder
{
	//are we currently editing a Formula? The Public Color variable can then be considered
	//a Formula Input Node (vs. being used as Publisher)
	public bool EditingFormulaMode
	{
		// True exactly when CurrentEditingFormula is non-null, so setting it to null ends formula
		// mode.
		get
		{
			return (CurrentEditingFormula == null) ? false : true;
		}
	}
	
	public CES2Formula CurrentEditingFormula
	{
		get; set;
	}
	
	
	public override CES2Object SubjectObject
	{
		get
		{
			return base.SubjectObject;
		}
		set
		{
			base.SubjectObject = value;
		}
	}
	
	/// <summary>
	/// In formula mode the ID is found among the edited formula's publishers; otherwise the base
	/// class searches System, which must already be set.
	/// </summary>
	public override CES2Object GetSubscriptionFromID(int id)
	{
		if(EditingFormulaMode)
		{
			return CurrentEditingFormula.FindPublisherFromID(id);
		}
		else
		{
			return base.GetSubscriptionFromID(id);
		}
	}
}

public class CESFormulaHolder : CESObjectHolder
{    
	public override CES2Object SubjectObject
	{
		get
		{
			return base.SubjectObject;
		}
		set
		{
			base.SubjectObject = value;
		}
	}
}

public class CESSubSystemHolder : CESObjectHolder
{    
	public override CES2Object SubjectObject
	{
		get
		{
			return base.SubjectObject;
		}
		set
		{
			base.SubjectObject = value;
		}
	}
}

public class CESSerializedFormula : MonoBehaviour
{
    /// <summary>
    /// Starts null and is read and written directly through TheFormula.
    /// </summary>
    [SerializeField]
    private CES2Formula m_formula = null;

    public CES2Formula TheFormula { get { return m_formula; } set { m_formula = value; } }
}
