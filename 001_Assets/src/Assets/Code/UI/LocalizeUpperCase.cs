/*
 * Fills the sibling UILabel from a localization key, optionally upper-cased and platformized,
 * behind a prefix. The key and prefix are stored so that UpdateLanguage can repeat the call.
 */
using System;
using UnityEngine;

public class LocalizeUpperCase : MonoBehaviour
{
	public string m_localizationKey;

	public string m_prefix;

	public bool m_platformize;

	public bool m_uppercase;

	public void Localize(string key, string prefix = "", bool forceGamepad = false)
	{
		this.m_localizationKey = key;
		this.m_prefix = prefix;
		UILabel component = base.GetComponent<UILabel>();
		if (component == null)
		{
			Logging.LogError("Localization requires UILabel component");
			return;
		}
		MIVIRO.Localization localization = Game.Acquire<MIVIRO.Localization>();
		string text = localization.GetString(this.m_localizationKey);
		if (this.m_uppercase)
		{
			text = text.ToUpper();
		}
		if (this.m_platformize)
		{
			text = PlatformUtils.PlatformizeString(text, false, forceGamepad);
		}
		// The prefix is always platformized, even when m_platformize is false. UpdateLanguage
		// always passes forceGamepad as false.
		component.text = PlatformUtils.PlatformizeString(this.m_prefix, false, forceGamepad) + text;
	}

	public void UpdateLanguage()
	{
		this.Localize(this.m_localizationKey, this.m_prefix, false);
	}
}
