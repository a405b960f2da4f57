/*
 * Keeps a character's endurance value, sorts it into the Alert, Strained and Exhausted states, and
 * draws a meter. Update copies the value from the EnduranceManager singleton every frame. That
 * manager also owns damage, recovery, and the recovery and drain-cancel modes, which this
 * component forwards to it. UpdateEnduranceState compares the value with the two limits; on a
 * state change it notifies EnduranceEventOccurred subscribers and fires the matching GameEvent.
 * Setting CurrentEndurance updates the state without sending anything. Start resets the value,
 * subscribes state logging and hooks a WindGrabBehavior on the same object, so drain is cancelled
 * while a wind grab is active.
 */
using UnityEngine;

public enum EnduranceState {
	Alert,
	Strained,
	Exhausted,
	NumStates
}

public class EnduranceEventArgs : System.EventArgs {
	public EnduranceState m_state;
	
	public EnduranceEventArgs (EnduranceState state) {
        m_state = state;
    }
}

public class Endurance : MonoBehaviour {
	public int m_enduranceMax = 100; // == 100% Alert threshold
	public float m_recoveryPerSecond = 1.0f;
	public float m_recoveryDelay = 2f;
	
	/// <summary>
	/// Local copy of the value. Update overwrites it from the manager each frame, so values written
	/// through the setters last only until the next Update.
	/// </summary>
	float m_enduranceCurrent;
	public bool m_recoverWhenNotDamaged = false;
	
	/// <summary>
	/// The limits are compared with the raw value, so they read as percentages only while
	/// m_enduranceMax is 100.
	/// </summary>
	public float m_strainedLimit = 5.0f; // == 5% Strained to Alert threshold
	public float m_exhaustedLimit = 1.5f; // == 1.5% Exhausted to Strained threshold
	
	// image textures for gui
	public Texture m_enduranceMeterBackground;
	public Texture m_enduranceMeterForeground;
	public Vector2 m_debugGuiOffset = new Vector2();
	
	public bool m_debugEndurance = false;
	
	/// <summary>
	/// Frame of the last damage that was passed on, so the manager receives at most one hit per
	/// frame.
	/// </summary>
	private int m_lastFrameDamaged;
	
	/// <summary>
	/// Last reported state. UpdateEnduranceState compares against it so that events fire only on a
	/// change.
	/// </summary>
	EnduranceState m_state;
	
	public delegate void EnduranceEventHandler(Endurance endurance, EnduranceEventArgs args);
	public EnduranceEventHandler EnduranceEventOccurred;
	
	private void Start () {
		ResetEndurance();
		// Subscribing here gives the event a handler before any state change is sent.
		EnduranceEventOccurred += LogEnduranceStateChanged;
		
		WindGrabBehavior grabBhvr = GetComponent<WindGrabBehavior>();
		if (grabBhvr != null)
		{
			grabBhvr.WindGrabOccurred += HandleWindGrab;
		}
	}
	
	private void Update () {
        m_enduranceCurrent = EnduranceManager.Instance.CurrentEndurance;
        UpdateEnduranceState();
	}
	
	public float CurrentEndurance {
		get { return m_enduranceCurrent; }
		set { 
			// Clamped to 0 through m_enduranceMax. With a maximum of 100, setting 150 stores 100.
			m_enduranceCurrent = Mathf.Clamp(value,0,m_enduranceMax);
			UpdateEnduranceState(false);
        }
	}
	
	public float CurrentEndurancePct {
		// A maximum of zero or less reads as full (1.0) instead of dividing by zero.
		get { return (m_enduranceMax > 0) ? m_enduranceCurrent / m_enduranceMax : 1.0f; }
		// Unlike the CurrentEndurance setter, this setter does not refresh the state.
		set { m_enduranceCurrent = Mathf.Clamp01(value) * m_enduranceMax; }
	}
	
    // doesn't cause player to spend any points, just use when other mechanics spend it
	public void ApplyDamage (float dmg) {
		if(EnduranceManager.Instance.CurrentEndurance <= 0.0f)
			return;

	    if (EnduranceManager.HasInstance())
	    {
            // A second call in the same frame is dropped, even with a different amount.
            if (m_lastFrameDamaged == Time.frameCount)
                return;
	        m_lastFrameDamaged = Time.frameCount;
	        EnduranceManager.Instance.ApplyDamage(dmg);
	    }
	}

