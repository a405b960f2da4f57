using UnityEngine;

/// <summary>
/// Animation controller of the blizzard man: an NPC that walks between its tools, driven by its BlizzardManAI.
/// </summary>
public class BlizzardManAnimController : NPCAnimController
{
	private BlizzardManAI m_ai;

	protected override void Awake()
	{
		base.Awake();
		m_ai = GetComponent<BlizzardManAI>();
	}

	protected override void CreateAnimStates()
	{
		base.CreateAnimStates();

		if (m_animFSMs.Count > 0)
		{
			AddAnimationState(AnimLayerType.Main, m_motionState, new HumanoidMotionState(gameObject));
			AddAnimationState(AnimLayerType.Main, m_turnLState, new HumanoidTurnState(gameObject));
			AddAnimationState(AnimLayerType.Main, m_turnRState, new HumanoidTurnState(gameObject));
		}
	}

	protected override void Update()
	{
		CreateInputProxy();

		base.Update();
	}

	protected void CreateInputProxy()
	{
		if (m_inputProxy != null)
		{
			return;
		}

		m_inputProxy = m_ai;
	}
}
