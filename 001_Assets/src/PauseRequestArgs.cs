/*
 * Event arguments carrying a menu panel and whether confirmation is required.
 */
using UnityEngine;

public class PauseRequestArgs : GameEventArgs
{
    public MenuPanel    m_panel;
    public bool         m_confirmRequired;
	
	public PauseRequestArgs(MenuPanel p, bool c)
	{
		m_panel = p;
		m_confirmRequired = c;
	}
}
