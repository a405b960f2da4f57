/*
 * Shows an insight icon when a tracked actor enters and hides it when that actor leaves. On entry,
 * if the insight ID is set, SaveLoadManager.InsightUnlocked returns true and capture mode is off,
 * the icon is shown and a sound plays. m_isShowing records that the icon is up, so exit hides it
 * only when it was shown.
 */
using UnityEngine;

public class InsightTrigger : TriggerBase
{
	public string m_insightId;
	public bool m_showCallToAction;
	/// <summary>
	/// True from a successful show until the next exit; it blocks a second show and lets Update
	/// poll input only while the icon is up.
	/// </summary>
	bool m_isShowing;

	// -------------------------------------------------------------------
	// Unity functions

	protected override void Start()
	{
		base.Start();
	}

	protected override void OnTriggerEnter( Collider other )
	{
		base.OnTriggerEnter( other );

		if(m_skippedActor)
		{
			return;
		}

		if(!m_currentTriggeringObj)
		{
			return;
		}

		// Re-entering while the icon is already showing does nothing.
		if(!m_isShowing)
		{
			SaveLoadManager slm = Game.AcquireComponent<SaveLoadManager>();
			if(!string.IsNullOrEmpty(m_insightId))
			{
				if(slm.InsightUnlocked(m_insightId, false, false))
				{
					if(!GameObjectSingleton<GamestateManager>.Instance.CaptureMode)
					{
						UIManager uiManager = Game.AcquireComponent<UIManager>();
						if(uiManager != null)
						{
							uiManager.ShowInsightIcon(m_insightId, m_showCallToAction, false);
						}

						// Set even when no UIManager was found, so the next exit still clears the
						// state.
						m_isShowing = true;

						AudioController.Play("Sfx_Insight_Unlocked");
					}
				}
			}
			else
			{
				Logging.LogError("Can't unlock blank Insight ID");
			}
		}
	}

	protected override void Update()
	{
		base.Update();

		if(m_isShowing)
		{
			CheckInput();
		}
	}

	protected override void OnTriggerExit( Collider other )
	{
		base.OnTriggerExit( other );

		if(m_skippedActor)
		{
			return;
		}

		if(!m_currentTriggeringObj)
		{
			return;
		}

		// Exit without a prior show leaves the UI untouched.
		if(m_isShowing)
		{
			UIManager uiManager = Game.AcquireComponent<UIManager>();
			if(uiManager != null)
			{
				uiManager.HideInsightIcon();
			}

			m_isShowing = false;
		}
	}

	void CheckInput()
	{
		if(string.IsNullOrEmpty(m_insightId))
		{
			return;
		}

		InputDevice device = InputSystem.MasterInputDevice;
		if( device == null )
		{
			return;
		}
	}
}
