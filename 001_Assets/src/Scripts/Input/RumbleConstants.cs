using UnityEngine;

/// <summary>
/// The predefined rumbles: how strong (size), how it starts (attack) and how long it lasts (duration).
/// </summary>
public class RumbleConstants
{
    public enum RumbleSize
    {
        Small,
        Medium,
        Large,
    }

    public enum RumbleAttack
    {
        Sharp,
        Medium,
        Soft,
    }

    public enum RumbleDuration
    {
        Short,
        Medium,
        Long,
    }

    /// <summary>
    /// Motor strength, 0..1, of a rumble size.
    /// </summary>
    public static float GetMotorStrength(RumbleSize size)
    {
        switch (size)
        {
            case RumbleSize.Small: return 0.25f;
            case RumbleSize.Medium: return 0.5f;
        }
        return 1.0f;
    }

    /// <summary>
    /// Length in seconds of a rumble duration.
    /// </summary>
    public static float GetSeconds(RumbleDuration duration)
    {
        switch (duration)
        {
            case RumbleDuration.Short: return 0.25f;
            case RumbleDuration.Medium: return 0.5f;
        }
        return 1.0f;
    }

    /// <summary>
    /// The strength over the rumble's normalized time (0..1): a sharp attack starts at full strength,
    /// a soft one builds up; all fade out by the end.
    /// </summary>
    public static AnimationCurve GetCurve(RumbleAttack attack)
    {
        switch (attack)
        {
            case RumbleAttack.Sharp:
                return new AnimationCurve(new Keyframe(0.0f, 1.0f), new Keyframe(1.0f, 0.0f));
            case RumbleAttack.Medium:
                return new AnimationCurve(new Keyframe(0.0f, 0.0f), new Keyframe(0.25f, 1.0f), new Keyframe(1.0f, 0.0f));
        }
        return new AnimationCurve(new Keyframe(0.0f, 0.0f), new Keyframe(0.5f, 1.0f), new Keyframe(1.0f, 0.0f));
    }
}
