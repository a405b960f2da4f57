/*
 * A menu row wrapping a UISlider with a title and a value label. Start subscribes OnSliderChanged
 * to the slider's change event, which shows the value as a percentage and plays a sound; OnDestroy
 * removes it. Disable clears the active flag, which blocks LeftSelection and RightSelection and
 * makes OnHover use grey colours. OnHover lets the slider take input only while hovered and tweens
 * the colours of the labels and bar.
 */
using UnityEngine;

public class MenuSlider : MenuWidget
{
    public UILabel m_title;
    public UILabel m_value;
    public UISlider m_slider;

    private bool m_active = true;
    public Color m_activeColor = new Color(1.0f, 1.0f, 1.0f, 1.0f);

    public void Start()
    {
        EventDelegate.Add(m_slider.onChange, OnSliderChanged);

        // Until the first change this is the raw value, such as "0.5"; OnSliderChanged later shows
        // it as a percentage.
        m_value.text = m_slider.value.ToString();

        UIManager uiManager = Game.AcquireComponent<UIManager>();
        m_title.bitmapFont = uiManager.m_fontUISmall;
        m_value.bitmapFont = uiManager.m_fontUISmall;
    }

    public void Disable(bool d)
    {
        m_active = !d;
    }

    public void OnDestroy()
    {
        EventDelegate.Remove(m_slider.onChange, OnSliderChanged);
    }

    public void OnHover(bool on)
    {
        m_slider.enabled = on;

        TweenColor titleColor = m_title.GetComponent<TweenColor>();
        TweenColor valueColor = m_value.GetComponent<TweenColor>();
        TweenColor fgColor = m_slider.backgroundWidget.GetComponent<TweenColor>();
        TweenColor bgColor = m_slider.foregroundWidget.GetComponent<TweenColor>();
        // When active, only the tween targets change and their start colours are kept; when
        // inactive, both ends are set to greys.
        if (m_active) {
            titleColor.to = m_activeColor;
            valueColor.to = m_activeColor;
            fgColor.to = m_activeColor;
            bgColor.to = m_activeColor;
        } else {
            titleColor.from = Color.gray;
            valueColor.from = Color.gray;
            fgColor.from = Color.gray;
            bgColor.from = Color.gray;
            titleColor.to = new Color(0.3f, 0.3f, 0.3f, 1.0f);
            valueColor.to = new Color(0.3f, 0.3f, 0.3f, 1.0f);
            fgColor.to = new Color(0.3f, 0.3f, 0.3f, 1.0f);
            bgColor.to = new Color(0.3f, 0.3f, 0.3f, 1.0f);
        }

        if (on) {
            titleColor.PlayForward();
            valueColor.PlayForward();
            fgColor.PlayForward();
            bgColor.PlayForward();
        } else {
            titleColor.PlayReverse();
            valueColor.PlayReverse();
            fgColor.PlayReverse();
            bgColor.PlayReverse();
        }


        UILabel[] labels = gameObject.GetComponentsInChildren<UILabel>();
        foreach (UILabel label in labels) {
            // The white shadow appears only when the row is both hovered and active.
            if (on && m_active) {
                label.effectStyle = UILabel.Effect.Shadow;
                label.effectDistance = new Vector2(1, 1);
                label.effectColor = Color.white;
            } else {
                label.effectStyle = UILabel.Effect.None;
            }
        }
    }

    public void OnSliderChanged()
    {
        // For example, a value of 0.456 rounds to 46 and shows "46%".
        m_value.text = (Mathf.RoundToInt(m_slider.value * 100.0f)).ToString() + "%"; ;

        // Play the changed selection sfx
        AudioController.Play("SFX_Menu_Slider");
    }

    public void LeftSelection()
    {
        if (!m_active) {
            return;
        }

        // Moves by one notch. With numberOfSteps 11 the step is 0.1, and numberOfSteps must be at
        // least 2 for a usable step.
        m_slider.value = m_slider.value - (1.0f / (m_slider.numberOfSteps - 1));
    }

    public void RightSelection()
    {
        if (!m_active) {
            return;
        }

        m_slider.value = m_slider.value + (1.0f / (m_slider.numberOfSteps - 1));
    }
}
