using UnityEngine;

/* This is completely insane and was only done in this way for time's sake. */
public class RopeLadderController : CharacterDelegateListener
{
    public const string PARAM_BEGIN = "Begin";
    public const string PARAM_REVERT = "Revert";
    
    public GameObject m_ledge, m_ladder, m_rope, m_ropeLadder2;
    
    public override void SetupDelegates(ActorType type)
    {
        if (type == ActorType.Girl)
        {
            GameObject girl = PlayerManager.GetPlayer(ActorType.Girl);
            GirlAnimController girlCtrl = girl.GetComponent<GirlAnimController>();
            if (girlCtrl)
            {
                girlCtrl.StartedDangling += OnDangle;
            }
        }
        if (type == ActorType.Companion)
        {
            FoxAnimController foxCtrl = PlayerManager.GetComponent<FoxAnimController>(ActorType.Companion);
            if (foxCtrl)
            {
                foxCtrl.InteractionOccurred += OnNudge;
            }
        }
    }
    
    // When the girl starts dangling from the ledge, unfold the rope ladder.
    void OnDangle(CharacterAnimBase animCtrl, LedgeDangleArgs args)
    {
        // Reacts only to the start of a dangle on this controller's own ledge.
        if (args.m_ledge == m_ledge && args.m_dangleType == LedgeDangleEventType.Start)
        {
            // Hang is swapped for drop and the hang target cleared, because Unfold deactivates the
            // ledge being hung from.
            animCtrl.SetAnimFlag("Hang", false);
            animCtrl.SetAnimFlag("Drop", true);
            animCtrl.HangTargetObject = null;
            Unfold();
        }
    }
    
    // When the companion nudges the ledge, unfold the rope ladder.
    void OnNudge(CharacterAnimBase compCtrl, InteractionArgs args)
    {
        // Only nudges aimed at this GameObject unfold the ladder.
        if (args.m_object == gameObject)
        {
            Unfold();
        }
    }
    
    public void Reverse()
    {
        Logging.Log("Reversing connected rope ladder", false);
         // Mirrors Unfold: the ledge comes back, the ladder goes, and the rope animator is told to
         // revert.
         m_ledge.SetActive(true);
        m_ladder.SetActive(false);
        
        Animator animCtrl = m_rope.GetComponent<Animator>();
        animCtrl.SetBool(PARAM_BEGIN, false);
        animCtrl.SetBool(PARAM_REVERT, true);
    }
    
    public bool IsUnfolded
    {
        // The ladder object's active state serves as the unfolded flag.
        get { return m_ladder.activeSelf; }
    }
    
    /* Unfold. */
    public void Unfold()
    {
        // Enable the ladder and disable the ledge.
        m_ledge.SetActive(false);
        m_ladder.SetActive(true);
        
        // Play its animation.
        Animator animCtrl = m_rope.GetComponent<Animator>();
        // Begin and Revert are always set opposite, so only one is true at a time.
        animCtrl.SetBool(PARAM_BEGIN, true);
        animCtrl.SetBool(PARAM_REVERT, false);
        
        // Revert any rope ladders connected to this one.
        if (m_ropeLadder2 != null)
        {
            RopeLadderController ladder2 = m_ropeLadder2.GetComponent<RopeLadderController>();
            // Only an unfolded partner is reversed. Reverse never calls Unfold, so two linked
            // ladders cannot recurse into each other.
            if (ladder2.IsUnfolded)
            {
                ladder2.Reverse();
            }
        }
    }
}
