using System.Collections.Generic;
using UnityEngine;

public class FidgetManager : MonoBehaviour
{
	public List<Fidget> m_fidgets = new List<Fidget>();
	public CESSubjectType m_partnerType = CESSubjectType.Girl;
	public int m_soloFidget;
	public float m_idleFidgetTime = 10f;
	public float m_idleFidgetTimeVariance = 0.4f;
	private int m_fidgetWeightTotal;

	private CharacterAnimBase m_animCtrl;
	private CharacterAnimBase m_partnerCtrl;
	private PartnerAI m_ai;
	private PartnerAI m_partnerAI;
	private List<Fidget> m_validFidgets;
	private float m_actualTimeToFidget; // convenience
	private Timer m_timer;

	private Fidget m_lastSelectedFidget; // needed for some functions

	private void Awake()
	{
		m_animCtrl = GetComponent<CharacterAnimBase>();
		m_ai = GetComponent<PartnerAI>();
	}

	private void Start()
    {
		// These are created in Start, so SelectFidget and StartFidgetTimer must not run before
		// Start.
		m_validFidgets = new List<Fidget>();
		m_timer = new Timer();
	}

	public int TotalFidgetCount
	{
		get { return m_fidgets.Count; }
	}

	// restart countdown for more idle fidgets, with variance for organic effect
	public void StartFidgetTimer()
	{
		// With no fidgets the timer is not restarted.
		if (TotalFidgetCount > 0)
		{
			// With time 10 and variance 0.4, randTime falls in 0..8 and the result in 6..14
			// seconds.
			float randTime = Random.value * m_idleFidgetTime * m_idleFidgetTimeVariance * 2f;
			m_actualTimeToFidget = m_idleFidgetTime * (1f - m_idleFidgetTimeVariance) + randTime;
			m_timer.StartTiming();
		}
	}

	// explicitly stop the timer, as when fidgeting or losing control
	public void StopFidgetTimer()
	{
		m_timer.StopTiming();
	}

	// test to see if we've reached the fidget time
	public bool IsFidgetTime
	{
		get { return m_timer.IsRunElapsed(m_actualTimeToFidget); }
	}

	private void SumValidWeights()
	{
		// sum up the priorities of all the fidgets
		m_fidgetWeightTotal = 0;
		foreach (Fidget fidget in m_validFidgets)
		{
			m_fidgetWeightTotal += (int)fidget.m_priority;
		}
	}

	private void Update()
	{
		// handle partner being found later
		if (m_partnerCtrl == null &&
			PlayerManager.PlayersAreInitialized())
		{
			GameObject partner = PlayerManager.GetPlayer(m_partnerType);
			if (partner != null)
			{
				m_partnerCtrl = partner.GetComponent<CharacterAnimBase>();
				m_partnerAI = partner.GetComponent<PartnerAI>();
			}
		}

		// if a wind-limited fidget is playing while wind changes, stop immediately
		if (m_animCtrl.IsFidgeting && m_lastSelectedFidget != null &&
			m_lastSelectedFidget.m_maxWindAllowed < 1f &&
			Mathf.Abs(WeatherManager.WindIntensity) > m_lastSelectedFidget.m_maxWindAllowed)
		{
			m_animCtrl.FadeFidgetLayer(false, true); // fade out & force
		}

		// for fidgets that modify look at, automatically override flag once gaze fades
		if (m_ai != null && m_ai.BlockGazing)
		{
			// Look weight is held at zero every frame until the fidget ends. Only then is the flag
			// released.
			m_animCtrl.SetLookAtWeightManually(0f);
			if (!m_animCtrl.IsFidgeting)
			{
				m_ai.BlockGazing = false;
			}
		}

	}

	// choose a fidget, rolling dice to pick among those that are valid
	public int SelectFidget()
	{
		// Cleared first so Update's wind check never acts on a fidget from an earlier pick.
		m_lastSelectedFidget = null;
		m_validFidgets.Clear();
		foreach (Fidget fidget in m_fidgets)
		{
			if (fidget.IsValid(m_animCtrl, m_ai, m_partnerCtrl, m_partnerAI))
			{
				m_validFidgets.Add(fidget);
			}
		}
		if (m_validFidgets.Count == 0)
		{
			// 0 means no fidget. Fidget indices default to 1.
			return 0;
		}

		// use priorities for roll of the die
		SumValidWeights();
		// Dice falls in 0..total-1. For weights 5 and 10, dice 0-4 picks the first and 5-14 the
		// second.
		int dice = (int)Mathf.Floor(Random.value * m_fidgetWeightTotal);
		int accumulator = 0;
		for (int i=0; i<m_validFidgets.Count; i++)
		{
			Fidget fidget = m_validFidgets[i];
			accumulator += (int)fidget.m_priority;
			if (dice < accumulator)
			{
				// found the chosen one

				// for two player fidgets, manage the forcing of AI mode
				// for forced fidgets, check for both props
				if (fidget.m_twoPlayer && fidget.m_forcePartnerToAI)
				{
					ForcePartnerToAI();
				}

				// manage the manual gaze here so we don't forget
				if (fidget.m_disableLookAt && m_animCtrl.CurrentManualLookWeight > 0f)
				{
					m_ai.BlockGazing = true;
				}

				m_lastSelectedFidget = fidget;
				return fidget.m_index;
			}
		}

		// shouldn't get here, but returning no fidget is conservative action
		return 0;
	}

	// convenience function for AI handling for two player fidgets
	private void ForcePartnerToAI()
	{
		// trigger follow here as needed
		if (!m_partnerAI.AIEnabled && PlayerManager.IsTwoPlayer)
		{
			// GotoAutomatonState updates the player's input proxy
			m_partnerAI.GotoAutomatonState(false, false);
			m_partnerCtrl.EnableAIInputProxy(true);
			m_partnerCtrl.OnSwitchToAI(); // complete switch at char controller level
		}
	}

	// convenience function for returning control to player after forcible AI takeover
	public void RestoreFromAI()
	{
		// restore input control as needed, to player
		if (m_ai.AIEnabled && PlayerManager.IsTwoPlayer &&
			!m_ai.WasAutomatonPreviouslyAIControlled)
		{
			m_animCtrl.SetPlayerInputProxy(2); // to be explicit we make them swap
			m_animCtrl.OnSwitchFromAI();
		}
	}
}
