/*
 * Blends the local scale toward m_Scale when the event starts and toward (1,1,1) when it stops,
 * whatever scale the object had before.
 */
using UnityEngine;

public class ScaleAffector : ObjectEventListener 
{
	[SerializeField]
	private Vector3 m_Scale = new Vector3(1.0f, 1.0f, 1.0f);
	
	[SerializeField]
	private float m_LerpTime = 1.0f;
	
	private Timer m_timer = new Timer();
	
	// cache these values when we're OnEventStart() / OnEventStop()
	Vector3 lerpToScale = new Vector3(1.0f, 1.0f, 1.0f);
	
	// Update is called once per frame
	void Update () 
	{
		if(!m_timer.IsTiming())
		{
			return;
		}
		
		if(Mathf.Approximately(m_LerpTime, 0))
		{
			transform.localScale = lerpToScale;
			
			m_timer.StopTiming();
			return;
		}
		
		if(m_timer.GetElapsed() >= m_LerpTime)
		{
			transform.localScale = lerpToScale;
			
			m_timer.StopTiming();
			return;
		}
		
		float ratio = Mathf.Clamp(m_timer.GetElapsed() / m_LerpTime, 0.0f, 1.0f);
		// Blends from the current scale each frame, closing the gap faster than linear; the branch
		// above snaps to the target at m_LerpTime.
		transform.localScale = Vector3.Lerp(transform.localScale, lerpToScale, ratio);
	}

	public override void OnEventStart()
	{
		lerpToScale = m_Scale;
		m_timer.StartTiming();
	}
	public override void OnEventStop()
	{
		lerpToScale = new Vector3(1.0f, 1.0f, 1.0f);
		m_timer.StartTiming();
	}
}
