/// <summary>
/// Timer variant that measures against Unity's fixed-step clock, Time.fixedTime, instead of
/// Time.time.
/// </summary>
public class TimerFixed : Timer
{
    override public float GetTime()
    {
        return UnityEngine.Time.fixedTime;
    }
}
