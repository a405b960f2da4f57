/*
 * Sets up a worker NPC that loops between two work spots: adze, walk to the shovel spot, shovel,
 * walk back, starting in ADZE. It holds the state its FSM states share: one tool timer, the
 * durations, the traversal speed, and the next-tool flag mirrored into the animator. Distracted,
 * pursue and victory states can leave the loop.
 */
using UnityEngine;
using System.Collections.Generic;

public class BlizzardManAI : NonPlayerAI
{
	public override List<string> GetAIStateNames()
	{
        List<string> aiStateNames = new List<string>();
		// Lists every BlizzardManAIStateID value from ADZE to PURSUE in enum order.
		for (BlizzardManAIStateID id = BlizzardManAIStateID.ADZE; id <= BlizzardManAIStateID.PURSUE; ++id)
		{
			aiStateNames.Add(id.ToString());
		}
		return aiStateNames;
	}

	// tool editor vars
	public float m_adzeDuration = 5f;
	public float m_shovelDuration = 5f;
	public float m_traversalSpeed = 0.2f;
	public Transform m_adzeDestination = null;
	public Transform m_shovelDestination = null;

	protected override void Start()
	{
		base.Start();
		m_aiEnabled = true;

		m_blizManCtrl = m_animCtrl as BlizzardManAnimController;
        m_toolTimer = new Timer();

		AddState((int)BlizzardManAIStateID.ADZE, new BlizzardManAdzeAIState((int)BlizzardManAIStateID.ADZE, this.gameObject));
		AddState((int)BlizzardManAIStateID.SHOVEL, new BlizzardManShovelAIState((int)BlizzardManAIStateID.SHOVEL, this.gameObject));
		AddState((int)BlizzardManAIStateID.TRAVERSE, new BlizzardManTraverseAIState((int)BlizzardManAIStateID.TRAVERSE, this.gameObject));
		AddState((int)BlizzardManAIStateID.DISTRACTED, new BlizzardManDistractedAIState((int)BlizzardManAIStateID.DISTRACTED, this.gameObject));
		AddState((int)BlizzardManAIStateID.PURSUE, new BlizzardManAIPursueState((int)BlizzardManAIStateID.PURSUE, this.gameObject));
		AddState((int)BlizzardManAIStateID.VICTORY, new BlizzardManAIVictoryState((int)BlizzardManAIStateID.VICTORY, this.gameObject));
		GotoState((int)BlizzardManAIStateID.ADZE);
	}

	#region adze_shovel_traverse_methods
    /// <summary>
    /// The setter also writes the NextToolIsAdze animator flag, so the field and the animator stay
    /// in step as long as writes go through this property.
    /// </summary>
    public bool NextDestinationIsAdze
    {
        get
        {
            return m_nextToolIsAdze;
        }
        set
        {
            m_nextToolIsAdze = value;
            m_blizManCtrl.SetAnimFlag("NextToolIsAdze", m_nextToolIsAdze);
        }
    }

	/// <summary>
	/// Either transform may be unassigned; the traverse and distracted states check for null before
	/// moving.
	/// </summary>
	public Transform NextDestination
	{
		get
		{
			return m_nextToolIsAdze ? m_adzeDestination : m_shovelDestination;
		}
	}

	public void PlayToolAnimation(bool pickup)
	{
		m_blizManCtrl.SetAnimFlag(pickup ? "PickupTool" : "DropTool", true);
	}

	public void StartToolTimer()
	{
		m_toolTimer.StartTiming();
	}

	/// <summary>
	/// Both tools share the one timer, so StartToolTimer must come first; passing true checks
	/// against m_adzeDuration, which is 5 seconds by default.
	/// </summary>
	public bool IsToolTimeComplete(bool adze)
	{
        return m_toolTimer.IsRunElapsed(adze ? m_adzeDuration : m_shovelDuration);
	}

	public void StopToolTimer()
	{
		m_toolTimer.StopTiming();
	}
    #endregion

	// Allow Behaviors to trigger the Converse animation
	public void Converse(bool start)
	{
		m_blizManCtrl.SetAnimFlag("Converse", start);
	}

	#region member_variables
	/// <summary>
	/// m_blizManCtrl is null if the animation controller is not a BlizzardManAnimController.
	/// m_nextToolIsAdze starts false, so NextDestination is first the shovel spot.
	/// </summary>
	protected BlizzardManAnimController m_blizManCtrl = null;
	protected Timer m_toolTimer = null;
	protected bool m_nextToolIsAdze = false;
	#endregion
}
