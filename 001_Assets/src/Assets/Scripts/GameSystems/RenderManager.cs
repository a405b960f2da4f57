using UnityEngine;

//---------------------------------
// Vertical sync requests: cinematics, the letterbox and the pause screen
// push a request while they show and pop it after; vsync is on while at
// least one request is pushed.
//---------------------------------
public class RenderManager : GameSystem
{
	private int m_vsyncRequests = 0;

	public static RenderManager Instance { get { return Game.Acquire<RenderManager>(); } }

	public void PushVSync()
	{
		++m_vsyncRequests;
		GamestateManager.SetVsync(GamestateManager.VSyncCinematic);
	}

	public void PopVSync()
	{
		if (m_vsyncRequests > 0)
		{
			--m_vsyncRequests;
		}

		if (m_vsyncRequests == 0)
		{
			GamestateManager.SetVsync(GamestateManager.VSyncNonCinematic);
		}
	}

	public void ClearVSync()
	{
		m_vsyncRequests = 0;
		GamestateManager.SetVsync(GamestateManager.VSyncNonCinematic);
	}
}
