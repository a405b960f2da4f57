using UnityEngine;

/// <summary>
/// Holding on to a post against the wind: Interact on a WindGrab interaction trigger grabs its grab point, and
/// the character holds on for as long as Interact is held. Endurance stops draining and the level scripts
/// hear of it through WindGrabOccurred.
/// </summary>
public class WindGrabBehavior : InteractiveBehavior
{
	public delegate void WindGrabHandler(WindGrabBehavior grabber, WindCoverArgs args);
	public WindGrabHandler WindGrabOccurred;

	protected override void Update()
	{
		base.Update();

		if (IsActive && m_animCtrl.InputProxy != null && m_animCtrl.InputProxy.IsInteractStopRequested(true))
		{
			End();
		}
	}

	public override bool Begin(GameObject obj, InteractionTrigger trigger)
	{
		if (!base.Begin(obj, trigger))
		{
			return false;
		}

		m_animCtrl.WindGrabObject = (trigger.m_windGrabPoint != null) ? trigger.m_windGrabPoint : obj.transform;

		if (WindGrabOccurred != null)
		{
			WindGrabOccurred(this, new WindCoverArgs(m_interactiveObject, true, true));
		}

		Logging.Log("Begin Wind Grab", false);
		return true;
	}

	public override void End()
	{
		GameObject grabbed = m_interactiveObject;

		base.End();
		m_animCtrl.WindGrabObject = null;
		EndInteraction();

		if (WindGrabOccurred != null)
		{
			WindGrabOccurred(this, new WindCoverArgs(grabbed, true, false));
		}

		Logging.Log("End Wind Grab", false);
	}
}
