/*
 * Tags a UI object with a font category and a truetype flag; GetTTF loads a named font from
 * Resources/Fonts/Truetype and logs if it is missing.
 */
using UnityEngine;

public class FontSettings : MonoBehaviour
{
	public enum FontType
	{
		UILarge,
		Normal = UILarge,
		Large = UILarge,
		UISmall,
		Subtitle,
		Ignore
	}

	public FontSettings.FontType m_type = FontSettings.FontType.UILarge;

	public bool m_truetype;

	public static Font GetTTF(string fontName)
	{
		Font font = Resources.Load<Font>("Fonts/Truetype/" + fontName);
		if (font == null)
		{
			Logging.LogError("Could not load font: " + fontName);
		}
		return font;
	}
}
