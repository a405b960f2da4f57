using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// AI of the glowing mouse: an automaton walked around by the level scripts (CES).
/// </summary>
public class MouseAI : NonPlayerAI
{
	public override List<string> GetAIStateNames()
	{
		List<string> names = new List<string>();
		for (MouseAIStateID state = MouseAIStateID.AUTOMATON; state < MouseAIStateID.NUM_MOUSE_STATES; state++)
		{
			names.Add(state.ToString());
		}
		return names;
	}

	protected override void Start()
	{
		base.Start();

		m_aiEnabled = true;

		AddState((int)MouseAIStateID.AUTOMATON, new BaseAIAutomatonState((int)MouseAIStateID.AUTOMATON, gameObject));
		GotoState((int)MouseAIStateID.AUTOMATON);
	}

	public override bool IsInAutomatonState()
	{
		return IsInState((int)MouseAIStateID.AUTOMATON);
	}
}
