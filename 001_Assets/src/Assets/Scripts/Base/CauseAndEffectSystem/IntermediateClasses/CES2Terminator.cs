/*
 * Ends its cause and effect system on the first update where it is enabled, activated and not yet
 * complete: it marks itself complete, then finalizes the system and raises the system's activation
 * event, resets the system, or disables its own subsystem.
 */
using UnityEngine;
using System;

/// <summary>
/// Ends its system once its prerequisites are met: finalizes it, resets it, or disables the subsystem it sits in.
/// </summary>
[Serializable]
public class CES2Terminator : CES2Object {
	public CESTerminatorType m_terminatorType = CESTerminatorType.Finalize;

	public CES2Terminator() {}
	public CES2Terminator(string name, CauseAndEffectSystem system) : base(name, system) {}

	public override CESObjectType GetCESType()	{ return CESObjectType.Terminator; }
	public override bool CanDoPreTimer()		{ return false; }
	public override bool CanDoPostTimer()		{ return false; }
	public override Color GetDefaultColor()		{ return Color.gray; }

	public override void Update() {
		base.Update();
		if (m_disabled || !IsActivated || IsComplete)
			return;

		// Set before acting, so later updates return early while the flag stays set.
		IsComplete = true;

		switch (m_terminatorType) {
		case CESTerminatorType.Finalize:
			System.CompletionType = CESCompletionType.Terminator;
			System.IsComplete = true;
			if (System.ActivationOccurred != null)
				System.ActivationOccurred(System, new CESActivationArgs(System, false, CESCompletionType.Terminator));
			break;
		case CESTerminatorType.Reset:
			System.ResetSystem();
			break;
		case CESTerminatorType.DisableSubSustem:
			System.DisableSubSystem(SubSystemID, true);
			break;
		}
	}
}