    public bool RecoveryMode
    {
        get
        {
            return EnduranceManager.Instance.RecoveryMode;
        }
        set
        {
            EnduranceManager.Instance.RecoveryMode = value;
        }
    }
    
    public bool CancelDrainMode
    {
        get
        {
            return EnduranceManager.Instance.CancelDrainMode;
        }
        set
        {
            EnduranceManager.Instance.CancelDrainMode = value;
        }
    }

    //Recovery when eating
    public void Recover(float dmg)
    {
        //If the singleton is not instanciate yet, it means that eating happens in the tutorial
        if (EnduranceManager.HasInstance())
        {
            // Scales the amount by m_recoveryPerSecond. Eating 10 with the default 1.0 recovers
            // 10.
            EnduranceManager.Instance.Recover(dmg * m_recoveryPerSecond);
        }
    }
	
	/// <summary>
	/// Uses the same thresholds as UpdateEnduranceState but reads the current value directly, so it
	/// can differ from m_state between updates.
	/// </summary>
	public EnduranceState CurrentState {
		get {
			if(m_enduranceCurrent > m_strainedLimit)
				return EnduranceState.Alert;
			else if(m_enduranceCurrent > m_exhaustedLimit)
				return EnduranceState.Strained;
			
			return EnduranceState.Exhausted;
		}
	}
	
	public void ResetEndurance () {
		// Sets only the local value; m_state and the manager are left unchanged.
		m_enduranceCurrent = m_enduranceMax;
	}
	
	public void LogEnduranceStateChanged (Endurance endurance, EnduranceEventArgs args) {
		Logging.Log("Endurance state changed: "+args.m_state);
	}
	
	private void UpdateEnduranceState (bool sendEvent = true) {
		// Reaching a limit exactly drops to the lower state. With limits 5 and 1.5, a value of 5
		// is Strained and a value of 1.5 is Exhausted.
		if(m_enduranceCurrent > m_strainedLimit) {
			if(m_state != EnduranceState.Alert) {
				m_state = EnduranceState.Alert;
				if(sendEvent)
				{
					EnduranceEventOccurred(this,new EnduranceEventArgs(EnduranceState.Alert));
					GameEventManager.Instance.FireEvent(GameEvent.EnduranceStateAlert, gameObject);
				}
			}
		}
		else if(m_enduranceCurrent > m_exhaustedLimit) {
			if(m_state != EnduranceState.Strained) {
				m_state = EnduranceState.Strained;
				if(sendEvent) {
					EnduranceEventOccurred(this,new EnduranceEventArgs(EnduranceState.Strained));
					GameEventManager.Instance.FireEvent(GameEvent.EnduranceStateStrained, gameObject);
				}
			}
		}
		else {
			
			if(m_state != EnduranceState.Exhausted && m_state != EnduranceState.Exhausted) {
				m_state = EnduranceState.Exhausted;
				if(sendEvent) {
					EnduranceEventOccurred(this,new EnduranceEventArgs(EnduranceState.Exhausted));
					GameEventManager.Instance.FireEvent(GameEvent.EnduranceStateExhausted, gameObject);
				}
			}
		}
	}

    public void HandleWindGrab(WindGrabBehavior grabber, WindCoverArgs args)
    {
        if (args.m_started)
        {
            Logging.Log("cancel out any drain");
            CancelDrainMode = true;
        }
        else
        {
            Logging.Log("stop drain cancel");
            CancelDrainMode = false;
        }
    }

	public void DrawEnduranceMeter (Rect rect) {
		if(m_enduranceMeterBackground == null)
			return;
		if(m_enduranceMeterForeground == null)
			return;
		
		GUI.DrawTexture(rect,m_enduranceMeterBackground);
		
		// Fraction of the meter to fill, clamped to 0 through 1.
		float pct = Mathf.Clamp01(m_enduranceCurrent/(float)m_enduranceMax);
		
		// Insets the fill 2 pixels on each side and scales its width. A rect 104 pixels wide at
		// 50% gets a bar 50 pixels wide.
		Rect fgRect = new Rect(rect.x+2,rect.y+2,(rect.width-4)*pct,rect.height-4);
		GUI.DrawTexture(fgRect,m_enduranceMeterForeground);
	}
}
