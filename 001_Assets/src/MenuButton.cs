/*
 * Drives the look of one menu entry: hover feedback, a thumbnail loaded by name, a "new" marker
 * and a locked state. OnEnable reapplies the stored new flag and texture name and sets the fonts,
 * so those fields hold state that survives disabling and re-enabling. SetLocked writes
 * m_isUnlocked. SetTexture reads it to pick the unlocked thumbnail, and SetNew reads it to decide
 * whether to swap icons, so the lock state should be set before those two run. OnHover sets up and
 * plays the glow, scale and colour tweens, and raises the entry's panel above any entry hovered
 * before it.
 */
using UnityEngine;

public class MenuButton : MenuWidget
{
	/// <summary>
	/// Shared by every MenuButton and only ever incremented, so each hovered button with its own
	/// panel gets a higher depth than the one hovered before it. The first hover gets 100, the next
	/// 101, and so on.
	/// </summary>
	private static int m_panelDepth = 100;

	public UIButton m_button;              
	public UILabel m_label;
	public UILabel m_date;
	public UITexture m_thumbnail;
	public UITexture m_newIcon;
	public UITexture m_thumbnailFrame;
	public UITexture m_newIconGlow;
	public UITexture m_thumbnailFrameGlow;
	public UITexture m_locked;
	public UITexture m_icon;
	public UIWidget m_thumbnailContainer;
	public UIWidget m_newIconContainer;

	public MenuPanel.MenuOptionAction m_menuAction;
	public MenuList.MenuListOption m_menuListOption;
	public int	m_menuData;
	public MenuPanel.MenuOption m_option;
	public MenuPanel m_menuObject;
	public Insight m_insight;
	public Insight.UnlockedInsight m_unlockedInsight;
	/// <summary>
	/// Resource base name reapplied through SetTexture on every enable; null or empty collapses the
	/// thumbnail area instead of loading anything.
	/// </summary>
	public string m_textureName;
	public bool m_isNew;
	/// <summary>
	/// Chooses the "_Unlocked_Thumbnail" texture in SetTexture and gates the icon swap in SetNew;
	/// written by SetLocked.
	/// </summary>
	public bool m_isUnlocked;
	/// <summary>
	/// When false, SetNew leaves the new-icon anchors as authored.
	/// </summary>
	public bool m_adjustNewIcon = true;
	/// <summary>
	/// When false, SetTexture only swaps the texture and alpha and leaves the container's size and
	/// anchors alone.
	/// </summary>
	public bool m_adjustThumbnail = true;
	/// <summary>
	/// Greys out hover colours and suppresses the label shadow in OnHover. Nothing in this class
	/// sets it.
	/// </summary>
	public bool m_disabled;

    private void OnEnable()
    {
        // SetNew runs first and reads m_thumbnailContainer.alpha as it stood before SetTexture
        // updates it, so the new-icon placement follows the previous thumbnail state.
        SetNew(m_isNew);
        SetTexture(m_textureName);

        UIManager.SetFont(m_label);
        // The date label is optional, but m_label is assumed to be assigned.
        if (m_date != null)
        {
            UIManager.SetFont(m_date);
        }
    }

	public void OnHover(bool hover)
    {
        // Only the tween endpoints are set here, nothing is played. Enabled buttons tween white to
        // white, which means no colour change; disabled ones use dark grey.
        TweenColor[] colors = m_button.GetComponentsInChildren<TweenColor>();
        foreach (TweenColor c in colors)
        {
            if (!m_disabled)
            {
                c.to = Color.white;
                c.from = Color.white;
            }
            else
            {
                c.to = new Color(0.3f, 0.3f, 0.3f, 1f);
                c.from = Color.gray;
            }
        }

        // The frame glow fades in on hover and back out on exit, but only when the glow widget
        // exists and carries a TweenAlpha.
        TweenAlpha glow = m_thumbnailFrameGlow != null ? (TweenAlpha)m_thumbnailFrameGlow.GetComponent<TweenAlpha>() : null;
        if (glow != null)
        {
            if(hover)
            {
                glow.PlayForward();
            }
            else
            {
                glow.PlayReverse();
            }
        }

        if (m_newIconGlow != null)
        {
            TweenAlpha ng = (TweenAlpha)m_newIconGlow.GetComponent<TweenAlpha>();
            // The new-icon glow only reacts while the entry is marked new, so entries already seen
            // never glow.
            if (ng != null && m_isNew)
            {
                if (hover)
                {
                    ng.PlayForward();
                }
                else
                {
                    ng.PlayReverse();
                }
            }
        }

        TweenScale scale = (TweenScale)GetComponent<TweenScale>();
        if (scale != null)
        {
            if (hover)
            {
                scale.PlayForward();
            }
            else
            {
                scale.PlayReverse();
            }
        }

        // pop to the front
        UIPanel panel = GetComponentInChildren<UIPanel>();
        // With its own panel, the button is only raised on hover and never lowered on exit, so the
        // most recently hovered button stays on top. Without a panel, the label shadow and button
        // colours are used as the hover cue instead.
        if (panel != null)
        {
            if (hover)
            {
                panel.depth = m_panelDepth++;
            }
        }
        else
        {
            UILabel[] labels = m_button.GetComponentsInChildren<UILabel>();
            foreach (UILabel label in labels)
            {
                // The white 1-pixel shadow is applied only on hover of an enabled button; any
                // other case clears the effect.
                if (hover && !m_disabled)
                {
                    label.effectStyle = UILabel.Effect.Shadow;
                    label.effectDistance = new Vector2(1, 1);
                    label.effectColor = Color.white;
                }
                else
                {
                    label.effectStyle = UILabel.Effect.None;
                }
            }

            if (!m_disabled)
            {
                m_button.hover = Color.cyan;
            }
            else
            {
                // Disabled buttons get grey as both resting and hover colour, so hovering gives no
                // bright feedback.
                m_button.defaultColor = Color.gray;
                m_button.hover = new Color(0.3f, 0.3f, 0.3f, 1f);

            }
        }
    }

