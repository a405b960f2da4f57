using System;

//---------------------------------
// Sent with SystemNotifier.TitleNotification.InadequateFramerate:
// the measured frame rate and whether it was measured on the title screen
//---------------------------------
public class InadequateFramerateArgs : EventArgs
{
	public bool  m_title;
	public float m_rate;

	public InadequateFramerateArgs(bool title, float rate)
	{
		m_title = title;
		m_rate = rate;
	}
}
