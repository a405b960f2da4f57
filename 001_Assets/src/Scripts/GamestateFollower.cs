/*
 * Once the game state reaches Playing or any later state, activates m_objectToEnable a single time
 * and then stops checking.
 */
using UnityEngine;

public class GamestateFollower : MonoBehaviour {
	bool m_firedOnce = false;

	public GameObject m_objectToEnable;
	
	void Update () {

		if( m_firedOnce ) return;
		
		if( GameObjectSingleton<GamestateManager>.HasInstance() && GamestateManager.Instance.GetGamestate() >= GamestateManager.Gamestate.Playing ) {

			m_firedOnce = true;

			if( m_objectToEnable )
				m_objectToEnable.SetActive(true);

		}

	}
}
