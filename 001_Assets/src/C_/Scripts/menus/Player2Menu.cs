/*
 * Hooks its panel's MenuReady event on Awake and unhooks it on destroy; the handler performs no
 * work.
 */
using UnityEngine;

public class Player2Menu : MonoBehaviour
{
    public MenuPanel m_player2Menu;
    public int m_bindingsIndex;

    private void Awake()
    {
        m_player2Menu.MenuReady += MenuReady;
    }

    private void OnDestroy()
    {
        m_player2Menu.MenuReady -= MenuReady;
    }

    private void MenuReady(MenuPanel p)
    {

    }
}
