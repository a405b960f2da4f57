/*
 * Shows how many of a chapter's insights the player has unlocked. UpdateInsight stores the chapter
 * id and plays the container's alpha tween in reverse. When that tween finishes,
 * UpdateInsightFinished counts the unlocked ids that belong to the chapter, rewrites the label and
 * plays the tween forward again. Awake also localizes the play/back label once.
 */
using UnityEngine;

using System.Collections.Generic;

public class ChapterSelectMenu : MonoBehaviour
{
	public TweenAlpha m_insightContainer;
	public UILabel m_insightLabel;

	public UILabel m_playOrBack;

	private int m_chapterId;

	private SaveLoadManager m_slm;

	public void Awake()
	{
		m_slm = Game.AcquireComponent<SaveLoadManager>();
		m_insightContainer.AddOnFinished(UpdateInsightFinished);

		MIVIRO.Localization localization = Game.Acquire<MIVIRO.Localization>();
		UILocalize localize = m_playOrBack.GetComponent<UILocalize>();
		// Disabling the component stops it from setting the label text itself. The text is looked
		// up once by its key and given a trailing space.
		localize.enabled = false;
		string playOrBack = localization.GetString(localize.key);
		m_playOrBack.text = playOrBack + " ";
	}

	public void UpdateInsight(int chapterId)
	{
		m_chapterId = chapterId;
		m_insightContainer.PlayReverse();
	}

	public void UpdateInsightFinished()
	{
		List<string> insightIds = m_slm.GetInsightsInChapter(m_chapterId);

		// If the chapter has no insight list, this returns before PlayForward, so the container
		// stays in its reversed state.
		if (insightIds == null) {
			return;
		}

		List<string> unlocked = m_slm.GetUnlockedInsightIds();
		int num = 0;

		for (int i = 0; i < unlocked.Count; ++i) {
			if (insightIds.Contains(unlocked[i])) {
				++num;
			}
		}

		MIVIRO.Localization localization = Game.Acquire<MIVIRO.Localization>();
		// For example, 3 of the chapter's 5 ids unlocked gives "3 / 5 " followed by the
		// upper-cased localized string.
		m_insightLabel.text = num + " / " + insightIds.Count + " " + localization.GetString("UI.CulturalContent.Unlocked").ToUpper();
		m_insightContainer.PlayForward();
	}
}
