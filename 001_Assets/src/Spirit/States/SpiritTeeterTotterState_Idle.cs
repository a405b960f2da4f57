/*
 * Idle animator state for the teeter-totter. On entry it clears both down flags; if a swing just
 * ended, it records which side now rests up, then marks the teeter idle and raises StopMoving.
 */
using UnityEngine;

public class SpiritTeeterTotterIdleState : AnimState
{
	protected SpiritTeeterTotter		m_spiritPlat;

	public SpiritTeeterTotterIdleState(GameObject obj):base(obj)
	{
		m_spiritPlat = m_target.GetComponent<SpiritTeeterTotter>();
	}


	public override void OnEnter()
	{
		base.OnEnter();

		m_spiritPlat.SetAnimFlag(SpiritTeeterTotter.PARAM_LEFT_DOWN, false);
		m_spiritPlat.SetAnimFlag(SpiritTeeterTotter.PARAM_RIGHT_DOWN, false);

		if(m_spiritPlat.TeeterMoving == true)
		{
			// The left side ends up after a right-down swing played forward, or after a left-down
			// swing played in reverse.
			m_spiritPlat.TeeterIdleLeftUp = (m_spiritPlat.AnimatingForward && !m_spiritPlat.TeeterMovingLeftDown) || (!m_spiritPlat.AnimatingForward && m_spiritPlat.TeeterMovingLeftDown);
		}

		m_spiritPlat.TeeterMoving = false;
		m_spiritPlat.ActiveTeeter = SpiritTeeterTotter.ActiveTeeterType.None;

		if(m_spiritPlat.SpiritPlatEventOccurred != null)
		{
			m_spiritPlat.SpiritPlatEventOccurred(m_spiritPlat, new SpiritObjectEventArgs(SpiritObjectEventType.StopMoving));
		}
	}
}
