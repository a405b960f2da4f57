/*
 * Counts frames over one-second windows. The caller must invoke Update once per frame, and FPS
 * reports the count from the last completed window.
 */
using UnityEngine;

public class FPLFPSCounter
{
    int _fps = 0;
    int _framesSinceLastSecond = 0;
    float _lastSecond = 0.0f;

    public int FPS
    {
        get { return _fps; }
    }

    public void Update()
    {
        if (Time.time > _lastSecond + 1)
        {
            _fps = _framesSinceLastSecond;
            _lastSecond = Time.time;
            _framesSinceLastSecond = 0;
        }
        else
        {
            _framesSinceLastSecond += 1;
        }
    }
}
