/*
 * Scrolls the credits text up the screen with a TweenPosition and hides the logged-in players
 * while it runs. Start sizes the font and tween to the screen height and registers CreditsEnded
 * for when the tween finishes. CreditsEnded pops the menu, and it shows the players again only
 * when in the default zone.
 */
using UnityEngine;

public class CreditsMenu : MonoBehaviour 
{
    public TextAsset m_credits;
    public UILabel m_creditsLabel;
    public UIFont m_font;

    public bool m_isMenu = true;
    public float m_duration = 60.0f;

	// Use this for initialization
	public void Start() 
    {
        m_isMenu = true;

        // hack to support different screen resolutions
        float heightRatio = (float)Screen.height / 1080.0f;

        // Scales the font to the screen height. On a 720-pixel screen the ratio is 0.667, so a
        // font size of 30 becomes 20.
        m_creditsLabel.fontSize = (int) (m_creditsLabel.fontSize * heightRatio);

        m_creditsLabel.text = m_credits.text;
        m_creditsLabel.bitmapFont = m_font;
        m_creditsLabel.leftAnchor.absolute = 0;
        m_creditsLabel.rightAnchor.absolute = 0;

        TweenPosition tween = m_creditsLabel.GetComponent<TweenPosition>();
        // The label starts half a screen below centre and ends two screens plus its own height
        // above.
        tween.from = new Vector3(0, -Screen.height/2.0f);
        tween.to = new Vector3(0, Screen.height * 2 + m_creditsLabel.GetComponent<UIWidget>().height);
        // The duration scales with the height ratio, so 60 s at 1080 lines becomes 40 s at 720.
        tween.duration = m_duration * heightRatio;
        tween.PlayForward();

        tween.AddOnFinished(CreditsEnded); 

        UIManager manager = Game.AcquireComponent<UIManager>();
        manager.ToggleLoggedInPlayers(false);
	}

    public void CreditsEnded()
    {
        // Start always sets m_isMenu to true, so the inspector value has no effect once Start has
        // run.
        if (m_isMenu) {
            if(ZoneManager.Instance.InDefaultZone)
            {
                UIManager manager = Game.AcquireComponent<UIManager>();
                manager.ToggleLoggedInPlayers(true);
            }
            MenuPanel panel = GetComponent<MenuPanel>();
            panel.PopMenu(false);
        }
    }
}
