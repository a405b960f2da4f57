using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Sums the rumbles requested on one device and drives its motors (IRumble.OnRumble) every update
/// until they have run their time. Runs on real time, so that it goes on while the game is paused;
/// Pause/Resume stop and restart it.
/// </summary>
public class RumbleAggregate
{
    private class RumbleEntry
    {
        public float m_left;
        public float m_right;
        public float m_duration;
        public float m_elapsed;
        public AnimationCurve m_curve;
    }

    private IRumble m_device;
    private List<RumbleEntry> m_rumbles = new List<RumbleEntry>();
    private bool m_paused = false;
    private float m_lastUpdateTime;
    private float m_left = 0.0f;
    private float m_right = 0.0f;

    public RumbleAggregate(IRumble device)
    {
        m_device = device;
        m_lastUpdateTime = Time.realtimeSinceStartup;
    }

    public void Rumble(float left, float right, float duration)
    {
        Rumble(left, right, duration, null);
    }

    /// <summary>
    /// Adds a rumble of the given motor strengths for duration seconds; the curve, if any, scales
    /// the strengths over the rumble's normalized time.
    /// </summary>
    public void Rumble(float left, float right, float duration, AnimationCurve fallOffCurve)
    {
        if (duration <= 0.0f)
        {
            return;
        }

        RumbleEntry entry = new RumbleEntry();
        entry.m_left = left;
        entry.m_right = right;
        entry.m_duration = duration;
        entry.m_elapsed = 0.0f;
        entry.m_curve = fallOffCurve;
        m_rumbles.Add(entry);
    }

    public void Rumble(RumbleConstants.RumbleSize size, RumbleConstants.RumbleAttack attack, RumbleConstants.RumbleDuration duration)
    {
        float strength = RumbleConstants.GetMotorStrength(size);
        Rumble(strength, strength, RumbleConstants.GetSeconds(duration), RumbleConstants.GetCurve(attack));
    }

    public void Pause()
    {
        m_paused = true;
        SetMotors(0.0f, 0.0f);
    }

    public void Resume()
    {
        m_paused = false;
        m_lastUpdateTime = Time.realtimeSinceStartup;
    }

    public void Reset()
    {
        m_rumbles.Clear();
        SetMotors(0.0f, 0.0f);
    }

    public void Update()
    {
        float now = Time.realtimeSinceStartup;
        float deltaTime = now - m_lastUpdateTime;
        m_lastUpdateTime = now;

        if (m_paused)
        {
            return;
        }

        float left = 0.0f;
        float right = 0.0f;
        for (int i = m_rumbles.Count - 1; i >= 0; --i)
        {
            RumbleEntry entry = m_rumbles[i];
            entry.m_elapsed += deltaTime;
            if (entry.m_elapsed >= entry.m_duration)
            {
                m_rumbles.RemoveAt(i);
                continue;
            }

            float scale = 1.0f;
            if (entry.m_curve != null)
            {
                scale = entry.m_curve.Evaluate(entry.m_elapsed / entry.m_duration);
            }
            left += entry.m_left * scale;
            right += entry.m_right * scale;
        }

        SetMotors(Mathf.Clamp01(left), Mathf.Clamp01(right));
    }

    private void SetMotors(float left, float right)
    {
        if (left == m_left && right == m_right)
        {
            return;
        }

        m_left = left;
        m_right = right;
        m_device.OnRumble(left, right);
    }
}
