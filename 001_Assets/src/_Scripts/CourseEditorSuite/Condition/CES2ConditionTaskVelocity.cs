using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Checks the velocity of an object with a velocity aggregate against various conditions
/// </summary>
public class CES2ConditionTaskVelocity : CESConditionTask
{
    //Task specific logic data
    public GameObject m_otherVelocitySubject;
    public bool m_velocityAbsolute = false;
    public float m_velocityComparisonValue = 0f;
    public bool m_useVelocityReference = false;
    public CESSubjectType m_velocityRefType = CESSubjectType.Other;
    public GameObject m_otherVelocityReference;
    private GameObject m_theSubject;
    private VelocityAggregate m_velocity;			// the aggregate of subject
    private Rigidbody m_rigidbody;					// alternatively, the rigidbody of subject
    private bool m_validSubject = false;			// if we are not validSubject during play, the condition is never satisfied.
    private GameObject m_theReference;
    private VelocityAggregate m_velocityRef;			// the aggregate of reference
    private Rigidbody m_rigidbodyRef;					// alternatively, the rigidbody of reference
    private bool m_validReference = false;				// if we are not validReference during play, the condition is never satisfied (only matters if we declares a reference as well)

    /// <summary>
    /// Get the identifying enum value for this task type
    /// </summary>
    /// <returns>The task type.</returns>
    public override ConditionTaskType GetTaskType()
    {
        return ConditionTaskType.Velocity;
    }

    /// <summary>
    /// Returns the asset path of the icon used to fill the object selector button
    /// </summary>
    /// <returns>The icon path.</returns>
    public override string GetTaskIconPath()
    {
        return "Assets/Gizmos/CES/ces_condition_velocity.png";
    }

	public new static string GetCategorizedType()
	{
		return CES2Object.GetTaskCategoryName(CESTaskCategory.Physics) + "/" + CES2Condition.GetTaskTypeName(ConditionTaskType.Velocity);
	}
    
    public override void AddReferences(CES2Object theObject, ref List<CESReferenceObject> referenceList)
    {
        m_otherVelocitySubject = theObject.ValidateCESMapping("m_otherVelocitySubject", m_otherVelocitySubject);
        if (m_otherVelocitySubject)
        {
            referenceList.Add(new CESReferenceObject(m_otherVelocitySubject, CESObjectType.Condition));
        }
        m_otherVelocityReference = theObject.ValidateCESMapping("m_otherVelocityReference", m_otherVelocityReference);
        // The reference mapping is validated even when unused, but it is registered only when the
        // reference option is on.
        if (m_useVelocityReference && m_otherVelocityReference)
        {
            referenceList.Add(new CESReferenceObject(m_otherVelocityReference, CESObjectType.Condition));
        }
    }
    
    public override void Init(CES2Condition parent)
    {
        base.Init(parent);

        if (m_parent.m_subjectType == CESSubjectType.Other)
            m_theSubject = m_otherVelocitySubject;
        else
            m_theSubject = PlayerManager.GetPlayer(m_parent.m_subjectType);

	    if (m_useVelocityReference) 
        {
		    if (m_velocityRefType == CESSubjectType.Other)
			    m_theReference = m_otherVelocityReference;
		    else 
			    m_theReference = PlayerManager.GetPlayer(m_velocityRefType);
	    }
	
	    // Reset before resolving, so re-initialising never keeps validity from an earlier subject.
	    m_validSubject = false;
	    if (m_theSubject != null) 
        {
		    m_velocity = m_theSubject.GetComponent<VelocityAggregate>();
		    m_rigidbody = m_theSubject.rigidbody;
		    // A subject qualifies with a VelocityAggregate or, failing that, a non-kinematic
		    // rigidbody. Every read below prefers the aggregate when present.
		    m_validSubject = (m_velocity != null) || (m_rigidbody != null && !m_rigidbody.isKinematic);
		    if(!m_validSubject)
			    Logging.LogWarning("Velocity CES conditions must either have a Velocity Aggregate script or have a non-kinematic rigidbody on subject");
	    }
	
	    m_validReference = false;
	    if (m_theReference != null) {
		    m_velocityRef = m_theReference.GetComponent<VelocityAggregate>();
		    m_rigidbodyRef = m_theReference.rigidbody;
		    m_validReference = (m_velocityRef != null) || (m_rigidbodyRef != null && !m_rigidbodyRef.isKinematic);
		    // The warning is raised only when a reference is actually in use.
		    if(m_useVelocityReference && !m_validReference)
			    Logging.LogWarning("Velocity CES conditions must either have a Velocity Aggregate script or have a non-kinematic rigidbody on reference");
	    }  
    }

    public override void CheckConditions()
    {
        //subject is null or are invalid for comparison, condition fails
        if (!m_validSubject || (m_useVelocityReference && !m_validReference))
        {
            // An invalid reference fails the check only when m_useVelocityReference is set. A null
            // subject leaves m_validSubject false from Init.
            m_parent.ConditionSatisfied = false;
            return;
        }
        //get the raw value first
        float velocitySq = (m_velocity != null) ? m_velocity.GetSmoothedVelocity().sqrMagnitude 
                                                : m_rigidbody.velocity.sqrMagnitude;
        //get the current directional sign if aren't absolute values
        if (!m_velocityAbsolute)
        {
            // Without absolute mode, the sign of the x component is applied to the squared speed.
            // For example, moving left at 3 gives -9. Mathf.Sign returns 1 for zero, so a still x
            // counts as positive.
            velocitySq *= Mathf.Sign((m_velocity != null) ? m_velocity.GetSmoothedVelocity().x : m_rigidbody.velocity.x);
        }
        //do we need to proceed with applying reference velocity as well?
        float refVelocitySq = 0f;
        if (m_useVelocityReference)
        {
            // Reference speed is squared and signed the same way, so both sides of the comparison
            // stay in the same units.
            refVelocitySq = (m_velocityRef != null) ? m_velocityRef.GetSmoothedVelocity().sqrMagnitude
                                                    : m_rigidbodyRef.velocity.sqrMagnitude;
            if (!m_velocityAbsolute)
                refVelocitySq *= Mathf.Sign((m_velocityRef != null) ? m_velocityRef.GetSmoothedVelocity().x : m_rigidbodyRef.velocity.x);
        }
        else
        {
            // The threshold is squared to match the squared speeds, but keeps its sign: 3 becomes
            // 9 and -2 becomes -4. A negative threshold therefore means leftward motion in signed
            // mode.
            refVelocitySq = MathUtils.Square(m_velocityComparisonValue) * Mathf.Sign(m_velocityComparisonValue);
        }

        //build the actual comparison
        switch (m_parent.m_varCompType)
        {
            case ComparisonType.Equals:
                m_parent.ConditionSatisfied = (velocitySq == refVelocitySq);
                break;
            case ComparisonType.GreaterThan:
                m_parent.ConditionSatisfied = (velocitySq > refVelocitySq);
                break;
            case ComparisonType.LessThan:
                m_parent.ConditionSatisfied = (velocitySq < refVelocitySq);
                break;
        }
    }

    public override bool HasExtraText()
    {
        return true;
    }

    public override string GetExtraText()
    {
        // Shows the unsigned, unsquared speed to two decimals, reading the aggregate first and
        // then the rigidbody.
        float magnitude = (m_velocity != null) ? m_velocity.GetSmoothedVelocity().magnitude : m_rigidbody.velocity.magnitude;
        return magnitude.ToString("N2");
    }
}
