using UnityEngine;

/// <summary>
/// Localizes a single label that is not part of its own menu widget. The menu refreshes it on a language change.
/// </summary>
public class BELVONIALocalizeSingleLabel : MonoBehaviour
{
	/// <summary>
	/// The localization key of the label's text.
	/// </summary>
	public string m_key;

	/// <summary>
	/// Shows the label's text in the current language, with the player's buttons.
	/// </summary>
	public void UpdateLocalization()
	{
		UILabel label = GetComponent<UILabel>();
		if (label == null)
		{
			Logging.LogError("Localization requires UILabel component: " + gameObject.name);
			return;
		}

		MIVIRO.Localization localization = Game.Acquire<MIVIRO.Localization>();
		label.text = PlatformUtils.PlatformizeString(localization.GetString(m_key), false);
	}
}