    public void SetTexture(string t)
    {
        // An empty name with a thumbnail present collapses the container to zero width and alpha 0
        // with zeroed anchors, so the label can use the freed space. It returns before any texture
        // load.
        if (string.IsNullOrEmpty(t) && m_thumbnail != null)
        {
            if (m_adjustThumbnail)
            {
                m_thumbnailContainer.width = 0;
                m_thumbnailContainer.alpha = 0f;
                m_thumbnailContainer.leftAnchor.relative = 0f;
                m_thumbnailContainer.rightAnchor.relative = 0f;
                m_thumbnailContainer.leftAnchor.absolute = 0;
                m_thumbnailContainer.rightAnchor.absolute = 0;
                m_thumbnailContainer.ResetAnchors();
                m_thumbnailContainer.UpdateAnchors();
            }
            return;
        }
        
        if(m_thumbnail != null)
        {
            // For a name "X" this loads "Thumbnails/X_Thumbnail", or
            // "Thumbnails/X_Unlocked_Thumbnail" once unlocked.
            string textureName = "Thumbnails/" + t + "_Thumbnail";
            if (m_isUnlocked)
            {
                textureName = "Thumbnails/" + t + "_Unlocked_Thumbnail";
            }
            // If the resource is missing or is not a Texture, tex is null and the thumbnail shows
            // no texture. The layout below still runs.
            Texture tex = Resources.Load(textureName) as Texture;
            m_thumbnail.mainTexture = tex;
            if (m_adjustThumbnail)
            {
                // Pins the container to a 120-unit-wide strip, inset 5 units at top and bottom.
                // ResetAnchors and UpdateAnchors make the new anchor values take effect now rather
                // than later.
                m_thumbnailContainer.width = 120;
                m_thumbnailContainer.leftAnchor.relative = 0f;
                m_thumbnailContainer.rightAnchor.relative = 0f;
                m_thumbnailContainer.leftAnchor.absolute = 0;
                m_thumbnailContainer.rightAnchor.absolute = 120;
                m_thumbnailContainer.bottomAnchor.absolute = 5;
                m_thumbnailContainer.topAnchor.absolute = -5;
                m_thumbnailContainer.ResetAnchors();
                m_thumbnailContainer.UpdateAnchors();
            }

            // Runs even when m_adjustThumbnail is false, so m_thumbnailContainer must be assigned
            // whenever m_thumbnail is.
            m_thumbnailContainer.alpha = 1f;
        }
    }

	public void SetNew(bool isNew)
    {
        // Stored so OnEnable and OnHover can reapply the flag later.
        m_isNew = isNew;
        // new ribbon and glow
        if (m_newIconContainer != null)
        {
            // When m_newIconContainer is set, m_thumbnailContainer is read without a null check,
            // so both must be assigned together.
            m_newIconContainer.alpha = isNew? 1 : 0;
            // A hidden thumbnail (alpha below 1, as set by SetTexture for an empty name) makes the
            // new ribbon 50 units wide, from -25 to 25.
            if (m_thumbnailContainer.alpha < 1f && m_adjustNewIcon)
            {
                m_newIconContainer.leftAnchor.absolute = -25;
                m_newIconContainer.rightAnchor.absolute = 25;
                m_thumbnailContainer.ResetAnchors();
                m_thumbnailContainer.UpdateAnchors();
            }
        }

        // The icon swap only happens when unlocked, so a locked entry keeps the layout SetLocked
        // gave it.
        if (m_icon != null && m_newIcon != null && m_isUnlocked)
        {
            if (m_isNew)
            {
                m_icon.gameObject.SetActive(false);
                m_newIcon.gameObject.SetActive(true);
            }
            else
            {
                m_icon.gameObject.SetActive(true);
                m_newIcon.gameObject.SetActive(false);
            }
        }
    }

	public void SetLocked(bool locked)
    {
        // Only the flag is stored here. The thumbnail reload and icon swap that depend on it
        // happen on the next SetTexture or SetNew call.
        m_isUnlocked = !locked;
        if (m_locked != null && m_icon != null)
        {
            if (locked)
            {
                // Locked shows the lock image, hides both icons and moves the label's left anchor
                // to 4% of its parent. Unlocking only hides the lock image; the icon comes back
                // through SetNew.
                m_locked.gameObject.SetActive(true);
                m_icon.gameObject.SetActive(false);
                if (m_newIcon != null) m_newIcon.gameObject.SetActive(false);
                m_label.leftAnchor.relative = .04f;
            }
            else
            {
                m_locked.gameObject.SetActive(false);
            }
        }
        
    }
}
