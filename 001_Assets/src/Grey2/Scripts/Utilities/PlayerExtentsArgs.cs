/*
 * Event payload bundling a player GameObject, two Vector2 measurements in pixels and units, and
 * per-axis offscreen flags; the constructor only copies its arguments.
 */
using UnityEngine;

public class PlayerExtentsArgs : GameEventArgs
{
    public Vector2      m_pixels;
    public Vector2      m_units;
    public bool         m_playerOffscreenX;
    public bool         m_playerOffscreenY;
	public GameObject	m_player;
    
	public PlayerExtentsArgs( GameObject player, Vector2 pixels, Vector2 units, 
		bool playerOffscreenX, bool playerOffscreenY )
    {
		m_player = player;
        m_pixels = pixels;
        m_units = units;
        m_playerOffscreenX = playerOffscreenX;
        m_playerOffscreenY = playerOffscreenY;
    }
}
