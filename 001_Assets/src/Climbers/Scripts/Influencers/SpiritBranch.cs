using UnityEngine;

/* Probably the simplest implementation of a spirit-influenced object.  A prime example can be seen when the player capsule and fox interact with the tree branch that is being used as a ladder in the Sod House. */
public class SpiritBranch : SpiritObject
{
    /// <summary>
    /// Animator float parameters that UpdateBranch reads and writes; they must match names in the
    /// branch's controller.
    /// </summary>
    public const string PARAM_HORZ_POS = "HorizontalPosition";
    public const string PARAM_VERT_POS = "VerticalPosition";
    
    public Transform m_influenceObject;
    public float m_movementSpeed = 1.0f, 
        m_outerInfluenceRange = 2.0f, 
        m_innerInfluenceRange = 1.0f,
        m_maximumValueHorz = 1.0f, m_maximumValueVert = 1.0f;
    public AnimationCurve m_influenceCurve = new AnimationCurve();
    
    /* Should we fade in? */
	protected override bool ShouldAppear()
    {
        // Fades in only while inactive and within range.
        return !IsActive && IsInRange(true);
    }
    
    public override Vector3 InfluencingPosition
    {
        // Falls back to the base position when no influence transform is assigned.
        get { return m_influenceObject == null ? base.InfluencingPosition : m_influenceObject.position; }
    }
    
	protected override void PreUpdate()
    {
        base.PreUpdate();
        
        /* If we have our way with you (stop fighting), then let us get on with it. */
        if (SpiritBranchHelper.UnderTheInfluence(this, m_lastActivator, m_influenceObject, m_outerInfluenceRange))
        {
            // m_activationRange is used as the divisor for the player's offset, so a larger range
            // makes the branch respond more slowly.
            SpiritBranchHelper.UpdateBranch(m_lastActivator, m_influenceObject, m_influenceCurve, m_anim, m_activationRange,
                m_innerInfluenceRange, m_outerInfluenceRange, m_movementSpeed, PARAM_HORZ_POS, PARAM_VERT_POS, m_maximumValueHorz, m_maximumValueVert);
        }
	}
    
    protected override void OnDrawGizmosSelected()
    {
        base.OnDrawGizmosSelected();
        
        SpiritBranchHelper.DrawInfluence(m_influenceObject, m_innerInfluenceRange, m_outerInfluenceRange);
    }
}
